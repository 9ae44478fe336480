/*
 * Builds a manga performance result from form fields and stores it on the story user for use in
 * the next match. InitView maps the seven manga type names to the numbers 1 to 7, fills the
 * dropdown from them, sets default field values and loads the manga performance master, so
 * OnApplyButton must run after it because it reads both the dictionary and the master.
 * OnApplyButton finds the master record for type, failure flag, kind and variation, expands its
 * character description into one entry per character, then assigns a character id to each entry by
 * affiliation and relation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Soccer;
using Allavo.Infrastructure.WebAPI.Story;
using Allavo.Scene;

namespace Allavo.View.DebugMenu
{
	public class DebugMenuMangaView : DebugMenuViewBase
	{
		[SerializeField]
		private Dropdown _mangaType;

		[SerializeField]
		private Toggle _isFailed;

		[SerializeField]
		private InputField _kind;

		[SerializeField]
		private InputField _variation;

		[SerializeField]
		private InputField _groundType;

		[SerializeField]
		private InputField _placeType;

		[SerializeField]
		private InputField _wazaId;

		[SerializeField]
		private InputField _heroId;

		[SerializeField]
		private InputField _partnerId;

		[SerializeField]
		private InputField _mobCharaId1;

		[SerializeField]
		private InputField _mobCharaId2;

		[SerializeField]
		private InputField _mainCommentId;

		[SerializeField]
		private InputField _otherCommentId;

		[SerializeField]
		private Toggle _isCommonText;

		[SerializeField]
		private Toggle _isResetText;

		[SerializeField]
		private Toggle _isUnlockText;

		/// <summary>
		/// Keyed by dropdown caption; OnApplyButton turns the selected caption back into its number
		/// through it.
		/// </summary>
		private Dictionary<string, int> _mangaTypeDictionary;


		//初期化
		public override void InitView(DebugMenuScene root)
		{
			// 親
			base.InitView(root);

			_mangaTypeDictionary = new Dictionary<string, int>();
			_mangaTypeDictionary.Add("パス", 1);
			_mangaTypeDictionary.Add("シュート", 2);
			_mangaTypeDictionary.Add("ドリブル", 3);
			_mangaTypeDictionary.Add("キャッチ", 4);
			_mangaTypeDictionary.Add("パンチング", 5);
			_mangaTypeDictionary.Add("ドリブルカット", 6);
			_mangaTypeDictionary.Add("パスカット", 7);

			_mangaType.ClearOptions();
			foreach (string key in _mangaTypeDictionary.Keys)
			{
				_mangaType.options.Add(new Dropdown.OptionData(key));
			}
			_mangaType.RefreshShownValue();

			_isFailed.isOn = false;
			_isCommonText.isOn = false;

			_kind.text = 1.ToString();
			_variation.text = 0.ToString();
			_groundType.text = 1.ToString();
			_placeType.text = 2.ToString();
			_wazaId.text = 0.ToString();
			_heroId.text = 1.ToString();
			_partnerId.text = 2.ToString();
			// Default mob ids are MOB_CHARACTER_START_ID plus 1 and plus 2; OnApplyButton gives
			// every mob after the second plus 3.
			_mobCharaId1.text = string.Format("{0}", Define.MOB_CHARACTER_START_ID + 1);
			_mobCharaId2.text = string.Format("{0}", Define.MOB_CHARACTER_START_ID + 2);
			_mainCommentId.text = 0.ToString();
			_otherCommentId.text = 0.ToString();

			Singleton<MasterDataManager>.Instance.LoadMasterMangaPerformance();
		}


		public void OnApplyButton()
		{
			MasterMangaPerformance master = Singleton<MasterDataManager>.Instance.MasterMangaPerformance;

			SoccerMangaResponse response = new SoccerMangaResponse();
			// captionText shows the selected option's label, which is a dictionary key because the
			// options were built from the keys.
			response.mangaType = _mangaTypeDictionary[_mangaType.captionText.text];
			response.isFailed = _isFailed.isOn ? 1 : 0;
			// int.Parse throws on empty or non-numeric text, so every input field read here must
			// hold an integer.
			response.kind = int.Parse(_kind.text);
			response.variation = int.Parse(_variation.text);
			response.groundType = int.Parse(_groundType.text);
			response.placeType = int.Parse(_placeType.text);
			response.wazaId = int.Parse(_wazaId.text);

			int heroId = int.Parse(_heroId.text);
			int partnerId = int.Parse(_partnerId.text);
			int mobCharaId1 = int.Parse(_mobCharaId1.text);
			int mobCharaId2 = int.Parse(_mobCharaId2.text);

			// Only type, failure flag, kind and variation select the record; ground type, place
			// type and waza id are just copied into the response.
			MasterMangaPerformanceRecord record = master.Find(response.mangaType, response.isFailed, response.kind, response.variation);
			List<SoccerMangaPlayerResponse> charaDataListOriginal = new List<SoccerMangaPlayerResponse>();

			// CharaData is a '|'-separated list of groups, each comma-separated with affiliation,
			// relation and count at the EMangaCharaData indexes; empty groups, such as one after a
			// trailing '|', are skipped.
			string[] murrayList = record.CharaData.Split('|');
			for (int m = 0; m < murrayList.Length; m++)
			{
				if (murrayList[m] == string.Empty)
				{
					continue;
				}

				string[] list = murrayList[m].Split(',');
				int affilation = int.Parse(list[(int)EMangaCharaData.AFFILIATION]);
				int relation = int.Parse(list[(int)EMangaCharaData.RELATION]);
				int count = int.Parse(list[(int)EMangaCharaData.COUNT]);

				// A group with count 3 adds three entries sharing its affiliation and relation,
				// each with charaId 0 until the loop below assigns one.
				for (int i = 0; i < count; i++)
				{
					SoccerMangaPlayerResponse chara = new SoccerMangaPlayerResponse();
					chara.charaId = 0;
					chara.affiliation = affilation;
					chara.relation = relation;
					charaDataListOriginal.Add(chara);
				}
			}

			response.charaDataList = new List<SoccerMangaPlayerResponse>();

			// モブ
			int mobIndex = 0;
			// 相手
			int teammateIndex = 0;

			// Ids follow list order: member mobs get the first and second mob fields and then plus
			// 3, the hero gets heroId, teammates of both relations get partnerId, and entries
			// matching no case keep charaId 0.
			for (int i = 0; i < charaDataListOriginal.Count; i++)
			{
				SoccerMangaPlayerResponse data = charaDataListOriginal[i];
				if (data.affiliation == (int)EMangaCharaData.AFFILIATION_MEMBER)
				{
					switch (data.relation)
					{
						case (int)EMangaCharaData.RELATION_NONE:
							mobIndex++;
							if (mobIndex == 1)
							{
								data.charaId = mobCharaId1;
							}
							else if (mobIndex == 2)
							{
								data.charaId = mobCharaId2;
							}
							else
							{
								data.charaId = Define.MOB_CHARACTER_START_ID + 3;
							}
							break;
						case (int)EMangaCharaData.RELATION_MY:
							data.charaId = heroId;
							break;
						case (int)EMangaCharaData.RELATION_MY_TEAM:
						case (int)EMangaCharaData.RELATION_MY_TEAM_OTHER:
							data.charaId = partnerId;
							break;
						default:
							break;
					}
				}
				else if (data.affiliation == (int)EMangaCharaData.AFFILIATION_ENEMY)
				{
					if (data.relation == (int)EMangaCharaData.RELATION_ENEMY)
					{
						teammateIndex++;
						// Uses the position in the whole list, not the enemy count, so an enemy at
						// index 4 gets MOB_CHARACTER_START_ID + 6.
						data.charaId = Define.MOB_CHARACTER_START_ID + 2 + i;
						// シュートの場合のみ、3人目の相手キャラを差し替える
						if (response.mangaType == 2 && teammateIndex == 3)
						{
							data.charaId = Define.MOB_CHARACTER_START_ID;
						}
					}
				}

				response.charaDataList.Add(data);
			}

			int mainCommentId = int.Parse(_mainCommentId.text);
			int otherCommentId = int.Parse(_otherCommentId.text);
			int isCommonText = _isCommonText.isOn ? 1 : 0;
			int isResetText = _isResetText.isOn ? 1 : 0;
			int isUnlockText = _isUnlockText.isOn ? 1 : 0;

			// The toggles are passed as 1 or 0, like isFailed above.
			GlobalData.Instance.StoryUser.SetDebugManga(response, mainCommentId, otherCommentId, isCommonText, isResetText, isUnlockText);

			string debugInfoStr = "デバッグ情報を登録しました。試合を行ってください。";

			_root.SetDebugInfoTextSuccess(debugInfoStr);
		}
	}
}

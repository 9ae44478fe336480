/*
 * A popup that lists the map squares that opened on their own, one text row per chara-pair or
 * costume response, with a button that moves to the AllavoMap scene. Init wires the close and map
 * buttons, the Create methods append rows, and Show reveals the popup. Rows build up across Create
 * calls until CleanUp destroys them, so reusing the popup needs CleanUp first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.View.Gadget;
using Allavo.Infrastructure.WebAPI.AllavoMap;

namespace Allavo.View.AllavoMap
{
	/// <summary>
	/// キズナマップのマスが自動で開いたことを知らせるポップアップ. キズナマップへ移ることもできる.
	/// </summary>
	public class AllavoMapAutoOpenPopUpWindow : PopUpWindow
	{
		[SerializeField] private Button _allavoMapButton;
		/// <summary>開いたマスの一覧の行.</summary>
		[SerializeField] private Text _listTextPrefab;
		[SerializeField] private Transform _listParent;

		private List<Text> _listTexts = new List<Text>();
		private Action _onClickAllavoMapButtonCallback;

		public bool IsShow { get { return gameObject.activeSelf; } }

		public void Init()
		{
			Initialize();
			SetButtonOne(true);
			SetCloseButtonText("閉じる");
			SetCloseOnClickCallback(() => UpdatePopUp(false));
			// Listeners are removed before one is added, so calling Init again still leaves
			// exactly one handler on the button.
			_allavoMapButton.onClick.RemoveAllListeners();
			_allavoMapButton.onClick.AddListener(OnClickAllavoMapButton);
		}

		public void SetOnClickAllavoMapButtonCallback(Action callback)
		{
			_onClickAllavoMapButtonCallback = callback;
		}

		/// <summary>
		/// Adds one row per response, naming both charas from the chara master. An empty array adds
		/// no rows.
		/// </summary>
		public void CreateAllavoMapChara(AllavoMapCharaResponse[] charaResponses)
		{
			MasterChara masterChara = MasterDataManager.Instance.MasterChara;
			for (int i = 0; i < charaResponses.Length; i++)
			{
				AddListText(string.Format("{0}と{1}のキズナマップが開きました",
					masterChara.Find(charaResponses[i].charaId).Name,
					masterChara.Find(charaResponses[i].targetCharaId).Name));
			}
		}

		/// <summary>
		/// Adds one row per costume response, using the costume master's name.
		/// </summary>
		public void CreateAllavoMapCostume(AllavoMapCostumeResponse[] costumeResponses)
		{
			for (int i = 0; i < costumeResponses.Length; i++)
			{
				AddListText(string.Format("{0}のキズナマップが開きました",
					MasterDataManager.Instance.MasterCostume.Find(costumeResponses[i].costumeId).name));
			}
		}

		/// <summary>一覧を空にする.</summary>
		public void CleanUp()
		{
			for (int i = 0; i < _listTexts.Count; i++)
			{
				Destroy(_listTexts[i].gameObject);
			}
			_listTexts.Clear();
		}

		/// <summary>キズナマップへ移るボタンを隠す.</summary>
		public void DeactiveAllAllavoMapButton()
		{
			_allavoMapButton.gameObject.SetActive(false);
		}

		public void Show()
		{
			UpdatePopUp(true);
		}

		private void AddListText(string text)
		{
			// Each row is a copy of the prefab placed under _listParent. It is kept in _listTexts
			// so CleanUp can destroy it later.
			Text listText = Instantiate(_listTextPrefab, _listParent);
			listText.text = text;
			listText.gameObject.SetActive(true);
			_listTexts.Add(listText);
		}

		/// <summary>
		/// If a callback is set, it runs before the AllavoMap scene load is requested.
		/// </summary>
		private void OnClickAllavoMapButton()
		{
			AudioManager.Instance.PlaySE(DefineSE.CONFIRM);
			if (_onClickAllavoMapButtonCallback != null)
			{
				_onClickAllavoMapButtonCallback();
			}
			SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene(SceneName.AllavoMap);
		}
	}
}

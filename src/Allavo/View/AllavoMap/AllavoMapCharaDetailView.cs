/*
 * Shows one chara-pair map node, with its icon, title, details, MP cost and three unlock
 * conditions, and drives the node's single button. UpdateInfo must run before any click, because
 * it stores the scene and the record that the click handler uses, and it resets the voice cursor.
 * For an opened node, the button replays the node's scenario or steps through its voices. For a
 * closed node, the button checks MP and then asks the scene to call the open API. Opened state
 * comes from GlobalData's chara map list, both when the node is shown and again when it is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.AllavoMap;
using Allavo.Scene;

namespace Allavo.View.AllavoMap
{
	/// <summary>
	/// 友情のキズナマップのノード詳細
	/// </summary>
	public class AllavoMapCharaDetailView : ViewMonoBehaviour
	{
		/// <summary>ノード画像</summary>
		[SerializeField]
		Image _nodeImage;

		/// <summary>タイトルテキスト</summary>
		[SerializeField]
		Text _titleText;

		/// <summary>詳細テキスト</summary>
		[SerializeField]
		Text _detailText;

		/// <summary>開放に必要なMPのテキスト</summary>
		[SerializeField]
		Text _consumeMPText;

		/// <summary>MP</summary>
		[SerializeField]
		Image _mpImage;

		/// <summary>キズナ条件</summary>
		[SerializeField]
		AllavoMapUnlockCondition _allavoMapUnlockConditionAllavo;

		/// <summary>ストーリー条件</summary>
		[SerializeField]
		AllavoMapUnlockCondition _allavoMapUnlockConditionStory;

		/// <summary>キズもん（シナリオ）条件</summary>
		[SerializeField]
		AllavoMapUnlockCondition _allavoMapUnlockConditionScenario;

		/// <summary>開放ボタン</summary>
		[SerializeField]
		Button _unlockButton;

		/// <summary>開放ボタンのテキスト</summary>
		[SerializeField]
		Text _unlockButtonText;

		/// <summary>開放できない場合の警告文</summary>
		[SerializeField]
		Text _warningText;

		AllavoMapScene _allavoMapScene;
		MasterAllavoMapCharaRecord _record;

		/// <summary>次に再生するボイスのインデックス</summary>
		int _voiceIndex;

		/// <summary>ノードの情報を表示する</summary>
		/// <param name="allavoMapScene">キズナマップシーン</param>
		/// <param name="record">キャラノードのレコード</param>
		public void UpdateInfo(AllavoMapScene allavoMapScene, MasterAllavoMapCharaRecord record)
		{
			_allavoMapScene = allavoMapScene;
			_record = record;
			// The voice cursor is reset, so a newly shown node starts from its first voice.
			_voiceIndex = 0;

			var spaceKind = (AllavoMapSpaceKind)record.space_kind;
			var allavoMapCharaList = GlobalData.Instance.AllavoMapCharaList;
			bool isUnlockNode = allavoMapCharaList.isUnlockNode(record);
			bool isSelectableNode = allavoMapCharaList.IsSelectableNode(record);

			// The sprite is applied in the callback, and the skill outline is added only after the
			// sprite is in place.
			AllavoMapSpriteManager.Instance.LoadIcon(spaceKind, record.space_effect, isUnlockNode, AllavoMapUtil.HasScenarioWithCG(spaceKind, record.space_effect), (sprite) =>
			{
				_nodeImage.sprite = sprite;
				AllavoMapSpriteManager.Instance.AddOutlineToSkill(spaceKind, record.space_effect, _nodeImage.gameObject);
			});
			_titleText.text = AllavoMapDetail.GetSpaceKindTitle(spaceKind, record.space_effect);
			_detailText.text = AllavoMapDetail.GetSpaceKindDetailChara(spaceKind, record.space_effect, record.chara_id, record.target_chara_id);
			// The MP cost text and its icon are hidden below once the node is opened.
			_consumeMPText.SetText("消費MP {0}", record.consume_mp);

			// 開放条件（0:条件なし -1:Coming Soon）
			bool isUnlockAllavo = AllavoMapCondition.CheckAllavoChara(record.chara_id, record.target_chara_id, record.unlock_condition_allavo);
			bool isUnlockStory = AllavoMapCondition.CheckStory(record.unlock_condition_story);
			bool isUnlockScenario = AllavoMapCondition.CheckScenario(record.unlock_condition_scenario);
			ShowUnlockCondition(_allavoMapUnlockConditionAllavo, record.unlock_condition_allavo, isUnlockAllavo, () => AllavoMapCondition.GetAllavoDetailText(record.chara_id, record.target_chara_id, record.unlock_condition_allavo));
			ShowUnlockCondition(_allavoMapUnlockConditionStory, record.unlock_condition_story, isUnlockStory, () => AllavoMapCondition.GetStoryDetailText(record.unlock_condition_story));
			ShowUnlockCondition(_allavoMapUnlockConditionScenario, record.unlock_condition_scenario, isUnlockScenario, () => AllavoMapCondition.GetScenarioDetailText(record.unlock_condition_scenario));

			_unlockButton.gameObject.SetActive(true);
			_consumeMPText.gameObject.SetActive(!isUnlockNode);
			_mpImage.gameObject.SetActive(!isUnlockNode);
			// For an opened node, only the Scenario and Voice kinds keep the button usable. The
			// label names the playback, or reads as already opened for every other kind.
			if (isUnlockNode)
			{
				// 開放済みのシナリオ・ボイスは再生できる
				_unlockButton.interactable = spaceKind == AllavoMapSpaceKind.Scenario || spaceKind == AllavoMapSpaceKind.Voice;
				_unlockButtonText.text = spaceKind == AllavoMapSpaceKind.Scenario ? "シナリオ再生" : spaceKind == AllavoMapSpaceKind.Voice ? "ボイス再生" : "開放済み";
			}
			else
			{
				_unlockButtonText.text = "開放する";
				// A closed node can be opened only when it is selectable, all three condition
				// checks pass, and no condition holds the Coming Soon value.
				_unlockButton.interactable = isSelectableNode && isUnlockAllavo && isUnlockStory && isUnlockScenario
					&& record.unlock_condition_allavo != AllavoMapCondition.CommingSoonValue
					&& record.unlock_condition_story != AllavoMapCondition.CommingSoonValue
					&& record.unlock_condition_scenario != AllavoMapCondition.CommingSoonValue;
			}
			// The warning shows whenever the node is not selectable, whether or not it is opened.
			_warningText.gameObject.SetActive(!isSelectableNode);
		}

		/// <summary>
		/// condition is the raw master value. The Coming Soon value shows a locked "Coming Soon!"
		/// row, and 0 hides the row. Any other value shows isUnlock together with the text from
		/// detailText, which is evaluated only in that last branch.
		/// </summary>
		void ShowUnlockCondition(AllavoMapUnlockCondition view, int condition, bool isUnlock, System.Func<string> detailText)
		{
			if (condition == AllavoMapCondition.CommingSoonValue)
			{
				view.UpdateUnlockCondition(false, "Coming Soon!");
			}
			else if (condition == 0)
			{
				view.gameObject.SetActive(false);
			}
			else
			{
				view.UpdateUnlockCondition(isUnlock, detailText());
			}
		}

		/// <summary>開放ボタンを押した時の処理</summary>
		public void OnClickAllavoMapCharaUnlockButton()
		{
			Amazing.Singleton<AudioManager>.Instance.PlaySE(DefineSE.CONFIRM);

			// Opened state is read again at click time instead of being taken from UpdateInfo.
			if (GlobalData.Instance.AllavoMapCharaList.isUnlockNode(_record))
			{
				if ((AllavoMapSpaceKind)_record.space_kind == AllavoMapSpaceKind.Scenario)
				{
					// For Scenario nodes, space_effect holds a single scenario ID as text, which
					// is parsed here.
					_allavoMapScene.PlayScenarioChara(int.Parse(_record.space_effect));
				}
				else if ((AllavoMapSpaceKind)_record.space_kind == AllavoMapSpaceKind.Voice)
				{
					PlayVoice();
				}
				return;
			}

			// 所持MPが足りているか
			if (!GlobalData.Instance.User.HasMP(_record.consume_mp))
			{
				// If MP is short, only the popup is shown and no request is sent.
				_allavoMapScene.ShowNotEnoughMPPopUp();
				return;
			}
			// The scene receives both chara IDs plus the node's depth and height indices, and it
			// performs the open request.
			_allavoMapScene.RequestCharaOpenAllavoMapAPI(_record.chara_id, _record.target_chara_id, _record.depth_index, _record.height_index);
		}

		/// <summary>ボイスを順に再生する（space_effectは","区切りのボイスID）</summary>
		void PlayVoice()
		{
			// Example: with space_effect "11,12,13" and _voiceIndex 4, this plays 12, because 4 %
			// 3 = 1. The cursor keeps counting, so repeated clicks loop through the list.
			string[] voices = _record.space_effect.Split(',');
			int voiceId = int.Parse(voices[_voiceIndex % voices.Length]);
			_voiceIndex++;
			var audioManager = Amazing.Singleton<AudioManager>.Instance;
			// A voice that is already entered in the audio manager plays at once. Otherwise a load
			// coroutine is started on this component instead.
			if (audioManager.IsEntryVOICE(voiceId))
			{
				audioManager.PlayVOICE(voiceId);
			}
			else
			{
				StartCoroutine(CriAudioAssetManager.Instance.LoadVOICE(voiceId, true, null));
			}
		}
	}
}

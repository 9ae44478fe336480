/*
 * Fills a detail panel for one costume map node from its master record, and unlocks or plays that
 * node when its button is pressed. UpdateInfo must run first: it stores the scene and record,
 * resets the voice state, and checks the three unlock conditions into fields. The three Show
 * methods then read those fields to draw the condition panels. The button handler reads the unlock
 * state again at click time. It then plays a scenario through the scene, steps through voices with
 * PlayVoice and LoadVoice, shows the not-enough-MP popup, or asks the scene to send the open
 * request. The voice fields are shared by PlayVoice, the LoadVoice coroutine and OnDisable.
 */
using System;
using System.Collections;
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
	internal class AllavoMapCostumeDetailView : ViewMonoBehaviour
	{
		/// <summary>vノード画像</summary>
		[SerializeField]
		Image _nodeImage;

		/// <summary>vタイトルテキスト</summary>
		[SerializeField]
		Text _titleText;

		/// <summary>v詳細テキスト</summary>
		[SerializeField]
		Text _detailText;

		/// <summary>v開放に必要なMPのテキスト</summary>
		[SerializeField]
		Text _consumeMPText;

		/// <summary>v絆条件</summary>
		[SerializeField]
		AllavoMapUnlockCondition _allavoMapUnlockConditionAllavo;

		/// <summary>vストーリー条件</summary>
		[SerializeField]
		AllavoMapUnlockCondition _allavoMapUnlockConditionStory;

		/// <summary>vコスチューム条件</summary>
		[SerializeField]
		AllavoMapUnlockCondition _allavoMapUnlockConditionCostume;

		/// <summary>v開放ボタン</summary>
		[SerializeField]
		Button _unlockButton;

		/// <summary>v開放ボタンのテキスト</summary>
		[SerializeField]
		Text _unlockButtonText;

		/// <summary>v閉じるボタン</summary>
		[SerializeField]
		Button _closeButton;

		/// <summary>vMP</summary>
		[SerializeField]
		Image _mpImage;

		/// <summary>v開放できない場合の警告文</summary>
		[SerializeField]
		Text _warningText;



		/// <summary>vAllavoMapScene</summary>
		AllavoMapScene _allavoMapScene;

		/// <summary>vコスチュームレコード</summary>
		MasterAllavoMapCostumeRecord _record;

		/// <summary>v絆条件</summary>
		bool _isUnlockAllavo;

		/// <summary>vストーリー条件</summary>
		bool _isUnlockStory;

		/// <summary>vコスチューム条件</summary>
		bool _isUnlockCostumeDuplicate;

		/// <summary>vボイスIDリスト</summary>
		int[] _voiceIds;

		/// <summary>v再生しているボイスのインデックス</summary>
		int _playVoiceIndex;

		/// <summary>vボイスをロード中か</summary>
		bool _isVoiceLoading;


		/// <summary>h情報を設定する</summary>
		/// <param name="allavoMapScene">絆マップシーン</param>
		/// <param name="record">コスチュームノードのレコード</param>
		public void UpdateInfo(AllavoMapScene allavoMapScene, MasterAllavoMapCostumeRecord record)
		{
			// The voice fields are reset so the next PlayVoice builds its id list from the new
			// record. An index of -1 means no voice has played yet, and PlayVoice and OnDisable
			// use it to skip stopping a voice.
			_allavoMapScene = allavoMapScene;
			_record = record;
			_voiceIds = null;
			_playVoiceIndex = -1;
			_isVoiceLoading = false;

			// アイコン画像
			bool isUnlockNode = GlobalData.Instance.AllavoMapCostumeList.isUnlockNode(record);
			bool hasScenarioCG = AllavoMapUtil.HasScenarioWithCG((AllavoMapSpaceKind) record.space_kind, record.space_effect);
			// The callback sets the sprite and then adds the skill outline. It reads the _record
			// field rather than the record parameter.
			AllavoMapSpriteManager.Instance.LoadIcon((AllavoMapSpaceKind) _record.space_kind, _record.space_effect, isUnlockNode, hasScenarioCG, (sprite) =>
			{
				_nodeImage.sprite = sprite;
				AllavoMapSpriteManager.Instance.AddOutlineToSkill((AllavoMapSpaceKind) _record.space_kind, _record.space_effect, _nodeImage.gameObject);
			});

			// タイトルテキスト
			_titleText.text = AllavoMapDetail.GetSpaceKindTitle((AllavoMapSpaceKind)record.space_kind, record.space_effect);

			// 詳細テキスト
			_detailText.text = AllavoMapDetail.GetSpaceKindDetailCostume((AllavoMapSpaceKind) record.space_kind, record.space_effect, record.chara_id);

			// 開放に必要なMP
			_consumeMPText.SetText("消費MP {0}", record.consume_mp);

			// 編集可能なノードか
			bool isSelectableNode = GlobalData.Instance.AllavoMapCostumeList.IsSelectableNode(record);

			// 絆条件をクリアしているか
			_isUnlockAllavo = AllavoMapCondition.CheckAllavoCostume(_record);

			// ストーリー条件をクリアしているか
			_isUnlockStory = AllavoMapCondition.CheckStory(_record);
			
			// コスチュームの重複獲得国数条件をクリアしているか
			_isUnlockCostumeDuplicate = AllavoMapCondition.CheckCostumeDuplicate(_record);

			// The button below is enabled only when all three conditions hold and the node is also
			// selectable.
			bool isUnlockCondition = _isUnlockAllavo && _isUnlockStory && _isUnlockCostumeDuplicate;

			// These methods read the _isUnlock fields set just above, so they must run after those
			// checks.
			ShowUnlockConditionAllavo();
			ShowUnlockConditionStory();
			ShowUnlockConditionCostume();

			// An earlier call for a locked node costing 0 MP may have hidden the button, so it is
			// shown again on every fill.
			if (!_unlockButton.gameObject.activeSelf)
			{
				_unlockButton.gameObject.SetActive(true);
			}

			// For unlocked nodes the MP cost is hidden. Only Scenario and Voice nodes keep a
			// pressable button, matching the two cases the click handler plays.
			if (isUnlockNode)
			{
				// 解放済の場合
				_consumeMPText.gameObject.SetActive(false);
				_mpImage.gameObject.SetActive(false);

				// シナリオ・ボイスの場合はボタンを押せるようにする
				switch ((AllavoMapSpaceKind)_record.space_kind)
				{
					case AllavoMapSpaceKind.Scenario:
						_unlockButton.interactable = true;
						_unlockButtonText.text = "シナリオ再生";
						break;
					case AllavoMapSpaceKind.Voice:
						_unlockButton.interactable = true;
						_unlockButtonText.text = "ボイス再生";
						break;
					default:
						_unlockButton.interactable = false;
						_unlockButtonText.text = "開放済み";
						break;
				}
			}
			else
			{
				// In the new map mode, a locked node that costs 0 MP gets no button at all. The MP
				// text and image keep whatever state they had before.
				if (GlobalData.Instance.IsNewAllavoMap() && record.consume_mp == 0)
				{
					// 未開放かつMP消費が0の場合はボタンを表示しない
					_unlockButton.gameObject.SetActive(false);
				}
				else
				{
					// 未開放の場合
					_consumeMPText.gameObject.SetActive(true);
					_mpImage.gameObject.SetActive(true);
					_unlockButtonText.text = "開放する";

                    // 解放条件を満たしているか
                    if (isSelectableNode && isUnlockCondition)
                    {
                        // Example: a selectable node whose story condition is unmet shows the
                        // unlock label with the button disabled.
                        _unlockButton.interactable = true;
                    }
                    else
                    {
                        _unlockButton.interactable = false;
                    }
				}
			}

			// 警告文
			if (isSelectableNode)
			{
				// The warning depends only on selectability: it shows for any node that is not
				// selectable, whether unlocked or not.
				_warningText.gameObject.SetActive(false);
			}
			else
			{
				_warningText.gameObject.SetActive(true);
			}
		}


		/// <summary>h絆条件の表示
		/// <summary>
		void ShowUnlockConditionAllavo()
		{
			// Each condition value works the same way: -1 shows "Coming Soon!" as unmet, 0 hides
			// the panel, and any other value is turned into condition text.
			if (_record.unlock_condition_allavo == -1)
			{
				// まだ解除条件が未実装の場合は、Coming Soonにする
				_allavoMapUnlockConditionAllavo.UpdateUnlockCondition(false, "Coming Soon!");
			}
			else if (_record.unlock_condition_allavo == 0)
			{
				// 解除条件がない場合
				_allavoMapUnlockConditionAllavo.gameObject.SetActive(false);
			}
			else
			{
				// The text comes from the target costume and the required value. The met state
				// comes from the check made in UpdateInfo.
				string condText = AllavoMapCondition.GetAllavoCostumeDetailText2(_record.target_costume_id, _record.unlock_condition_allavo);
				_allavoMapUnlockConditionAllavo.UpdateUnlockCondition(_isUnlockAllavo, condText);
			}
		}


		/// <summary>hストーリー条件の表示
		/// <summary>
		void ShowUnlockConditionStory()
		{
			if (_record.unlock_condition_story == -1)
			{
				// まだ解除条件が未実装の場合は、Coming Soonにする
				_allavoMapUnlockConditionStory.UpdateUnlockCondition(false, "Coming Soon!");
			}
			else if (_record.unlock_condition_story == 0)
			{
				// 解除条件がない場合
				_allavoMapUnlockConditionStory.gameObject.SetActive(false);
			}
			else
			{
				// The story text is built from the condition value alone.
				string condText = AllavoMapCondition.GetStoryDetailText(_record.unlock_condition_story);
				_allavoMapUnlockConditionStory.UpdateUnlockCondition(_isUnlockStory, condText);
			}
		}

		
		/// <summary>h　コスチュームの重複開放条件の表示
		/// <summary>
		void ShowUnlockConditionCostume()
		{
			if (_record.unlock_condition_costume == -1)
			{
				// coming soon
				_allavoMapUnlockConditionCostume.UpdateUnlockCondition(false, "Coming Soon!");
			}
			else if (_record.unlock_condition_costume == 0)
			{
				// 条件なし
				_allavoMapUnlockConditionCostume.gameObject.SetActive(false);
			}
			else
			{
				// The whole record is passed here, unlike the other two conditions, which pass
				// single values.
				string condText = AllavoMapCondition.GetCostumeDuplicateDetailText(_record);
				_allavoMapUnlockConditionCostume.UpdateUnlockCondition(_isUnlockCostumeDuplicate, condText);
			}
		}


		/// <summary>h開放ボタンを押した時の処理
		/// <summary>
		public void OnClickAllavoMapCostumeUnlockButton()
		{
			// 効果音を鳴らす
			AudioManager.Instance.PlaySE(1);

			// The unlock state is read again here rather than reusing the value from UpdateInfo,
			// so it reflects any change since the panel was filled.
			bool isUnlockNode = GlobalData.Instance.AllavoMapCostumeList.isUnlockNode(_record);
			if (isUnlockNode)
			{
				switch ((AllavoMapSpaceKind)_record.space_kind)
				{
					case AllavoMapSpaceKind.Scenario:
						// For Scenario nodes, space_effect is parsed as an integer scenario id.
						// int.Parse throws FormatException if the text is not numeric.
						_allavoMapScene.PlayScenarioCostume(int.Parse(_record.space_effect));
						return;
					case AllavoMapSpaceKind.Voice:
						PlayVoice();
						return;
					default:
						// Other unlocked kinds leave the switch and reach the open request below.
						// UpdateInfo leaves the button disabled for them.
						break;
				}
			}
			else
			{
                //所持MPが足りているか判定
                if(!GlobalData.Instance.User.HasMP(_record.consume_mp)){
                    // MP is checked on the client first. If there is not enough, the popup is
                    // shown and no request is sent.
                    _allavoMapScene.ShowNotEnoughMPPopUp();
                    return;
                }
			}
			// The node is identified to the scene by character, target costume, and the depth and
			// height indexes.
			_allavoMapScene.RequestAllavoMapOpenCostumeAPI(_record.chara_id, _record.target_costume_id, _record.depth_index, _record.height_index);
		}


		/// <summary>hボイスの再生
		/// <summary>vvoice_idを","で区切ると、一度の解放操作で複数のボイスを再生できます
		public void PlayVoice()
		{
			// Presses made while a voice is loading are ignored. Only LoadVoice sets this flag.
			if (_isVoiceLoading)
			{
				return;
			}

			if (_voiceIds == null)
			{
				// For Voice nodes, space_effect is a comma-separated id list, e.g. "101,102"
				// becomes [101, 102]. It is parsed once per UpdateInfo.
				string[] voices = _record.space_effect.Split(',');
				_voiceIds = new int[voices.Length];
                for(int i=0; i<voices.Length; i++)
                {
					_voiceIds[i] = int.Parse(voices[i]);
                }

				_playVoiceIndex = -1;
			}

			// The voice that is playing now is stopped before moving on to the next one.
			if (_playVoiceIndex >= 0)
			{
				if (AudioManager.Instance.IsPlayingVOICE(_voiceIds[_playVoiceIndex]))
				{
					AudioManager.Instance.StopVOICE(_voiceIds[_playVoiceIndex]);
				}
			}

			// The index starts at -1, so the first press plays entry 0. With two ids, presses go
			// 0, 1, 0, 1 and so on.
			_playVoiceIndex++;

			if (_voiceIds.Length <= _playVoiceIndex)
			{
				_playVoiceIndex = 0;
			}

			// If the voice is not entered yet, this press only starts loading it and returns
			// without playing. The index has already moved to this id.
			if (!AudioManager.Instance.IsEntryVOICE(_voiceIds[_playVoiceIndex]))
			{
				StartCoroutine(LoadVoice(_voiceIds[_playVoiceIndex]));
				return;
			}

			AudioManager.Instance.PlayVOICE(_voiceIds[_playVoiceIndex]);
		}



		/// <summary>hボイスを読み込む
		/// <summary>
		/// <param name="voiceId">ボイスID</param>
		/// <returns>コルーチン</returns>
		IEnumerator LoadVoice(int voiceId)
		{
			// The flag stays set until the load coroutine finishes, which blocks PlayVoice for
			// that time.
			_isVoiceLoading = true;

			yield return StartCoroutine(
				CriAudioAssetManager.Instance.LoadVOICE(voiceId, true, null));

			_isVoiceLoading = false;
		}


		/// <summary>h閉じるボタンのボタンを操作可能に設定する
		/// <summary>
		/// <param name="v">操作可能なら true</param>
		public void SetCloseButtonInteractable(bool v)
		{
			// Lets other code enable or disable the close button, for example while a request is
			// in progress.
			_closeButton.interactable = v;
		}


		/// <summary>h開放ボタンの位置を取得する。
		/// <summary>
		public Vector3 GetUnlockButtonPosition()
		{
			// Returns the world position of the button's transform.
			return _unlockButton.transform.position;
		}


		/// <summary>無効になったときの処理
		/// <summary>
		private void OnDisable()
		{
			// A voice started from this panel is stopped when the panel is disabled. An index of
			// -1 means nothing has played since the last UpdateInfo.
			if (_playVoiceIndex >= 0)
			{
				if (AudioManager.Instance.IsPlayingVOICE(_voiceIds[_playVoiceIndex]))
				{
					AudioManager.Instance.StopVOICE(_voiceIds[_playVoiceIndex]);
				}
			}
		}
	}
}

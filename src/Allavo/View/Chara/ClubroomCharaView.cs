/*
 * Shows the club room's main character and an optional partner as bust-up images, with a speech
 * bubble and voice lines. Initialize must run first. It reads both IDs from user data, builds a
 * ClubroomChara for each, starts voice preloading, sets the first line of text, and either lays
 * out both images or hides the second. LoadAsset then loads and displays three image parts per
 * character. The touch handlers pick which character is targeted and bring it forward. They play a
 * new line only after the previous voice has finished loading, and the _playedVoice flag gates
 * overlapping requests. OffVoiceCoroutine stops every later voice request from running.
 */
using System.Collections;

using Allavo.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Team;
using Allavo.View.Adv;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;

using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Chara
{
	/// <summary>
	/// メニュー部室のキャラクラスです.
	/// </summary>
	public class ClubroomCharaView : MonoBehaviour
	{
		//===================================================
		//!	private
		//===================================================
		/// <summary>
		/// メイン枠のキャラ.
		/// </summary>
		private ClubroomChara		_clubroomChara;

		/// <summary>
		/// Main character ID; Initialize sets it to 1 when the user's value is zero or less.
		/// </summary>
		private int			_charaId;
		/// <summary>
		/// サブ枠のキャラ.
		/// </summary>
		private ClubroomChara		_clubroomChara2;

		/// <summary>
		/// Partner ID; 0 means no partner, which hides the second image and skips its asset
		/// loading.
		/// </summary>
		private int	_charaId2;
		/// <summary>
		/// もうボイス再生済み？
		/// </summary>	
		private bool				_playedVoice;

		/// <summary>
		/// 1 targets the main character and 2 targets the partner; it chooses whose line is played
		/// and which way the speech bubble faces.
		/// </summary>
		private int _targetCharaNo = 1;
		
		/// <summary>
		/// プレイボイスコルーチン走っているか？
		/// </summary>	
		private bool				_playVoiceCoroutine = true;

		//===================================================
		//!	public1
		//===================================================
		[SerializeField]
		private AdvCharaBustUpController	_advCharaBustUpController;

		/// <summary>
		/// Image controller for the partner character.
		/// </summary>
		[SerializeField]
		private AdvCharaBustUpController	_advCharaBustUpController2;

		/// <summary>
		/// Speech bubble image; it is mirrored horizontally depending on the target.
		/// </summary>
		[SerializeField]
		private Image _serifWindowImage;

		// キャラクラブルームウィンドウのテキストコンポーネント.
		[SerializeField]
		private Text	_clubroomCharaSerifText;

		//===================================================
		//!	public1 関数
		//===================================================
		public void Initialize() {
			GlobalData	globalData = GlobalData.Instance;
			
			//================================================
			// キャラのインスタンス.
			//================================================
			// 現在設定されているキャラID.
			_charaId = globalData.User.ClubroomCharaId;
			// A missing or invalid club room character falls back to ID 1.
			if ( _charaId <= 0 ) {
				_charaId = 1;
			}
			
			// The main character gets 0 as its second argument, while the partner below gets the
			// main character's ID.
			_clubroomChara = new ClubroomChara(_charaId, 0);
			// 事前ロードしておく.
			StartCoroutine(CriAudioAssetManager.Instance.LoadVOICEClubRoomChara(_charaId));

			// クラブルームのセリフ更新.
			UpdateClubroomCharaSerifText(_clubroomChara.GetRandomSerif());

			//================================================
			// パートナー枠のキャライニシャライズ.
			//================================================
			_charaId2 = globalData.User.PartnerCharaId;
			// Any nonzero partner ID, including a negative one, takes the two-character layout.
			if (_charaId2 != 0) {
				_clubroomChara2 = new ClubroomChara(_charaId2, _charaId);
				// 事前ロードしておく.
				StartCoroutine(CriAudioAssetManager.Instance.LoadVOICEClubRoomChara(_charaId2));

				// The main image moves to x = -300 and the partner to x = 0. The partner becomes
				// the first sibling, so it is drawn behind the main image.
				Vector3 pos = _advCharaBustUpController.rectTransform.localPosition;
				pos.x = -300f;
				_advCharaBustUpController.rectTransform.localPosition = pos;

				Vector3 pos2 = _advCharaBustUpController2.rectTransform.localPosition;
				pos2.x = 0f;
				_advCharaBustUpController2.rectTransform.localPosition = pos2;
				_advCharaBustUpController2.transform.SetAsFirstSibling();
			} else {	
				_advCharaBustUpController2.gameObject.SetActive(false);
			}

		}
		
		/// <summary>
		/// 非同期アセットを読み込む.
		/// </summary>
		/// <returns>The coroutine asset.</returns>
		public IEnumerator LoadAsset() {
			// Uses _charaId, so it must run after Initialize. When the costume ID has Month and No
			// both 0 and team 1 marks the character as goalkeeper, ChangeGK alters the ID before
			// any image is requested.
			Domain.Chara.Chara chara = GlobalData.Instance.CharaList.GetChara(_charaId);
			CostumeId costumeId = new CostumeId(chara.Costume.CostumeId);
			if (costumeId.Month == 0 && costumeId.No == 0) {
				Team team = GlobalData.Instance.TeamList.GetTeamByTeamId(1);
				if (team.IsGK(_charaId)) {
					costumeId.ChangeGK();
				}
			}
			
			// The three parts are loaded one after another, and DisplayChara must get the same
			// three indices.
			yield return _advCharaBustUpController.EntryCharaImage(costumeId.CharaId, costumeId.Month, costumeId.No, 0);
			yield return _advCharaBustUpController.EntryCharaImage(costumeId.CharaId, costumeId.Month, costumeId.No, 1);
			yield return _advCharaBustUpController.EntryCharaImage(costumeId.CharaId, costumeId.Month, costumeId.No, 4);
			_advCharaBustUpController.DisplayChara(costumeId.CharaId, costumeId.Month, costumeId.No, 0, 1, 4);

			// 2人目がいたらだよォォォォ
			if (_charaId2 != 0) {
				// Same costume and goalkeeper handling for the partner, using its own ID.
				Domain.Chara.Chara chara2 = GlobalData.Instance.CharaList.GetChara(_charaId2);
				CostumeId costumeId2 = new CostumeId(chara2.Costume.CostumeId);
				if (costumeId2.Month == 0 && costumeId2.No == 0) {
					Team team = GlobalData.Instance.TeamList.GetTeamByTeamId(1);
					if (team.IsGK(_charaId2)) {
						costumeId2.ChangeGK();
					}
				}

				yield return _advCharaBustUpController2.EntryCharaImage(costumeId2.CharaId, costumeId2.Month, costumeId2.No, 0);
				yield return _advCharaBustUpController2.EntryCharaImage(costumeId2.CharaId, costumeId2.Month, costumeId2.No, 1);
				yield return _advCharaBustUpController2.EntryCharaImage(costumeId2.CharaId, costumeId2.Month, costumeId2.No, 4);
				_advCharaBustUpController2.DisplayChara(costumeId2.CharaId, costumeId2.Month, costumeId2.No, 0, 1, 4);
			}
		}

		/// <summary>
		/// ボイスコルーチンをOFF
		/// </summary>	
		public void OffVoiceCoroutine() {
			// Only coroutines started after this call exit early; one already past its check still
			// finishes.
			_playVoiceCoroutine = false;
		}
		
		/// <summary>
		/// Touchs the chara.
		/// </summary>
		public void TouchChara() {
			// The partner is sent behind the main image. A tap is ignored until the previous voice
			// has finished loading. Clearing the flag before the new coroutine blocks further taps
			// until that coroutine completes.
			_targetCharaNo = 1;
			_advCharaBustUpController2.transform.SetAsFirstSibling();
			if (_playedVoice) {
				Singleton<AudioManager>.Instance.StopAllVOICE();
				_playedVoice = false;
				StartCoroutine(PlayCharaVoiceCoroutine(true));
			}
		}	

		/// <summary>
		/// Mirror of TouchChara: targets the partner and sends the main image behind.
		/// </summary>
		public void TouchChara2() {
			_targetCharaNo = 2;
			_advCharaBustUpController.transform.SetAsFirstSibling();
			if (_playedVoice) {
				Singleton<AudioManager>.Instance.StopAllVOICE();
				_playedVoice = false;
				StartCoroutine(PlayCharaVoiceCoroutine(true));
			}
		}

		/// <summary>
		/// Plays the chara voice.
		/// </summary>
		public void PlayCharaVoice() {
			// Replays a voice for the current target without picking a new line or changing the
			// text.
			_playedVoice = false;
			StartCoroutine(PlayCharaVoiceCoroutine(false));
		}

		/// <summary>
		/// キャラボイスを非同期で再生する.
		/// </summary>
		/// <returns>The chara voice coroutine.</returns>
		private IEnumerator PlayCharaVoiceCoroutine(bool updateSerif = false) {
			// Leaving early also leaves _playedVoice false, so later touches are ignored too.
			if (_playVoiceCoroutine == false) {
				yield break;
			}
			
			ClubroomChara clubroomChara = _targetCharaNo == 1 ? _clubroomChara : _clubroomChara2;

			if (updateSerif) {
				// The new line is chosen before its voice loads, and the text changes only after
				// the load finishes, so the text and voice update together.
				string serif = clubroomChara.GetRandomSerif();
				// ボイス.
				yield return StartCoroutine(CriAudioAssetManager.Instance.LoadVOICE(clubroomChara.NowSerifId, true, null));
				UpdateClubroomCharaSerifText(serif);
			} else {
				// ボイス.
				yield return StartCoroutine(CriAudioAssetManager.Instance.LoadVOICE(clubroomChara.NowSerifId, true, null));
			}

			// Set only after loading completes, which re-enables the touch handlers.
			_playedVoice = true;
		}
		
		/// <summary>
		/// クラブルームのセリフを更新.
		/// </summary>
		/// <param name="text">Text.</param>
		private void UpdateClubroomCharaSerifText(string text)
		{
			// The bubble and its text get the same x-scale sign: 1 for the main character, -1 for
			// the partner. The y and z scales are kept.
			if (_targetCharaNo == 1) {
				Vector3 scale = _serifWindowImage.rectTransform.localScale;
				scale.x = 1f;
				_serifWindowImage.rectTransform.localScale = scale;
				
				Vector3 textScale = _clubroomCharaSerifText.rectTransform.localScale;
				textScale.x = 1f;
				_clubroomCharaSerifText.rectTransform.localScale = textScale;

				_clubroomCharaSerifText.SetText(text);
			} else {
				Vector3 scale = _serifWindowImage.rectTransform.localScale;
				scale.x = -1f;
				_serifWindowImage.rectTransform.localScale = scale;

				Vector3 textScale = _clubroomCharaSerifText.rectTransform.localScale;
				textScale.x = -1f;
				_clubroomCharaSerifText.rectTransform.localScale = textScale;

				_clubroomCharaSerifText.SetText(text);
			}
		}
	}
}

using Amazing;
using Amazing.Audio;
using Allavo.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Allavo.View.Chara
{
	/// <summary>
	/// キャラ詳細の長押し処理.
	/// </summary>
	public class CharaDetailLongPress : ViewMonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		//===========================================================
		//!	private1
		//===========================================================
		/// <summary>
		/// 長押しと判定するまでのフレーム数.
		/// </summary>
		private const float _interval = 15.0f;

		/// <summary>
		/// キャラアイコン.
		/// </summary>
		[SerializeField]
		private Image _iconImage;

		/// <summary>
		/// キャラアイコンのRectTransform.
		/// </summary>
		[SerializeField]
		private RectTransform _iconRect;

		/// <summary>
		/// キャラ詳細のポップアップ.
		/// </summary>
		private CharaDetailPopUpView _popUp;

		/// <summary>
		/// キャラID.
		/// </summary>
		private int _charaId;
		
		/// <summary>
		/// 押されているフラグ.
		/// </summary>
		private bool _pressed;

		//===========================================================
		//!	protected,public1
		//===========================================================
		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="charaId">Chara identifier.</param>
		public void Initialize(int charaId) {
			// Reset the press flag so a press left over from a previous id cannot open the popup.
			_charaId	= charaId;
			_pressed	= false;
		}

		/// <summary>
		/// キャラ詳細のポップアップを設定.
		/// </summary>
		/// <param name="popUp">Pop up.</param>
		public void SetPopUp(CharaDetailPopUpView popUp) {
			_popUp = popUp;
			// The popup is hidden and shrunk to zero here, so it stays invisible until a long
			// press opens it.
			_popUp.Initialize();
		}

		/// <summary>
		/// アイコンのスプライトを設定.
		/// </summary>
		/// <param name="sprite">Sprite.</param>
		public void SetImageSprite(Sprite sprite) {
			_iconImage.sprite = sprite;
			_iconImage.gameObject.SetActive(true);
		}

		/// <summary>
		/// アイコン画像をNULLに.
		/// </summary>
		public void SetImageNull() {
			_iconImage.sprite = null;
			_iconImage.gameObject.SetActive(false);
		}

		/// <summary>
		/// アイコンのローカルポジションを設定.
		/// </summary>
		/// <param name="pos">Position.</param>
		public void SetIconLocalPosition(Vector3 pos) {
			_iconRect.localPosition = pos;
		}
		
		/// <summary>
		/// ポインタを押したときの処理.
		/// </summary>
		/// <param name="pointerEvent">Pointer event.</param>
		public void OnPointerDown(PointerEventData pointerEvent) {
			// The press is ignored unless SetPopUp has run and the id is from 1 up to
			// MOB_CHARACTER_START_ID - 1.
			if (!isPointerEvent(pointerEvent)) {
				return;
			}

			_pressed = true;
			// The popup only opens if the pointer is still held when the countdown in OnLongPress
			// ends.
			StartCoroutine(OnLongPress());
		}

		/// <summary>
		/// ポインタを離したときの処理.
		/// </summary>
		/// <param name="pointerEvent">Pointer event.</param>
		public void OnPointerUp(PointerEventData pointerEvent) {
			// Clearing the flag is what cancels a pending long press, because OnLongPress checks
			// it every frame.
			_pressed = false;
		}
		
		/// <summary>
		/// Ises the pointer event.
		/// </summary>
		/// <returns><c>true</c>, if pointer event was ised, <c>false</c> otherwise.</returns>
		/// <param name="pointerEvent">Pointer event.</param>
		private bool isPointerEvent(PointerEventData pointerEvent) {
			if (pointerEvent == null) {
				return false;
			}
			
			if (_popUp == null) {
				return false;
			}
			
			if (_charaId <= 0) {
				return false;
			}
			
			if (_charaId >= Define.MOB_CHARACTER_START_ID) {
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// 長押しの処理.
		/// </summary>
		/// <returns>The long press.</returns>
		private System.Collections.IEnumerator OnLongPress() {
			// This counts frames, not seconds. With 15, the loop yields 14 times and breaks on the
			// 15th pass, so the check below runs 14 frames after the press.
			float interval = _interval;
			while (_pressed) {
				--interval;
				if (interval <= 0.0f) {
					break;
				}
				
				yield return null;
			}

			// If the pointer was released before the countdown ended, nothing is shown.
			if (_pressed) {
				_popUp.SetCharaDetailActive(true);
				_popUp.SetCharaDetailWindow(_charaId, _iconImage.sprite,
				() => {
					_popUp.UpdatePopUp(false);
					Singleton<AudioManager>.Instance.PlaySE(2);
				},
				() => {
					Singleton<AudioManager>.Instance.PlaySE(1);
					AllavoSceneManager.Instance.AddSceneArg<int>(SceneArg.Skill_CharaId, _charaId);
					AllavoSceneManager.Instance.AddSceneArg<int>(SceneArg.Skill_ChangeSkillType, 1);
					AllavoSceneManager.Instance.AddSceneArg<int>(SceneArg.Skill_FieldSkillNum, 1);
					// All arguments are added before LoadScene is called, with TeamEdit as the
					// scene to return to.
					AllavoSceneManager.Instance.AddSceneArg<string>(SceneArg.Skill_BackScene, "TeamEdit");
					AllavoSceneManager.Instance.LoadScene("Skill", false);
				});
				_popUp.SetCharaDetailButtonText("ＯＫ");
				_popUp.UpdatePopUp(true);
			}
		}
	}
}

using System.Collections;

using Amazing;
using Amazing.Audio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Allavo.View.Chara
{
	/// <summary>
	/// キャラ詳細のポップアップ.
	/// </summary>
	public class CharaDetailPopUpView : ViewMonoBehaviour
	{
		//===================================================
		//!	private
		//===================================================
		/// <summary>
		/// 表示する領域の拡大縮小速度.
		/// </summary>
		private Vector3 _windowScaleSpeed	= new Vector3(0.2f, 0.2f, 0.2f);
		
		/// <summary>
		/// 表示する領域のサイズ.
		/// </summary>
		private Vector3 _maxScale			= Vector3.one;

		/// <summary>
		/// 表示する領域のNULLサイズ.
		/// </summary>
		private Vector3 _minScale			= Vector3.zero;

		/// <summary>
		/// 更新チェック.
		/// </summary>
		private bool _isUpdate;

		/// <summary>
		/// ロード済みフラグ.
		/// </summary>
		private bool _isLoaded;

		//===================================================
		//!	public1
		//===================================================
		/// <summary>
		/// 表示する領域.
		/// </summary>
		[SerializeField]
		private RectTransform _windowAreaRect;

		/// <summary>
		/// キャラ詳細のボタンテキスト.
		/// </summary>
		[SerializeField]
		private Text _charaDetailButtonText;

		/// <summary>
		/// 対抗戦の選択キャラ詳細のボタンテキスト.
		/// </summary>
		[SerializeField]
		private Text _contrastCharaDetailButtonText;

		/// <summary>
		/// キャラ詳細.
		/// </summary>
		[SerializeField]
		private CharaDetailView _charaDetail;
		
		/// <summary>
		/// キャラ詳細2.
		/// </summary>
		[SerializeField]
		private CharaDetailView _contrastCharaDetail;

		/// <summary>
		/// ターゲットのスケール.
		/// </summary>
		private Vector3 _targetScale;

		//===================================================
		//!	Public1 関数
		//===================================================
		/// <summary>
		/// ロードし終わったかのフラグを取得.
		/// </summary>
		/// <value><c>true</c> if this instance is loaded; otherwise, <c>false</c>.</value>
		public bool IsLoaded {
			get {
				return _isLoaded;
			}
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Initialize() {
			// Each object is switched on and then off again. Whatever their state in the scene,
			// all three end inactive, the window ends at zero scale, and IsLoaded becomes true.
			if (!gameObject.activeSelf) {
				gameObject.SetActive(true);
			}
			
			if (!_charaDetail.gameObject.activeSelf) {
				_charaDetail.gameObject.SetActive(true);
			}
			
			if(!_contrastCharaDetail.gameObject.activeSelf) {
				_contrastCharaDetail.gameObject.SetActive(true);
			}
			
			// The window starts at _minScale, so the first UpdatePopUp(true) grows it from zero.
			_windowAreaRect.localScale	= _minScale;
			_isUpdate					= false;
			
			if (_charaDetail.gameObject.activeSelf) {
				_charaDetail.gameObject.SetActive(false);
			}
			
			if(_contrastCharaDetail.gameObject.activeSelf) {
				_contrastCharaDetail.gameObject.SetActive(false);
			}
			
			if (gameObject.activeSelf) {
				gameObject.SetActive(false);
			}
			
			_isLoaded = true;
		}

		/// <summary>
		/// キャラ詳細ウィンドウを設定.
		/// </summary>
		/// <param name="charaId">Chara identifier.</param>
		/// <param name="charaSprite">Chara sprite.</param>
		/// <param name="action">Action.</param>
		public void SetCharaDetailWindow(int charaId, Sprite charaSprite, UnityAction action, UnityAction action2 = null) {
			// action2 is optional and passed through as null when omitted.
			_charaDetail.Initialize(charaId, charaSprite, this, action, action2);
			SetCharaDetailActive(true);
		}

		/// <summary>
		/// 対抗戦用のキャラ詳細ウィンドウを設定.
		/// </summary>
		/// <param name="charaId">Chara identifier.</param>
		/// <param name="charaSprite">Chara sprite.</param>
		/// <param name="action">Action.</param>
		public void SetContrastCharaDetailWindow(int charaId, Sprite charaSprite, UnityAction action) {
			_contrastCharaDetail.Initialize(charaId, charaSprite, this, action);
			SetContrastCharaDetailActive(true);
		}

		/// <summary>
		/// キャラ詳細のアクティブ状態を設定.
		/// </summary>
		/// <param name="isActive">If set to <c>true</c> is active.</param>
		public void SetCharaDetailActive(bool isActive) {
			_charaDetail.gameObject.SetActive(isActive);
		}

		/// <summary>
		/// キャラ詳細のアクティブ状態を設定.
		/// </summary>
		/// <param name="isActive">If set to <c>true</c> is active.</param>
		public void SetContrastCharaDetailActive(bool isActive) {
			_contrastCharaDetail.gameObject.SetActive(isActive);
		}

		/// <summary>
		/// キャラ詳細ボタンのテキストを設定.
		/// </summary>
		/// <param name="text">Text.</param>
		public void SetCharaDetailButtonText(string text) {
			_charaDetailButtonText.text = text;
		}

		/// <summary>
		/// 対抗戦のキャラ詳細ボタンのテキストを設定.
		/// </summary>
		/// <param name="text">Text.</param>
		public void SetContrastCharaDetailButtonText(string text) {
			_contrastCharaDetailButtonText.text = text;
		}

		/// <summary>
		/// ポップアップの更新.
		/// </summary>
		/// <param name="isActive">If set to <c>true</c> is active.</param>
		public void UpdatePopUp(bool isActive) {
			// SetActive sets the target and _isUpdate before the coroutine starts, so the loop
			// takes at least one scaling step.
			SetActive(isActive);
			StartCoroutine(UpdateCoroutinePopUp());
		}
		
		/// <summary>
		/// ポップアップの更新処理.
		/// </summary>
		/// <returns>The coroutine pop up.</returns>
		private IEnumerator UpdateCoroutinePopUp() {
			// This sound plays on every call, both when opening and when closing.
			Singleton<AudioManager>.Instance.PlaySE(7);

			while (_isUpdate) {
				UpdateLocalScale();
				yield return null;
			}
			
			yield break;
		}

		//===================================================
		//!	Private 関数
		//===================================================
		/// <summary>
		/// アクティブ状態を設定.
		/// </summary>
		/// <param name="isActive">If set to <c>true</c> is active.</param>
		private void SetActive(bool isActive) {
			// Opening activates the object first, because StartCoroutine needs an active object.
			// Closing leaves it active until the shrink finishes.
			if (isActive) {
				if (!gameObject.activeSelf) {
					gameObject.SetActive(true);
				}
				_targetScale = _maxScale;
			} else {
				_targetScale = _minScale;
			}
			_isUpdate = true;
		}
		/// <summary>
		/// ローカルスケールを更新.
		/// </summary>
		private void UpdateLocalScale()	{
			// Each frame moves 0.2 per axis, so going from 0 to 1 takes 5 frames. Unity's Vector3
			// == compares approximately, so the accumulated float steps still match 1 and 0.
			if (_windowAreaRect.localScale != _targetScale) {
				// The window grows when the target is _maxScale and shrinks otherwise.
				_windowAreaRect.localScale += (_targetScale == _maxScale ? _windowScaleSpeed : -1f * _windowScaleSpeed);
			}
			if (_windowAreaRect.localScale == _targetScale)	{
				// Only closing deactivates the object, which also stops coroutines running on it.
				// _isUpdate is still cleared below, so the next UpdatePopUp starts fresh.
				if (_targetScale == _minScale) {
					gameObject.SetActive(false);
				}
				_isUpdate = false;
			}
		}
	}
}

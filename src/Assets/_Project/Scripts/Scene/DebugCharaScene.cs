/*
 * Drives a debug screen for previewing a character. Start loads the character and costume master
 * data, starts on character 1 with costume id -1, initializes the setting view and the character
 * view, and loads the view's assets. SetSelectChara, SetSelectCostume and SetSelectFace each store
 * an id and forward it to the character view; changing the character also resets the face input.
 * Two buttons swap between a full-body image and the bust-up views. The back button returns to
 * Clubroom with the chara-debug scene flag set to false.
 */
using UnityEngine;

using System.Collections;
using Allavo.View.DebugChara;
using Allavo.Core;
using Allavo.Domain.Core;
using Amazing.Unity;
using Amazing;
using Amazing.Audio;
using Allavo.View.Common;

/// <summary> キャラ設定デバッグ画面. </summary>
namespace Allavo.Scene
{
    /// <summary>
    /// キャラ設定デバッグ画面.
    /// </summary>
    public class DebugCharaScene : SceneBase
    {
        /// <summary> キャラ全身画像表示オブジェ. </summary>
        [SerializeField]
        GameObject _imageZenshinObj;
        /// <summary> 全身画像切り替えボタンオブジェ. </summary>
		[SerializeField]
		GameObject _imageButtonZenshinObj;
        /// <summary> バストアップ画像切り替えボタンオブジェ. </summary>
		[SerializeField]
		GameObject _imageButtonBustUpObj;
        /// <summary> デバッグキャラ設定表示ビュー. </summary>
		[SerializeField]
		private DebugCharaSettingView _debugCharaSettingView;
        /// <summary> デバッグキャラ表示ビュー. </summary>
		[SerializeField]
		private DebugCharaView _debugCharaView;
        /// <summary> キャラID. </summary>
		private int _charaId;
        /// <summary> 衣装ID. </summary>
		private int _costumeId;
        /// <summary> 表情ID. </summary>
		private int _faceId;

        /// <summary>
        /// 開始.
        /// </summary>
        /// <returns>コルーチン.</returns>
        IEnumerator Start()
        {
            //ローディング表示
            Loading.Instance.Show(0f);

            // 初期化
            yield return Initialize();

            //キャラのマスターデータをロード
            MasterDataManager masterData = MasterDataManager.Instance;
            // The master character and costume data are loaded here, before any view is
            // initialized.
            masterData.LoadMasterChara();
            masterData.LoadMasterCostume();

            // The starting values are character 1 and costume -1. _faceId keeps the int default of
            // 0.
            _charaId = 1;
            _costumeId = -1;
            // The setting view is given this scene instance. The public SetSelect methods and
            // GetCharaId are the scene's entry points for that view.
            _debugCharaSettingView.InitView(this);
            _debugCharaView.Initialize(_charaId);

            //背景,ライト読み込み
            yield return StartCoroutine(LoadAsset());

			// The screen starts in bust-up mode with the bust-up button hidden. SetCharaScale
			// prepares the full-body image's transform ahead of time.
			_imageButtonBustUpObj.SetActive(false);
            SetCharaScale();

            //ローディング非表示
            Loading.Instance.Hide(.5f);
            yield break;
        }

        /// <summary>
        /// アセットの読み込み.
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator LoadAsset()
        {
            yield return _debugCharaView.LoadAsset();
        }

        /// <summary>
        /// キャラIDを取得.
        /// </summary>
        /// <returns>キャラID.</returns>
		public int GetCharaId()
        {
            return _charaId;
        }

        /// <summary>
        /// キャラを選択する.
        /// </summary>
        /// <param name="charaId">キャラID.</param>
		public void SetSelectChara(int charaId) {
            _charaId = charaId;

			_debugCharaView.UpdateChara(_charaId);

            // 表情をリセット
            _debugCharaSettingView.ResetFaceInputFIeld();
        }

        /// <summary>
        /// 衣装を選択する.
        /// </summary>
        /// <param name="costumeId">衣装ID.</param>
		public void SetSelectCostume(int costumeId) {
            _costumeId = costumeId;

            _debugCharaView.UpdateCostume(_costumeId);
        }

        /// <summary>
        /// 表情を選択する.
        /// </summary>
        /// <param name="faceId">表情ID.</param>
		public void SetSelectFace(int faceId) {
            _faceId = faceId;

			_debugCharaView.UpdateFace(_faceId);
        }

        /// <summary>
        /// キャラのスケールセット.
        /// </summary>
        private void SetCharaScale() {
            // Moves the full-body image to its parent's origin and scales it 1.8 times in x and y,
            // with a z scale of 0. The final step rotates it 90 degrees about z.
            float scale = 1.8f;
            _imageZenshinObj.transform.localPosition = Vector3.zero;
            _imageZenshinObj.transform.localScale = new Vector3(scale, scale, 0);
            _imageZenshinObj.transform.localEulerAngles = Vector3.zero;
            _imageZenshinObj.transform.localEulerAngles = new Vector3(0, 0, 90);
        }

        /// <summary>
        /// 全身画像表示ボタンを押した時.
        /// </summary>
        public void OnClickZenshinButton()
        {
            // SE再生.
            AudioManager.Instance.PlaySE(SeId.Select);

			// Full-body mode shows the image, swaps which toggle button is visible, and hides both
			// the setting view and the character view. OnClickBustUpButton reverses each of these
			// steps.
			_imageZenshinObj.SetActive(true);

			_imageButtonZenshinObj.SetActive(false);
			_imageButtonBustUpObj.SetActive(true);

            _debugCharaSettingView.gameObject.SetActive(false);
            _debugCharaView.gameObject.SetActive(false);
        }


        /// <summary>
        /// バストアップ表示ボタンを押した時.
        /// </summary>
        public void OnClickBustUpButton()
        {
            // SE再生.
            AudioManager.Instance.PlaySE(SeId.Select);

			_imageZenshinObj.SetActive(false);

			_imageButtonZenshinObj.SetActive(true);
			_imageButtonBustUpObj.SetActive(false);

            _debugCharaSettingView.gameObject.SetActive(true);
            _debugCharaView.gameObject.SetActive(true);
        }

		/// <summary>
		/// 戻るボタンを押した時.
		/// </summary>
		public void OnClickBackButton()
		{
            // SE再生.
            AudioManager.Instance.PlaySE(SeId.Cancel);

            var sceneManager = AllavoSceneManager.Instance;
            // キャラ設定デバッグフラグをセット
            sceneManager.AddSceneArg<bool>(SceneArg.Debug_IsCharaDebug, false);
			// The flag is set to false before returning to Clubroom. It is the counterpart of
			// OnClickCharaDebug in DebugMenuScene, which sets it true.
			sceneManager.LoadScene("Clubroom", false);
		}
    }
}

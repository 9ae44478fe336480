/*
 * Provides the shared lifecycle for scene controllers. Initialize registers the scene with
 * AllavoSceneManager and waits, frame by frame, until BootLoader reports ready. In debug builds it
 * then loads the DebugMenu scene additively, unless the character-debug scene argument is true. On
 * the way out, OnSceneEnd drops loaded voice audio and clears four asset managers' caches, and
 * IsEndSceneOK is the hook subclasses override to decide whether leaving may proceed.
 */
using System.Collections;
using UnityEngine;
using Allavo.Core;
using Allavo.Domain.Core;
using UnityEngine.SceneManagement;
using Amazing.Unity;
using Amazing.Audio;

namespace Allavo.Scene
{
    /// <summary>
    /// シーンベース。
    /// </summary>
    public class SceneBase : ViewMonoBehaviour
    {
        /// <summary>
        /// 初期化が読み
        /// </summary>
        public bool IsLoaded
        {
            get;
            set;
        }

        /// <summary>
        /// シーンの共通初期化処理を行う
        /// </summary>
        protected virtual IEnumerator Initialize()
        { 
            // シーンのセット
            SingletonMonoBehaviour<AllavoSceneManager>.Instance.SetActiveScene(this);

            // Yielding on StartCoroutine suspends Initialize until the readiness loop finishes, so
            // subclasses that yield on Initialize continue only once boot data is available.
            yield return StartCoroutine(BootLoaderCoroutine());
            bool isDebugMenuEnable = UnityEngine.Debug.isDebugBuild;

            // デバッグメニュー追加
            if (isDebugMenuEnable == true)
            {
                // キャラデバッグ中はデバッグメニュー追加しない
                var isCharaDebug = SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneArg<bool>(SceneArg.Debug_IsCharaDebug, false);
                // The argument defaults to false when unset, so debug builds get the menu unless
                // character debugging was explicitly requested.
                if (isCharaDebug == false)
                {
                    // シーンにデバッグメニューを追加する
                    SceneManager.LoadScene("DebugMenu", LoadSceneMode.Additive);
                }
            }
        }

        /// <summary>
        /// BootManagerの初期化終了を待つ
        /// </summary>
        private IEnumerator BootLoaderCoroutine()
        {
            // ゲームデータ読み込みが出来るまで待機
            while (BootLoader.Instance.IsReady() == false)
            {
                // Polls once per frame with no timeout, so the scene stays here for as long as
                // boot is not ready.
                yield return null;
            }
        }

        /// <summary>
        /// シーンが削除される前に呼ばれる
        /// </summary>
        public virtual void OnSceneEnd()
        {
            // Overrides that call neither this base method nor OnBaseSceneEnd leave voice audio
            // and the cached game, background, item and room assets loaded.
            OnBaseSceneEnd();
        }

        /// <summary>
        /// シーン終了成功チェック
        /// </summary>
        public virtual bool IsEndSceneOK()
        {
            return IsEndBaseSceneOK();
        }

        /// <summary>
        /// シーンが削除される前に呼ばれる
        /// </summary>
        public void OnBaseSceneEnd()
        {
            // 会話音声はここで削除する
            SingletonMonoBehaviour<CriAudioAssetManager>.Instance.DestoryAudioFromType(AudioTypeEnum.VOICE);

            // ゲームアセットの消去
            SingletonMonoBehaviour<GameAssetManager>.Instance.ClearLoadedAsset();
            // 背景アセットの消去
            SingletonMonoBehaviour<BgAssetManager>.Instance.ClearLoadedAsset();
            // アイテムアセットの消去
            SingletonMonoBehaviour<ItemAssetManager>.Instance.ClearLoadedAsset();
            // ルームアセットの消去
            SingletonMonoBehaviour<RoomAssetManager>.Instance.ClearLoadedAsset();
        }

        /// <summary>
        /// 終了の処理が許可されているか調べる(許可されていなかったらPopUpWindowを出していたりする)
        /// </summary>
        /// <returns></returns>
        public bool IsEndBaseSceneOK()
        {
            // 終了処理が許可されていない時はfalseが返ってくる
            return true;
        }
    }
}

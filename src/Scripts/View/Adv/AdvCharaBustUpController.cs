/*
 * Loads a character's bust-up body sprite and face sprites from asset bundles into two caches,
 * then shows them on a single AdvCharaView. EntryCharaImage has to run as a coroutine before
 * DisplayChara or ChangeFace, because those two return without doing anything when the sprites
 * they need are not cached. All three share the _dicInfo struct, and each Set call overwrites its
 * keys. The face-only Set reuses the chara, month and no stored by the last full Set. Face offsets
 * come from master data, looked up by a number built from chara, month and no.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;
using Allavo.Data;
using Allavo.Domain;
using Allavo.Domain.Core;
using Allavo.Data.Master;
using Amazing;

namespace Allavo.View.Adv
{
    /// <summary>
    /// アドベンチャーキャラクターバストアップ管理
    /// </summary>
    public class AdvCharaBustUpController : ViewMonoBehaviour
    {
        [SerializeField]
        private AdvCharaView _advCharaView;

        /// <summary>
        /// Body sprites keyed by folderName, shaped "&lt;chara&gt;/&lt;month&gt;_&lt;no&gt;" from
        /// fillZero strings; face sprites are keyed the same way plus "_&lt;face&gt;".
        /// </summary>
        private Dictionary<string, Sprite> _charaBaseSpriteDic;
        private Dictionary<string, Sprite> _charaFaceSpriteDic;

        /// <summary>
        /// Because this is a struct field, the Set and GetFacePos calls on it update the field
        /// itself, so keys written in one method are read by the next.
        /// </summary>
        private SpriteDicInfo _dicInfo;

        /// <summary>
        /// Only the dictionaries are dropped here; a later EntryCharaImage call would rebuild them
        /// empty.
        /// </summary>
        void OnDestroy()
        {
            if (_charaBaseSpriteDic != null)
            {
                _charaBaseSpriteDic.Clear();
                _charaBaseSpriteDic = null;
            }

            if (_charaFaceSpriteDic != null)
            {
                _charaFaceSpriteDic.Clear();
                _charaFaceSpriteDic = null;
            }
        }

        /// <summary>
        /// Loads the body and then the face, one after the other, and skips any sprite already
        /// cached. Blink frames use the same key form as faces, so they must be entered beforehand
        /// with their ids passed as faceId.
        /// </summary>
        public IEnumerator EntryCharaImage(int charaId, int month, int no, int faceId)
        {
            if (_charaBaseSpriteDic == null)
            {
                _charaBaseSpriteDic = new Dictionary<string, Sprite>();
            }

            if (_charaFaceSpriteDic == null)
            {
                _charaFaceSpriteDic = new Dictionary<string, Sprite>();
            }

            // The four-argument Set leaves both blink ids at -1 and recomputes findNo for
            // GetFacePos.
            _dicInfo.Set(charaId, month, no, faceId);

            if (!_charaBaseSpriteDic.ContainsKey(_dicInfo.baseDicKeyName))
            {
                // The body and every face of one chara/month/no come from the same bundle, named
                // after folderName.
                string assetBundleName = "chara/" + _dicInfo.folderName + ".unity3d";
                string assetBundleFileName = "base.png";

                yield return LoadAdvAssetAsync<Sprite, string>(
                    assetBundleName,
                    assetBundleFileName,
                    _dicInfo.baseDicKeyName,
                    ( asset, KeyName )=>{ 
                        // KeyName is the key passed as LoadAdvAssetAsync's path argument, so the
                        // sprite is stored under the key checked above.
                        _charaBaseSpriteDic.Add(KeyName, asset);
                    }
                );
            }

            if (!_charaFaceSpriteDic.ContainsKey(_dicInfo.faceDicKeyName))
            {
                string assetBundleName = "chara/" + _dicInfo.folderName + ".unity3d";
                string assetBundleFileName = "face_" + _dicInfo.faceIdStr + ".png";

                yield return LoadAdvAssetAsync<Sprite, string>(
                    assetBundleName,
                    assetBundleFileName,
                    _dicInfo.faceDicKeyName,
                    ( asset, KeyName )=>{ 
                        _charaFaceSpriteDic.Add(KeyName, asset);
                    }
                );
            }
        }

        /// <summary>
        /// Shows the body at scale 0.65, position (0, 0) and frameTime 0, so it appears at once.
        /// The no argument is passed as the view's costume id.
        /// </summary>
        public void DisplayChara(int charaId, int month, int no, int faceId, int blinkFaceId = -1, int blinkHalfFaceId = -1)
        {
            _dicInfo.Set(charaId, month, no, faceId, blinkFaceId, blinkHalfFaceId);

            if (!_charaBaseSpriteDic.ContainsKey(_dicInfo.baseDicKeyName))
            {
                return;
            }

            if (!_charaFaceSpriteDic.ContainsKey(_dicInfo.faceDicKeyName))
            {
                return;
            }

            // Uses the findNo computed by the Set call just above.
            _dicInfo.GetFacePos();

            _advCharaView.ScriptDisplayChara(_charaBaseSpriteDic[_dicInfo.baseDicKeyName], new Vector3(0.65f, 0.65f, 0.65f), 
                charaId, month, no, 0, 0, 0);
            _advCharaView.ScriptChangeFace(_charaFaceSpriteDic[_dicInfo.faceDicKeyName], _dicInfo.facePosX, _dicInfo.facePosY);

            // Blinking needs both ids to be non-negative, and both sprites must already be in the
            // face cache, or the dictionary indexer throws KeyNotFoundException.
            if (blinkFaceId >= 0 && blinkHalfFaceId >= 0)
            {
                _advCharaView.ScriptBlink(_charaFaceSpriteDic[_dicInfo.blinkDicKeyName], _charaFaceSpriteDic[_dicInfo.blinkHalfDicKeyName], 75);
            }
        }

        /// <summary>
        /// The face-only Set keeps chara, month, no and findNo from the last full Set, so the face
        /// must belong to the character entered or displayed last.
        /// </summary>
        public void ChangeFace(int faceId, int blinkFaceId = -1, int blinkHalfFaceId = -1)
        {
            _dicInfo.Set(faceId, blinkFaceId, blinkHalfFaceId);

            if (!_charaFaceSpriteDic.ContainsKey(_dicInfo.faceDicKeyName))
            {
                return;
            }

            _dicInfo.GetFacePos();

            _advCharaView.ScriptChangeFace(_charaFaceSpriteDic[_dicInfo.faceDicKeyName], _dicInfo.facePosX, _dicInfo.facePosY);

            if (blinkFaceId >= 0 && blinkHalfFaceId >= 0)
            {
                _advCharaView.ScriptBlink(_charaFaceSpriteDic[_dicInfo.blinkDicKeyName], _charaFaceSpriteDic[_dicInfo.blinkHalfDicKeyName], 75);
            }
        }

        /// <summary>
        /// frameTime 0 hides the view immediately instead of fading it out.
        /// </summary>
        public void HideChara()
        {
            _advCharaView.ScriptHideChara(0);
        }

        public void SetCharaAlpha(float alpha)
        {
            _advCharaView.SetCanvasGroupAlpha(alpha);
        }

        /// <summary>
        /// When the request is null or reports an error, the loader shows an alert and hands it a
        /// retry coroutine that runs this same load again. On success it passes the asset and path
        /// to the callback, and path goes through object to T2, so T2 must be string or the cast
        /// throws InvalidCastException.
        /// </summary>
        private IEnumerator LoadAdvAssetAsync<T1, T2>(string assetBundleName, string assetName, string path, System.Action<T1, T2> callback) where T1 : Object
        {
            var request = AdvAssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(T1));

            if (request == null)
            {
                System.Collections.IEnumerator retryCallBack = LoadAdvAssetAsync<T1, T2>(assetBundleName, assetName, path, callback);
                yield return StartCoroutine(ErrorAlertViewController.ShowCoroutine(retryCallBack, 10000004, null));
                // No further work happens in this run; the retry coroutine given to the alert does
                // the load.
                yield break;
            }
            
            yield return StartCoroutine(request);

            if (request.IsError())
            {
                System.Collections.IEnumerator retryCallBack = LoadAdvAssetAsync<T1, T2>(assetBundleName, assetName, path, callback);
                yield return StartCoroutine(request.ShowErrorAlert(retryCallBack));
            }
            else
            {
                callback(request.GetAsset<T1>(), (T2)((object)path));
            }
        }

        /// <summary>
        /// 顔グラフィックの場所ID等
        /// </summary>
        private struct SpriteDicInfo
        {
            /// <summary>
            /// These three values are remembered so the face-only Set can rebuild the keys without
            /// them.
            /// </summary>
            private int _charaId;
            private int _month;
            private int _no;

            public string folderName;
            public string faceIdStr;
            public string blinkIdStr;
            public string blinkHalfIdStr;
            public string baseDicKeyName;
            public string faceDicKeyName;
            public string blinkDicKeyName;
            public string blinkHalfDicKeyName;

            public int findNo;
            public int facePosX;
            public int facePosY;

            public void Set(int charaId, int month, int no, int faceId, int blinkFaceId = -1, int blinkHalfFaceId = -1)
            {
                _charaId = charaId;
                _month = month;
                _no = no;

                folderName = StringUtility.fillZero(charaId, 5) + "/" + StringUtility.fillZero(month, 2) + "_" + StringUtility.fillZero(no, 2);
                faceIdStr = StringUtility.fillZero(faceId, 3);
                blinkIdStr = StringUtility.fillZero(blinkFaceId, 3);
                blinkHalfIdStr = StringUtility.fillZero(blinkHalfFaceId, 3);
                baseDicKeyName = folderName;
                faceDicKeyName = folderName + "_" + faceIdStr;
                blinkDicKeyName = folderName + "_" + blinkIdStr;
                blinkHalfDicKeyName = folderName + "_" + blinkHalfIdStr;

                // charaId is not padded here, only month and no. The joined digits are parsed as
                // an int, so a charaId long enough makes int.Parse throw OverflowException.
                findNo = int.Parse(_charaId + StringUtility.fillZero(_month, 2) + StringUtility.fillZero(_no, 2));
            }

            /// <summary>
            /// This overload does not touch findNo, so GetFacePos still looks up the position entry
            /// of the last full Set.
            /// </summary>
            public void Set(int faceId, int blinkFaceId = -1, int blinkHalfFaceId = -1)
            {
                int charaId = _charaId;
                int month = _month;
                int no = _no;

                folderName = StringUtility.fillZero(charaId, 5) + "/" + StringUtility.fillZero(month, 2) + "_" + StringUtility.fillZero(no, 2);
                faceIdStr = StringUtility.fillZero(faceId, 3);
                blinkIdStr = StringUtility.fillZero(blinkFaceId, 3);
                blinkHalfIdStr = StringUtility.fillZero(blinkHalfFaceId, 3);
                baseDicKeyName = folderName;
                faceDicKeyName = folderName + "_" + faceIdStr;
                blinkDicKeyName = folderName + "_" + blinkIdStr;
                blinkHalfDicKeyName = folderName + "_" + blinkHalfIdStr;
            }

            /// <summary>
            /// Reads the face offset for the current findNo from the master table and keeps it for
            /// ScriptChangeFace.
            /// </summary>
            public void GetFacePos()
            {
                MasterAdvFacePos facePos = MasterDataManager.Instance.MasterAdvFacePos;
                MasterAdvFacePosRecord facePosRecord = facePos.Find(findNo);
                facePosX = facePosRecord.offsetX;
                facePosY = facePosRecord.offsetY;
            }
        }

    }
}

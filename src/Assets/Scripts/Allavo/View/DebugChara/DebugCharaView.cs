/*
 * Shows a character for debugging. It tracks the chosen character, costume and face ids, and each
 * Update method changes one of them and starts the LoadAsset coroutine. LoadAsset registers the
 * bust-up image with the AdvCharaBustUpController the first time a character, costume and face
 * combination is seen, then displays it and asks GameAssetManager for the full-body album sprite.
 * Initialize must run before UpdateChara, because UpdateChara reads the master data manager that
 * Initialize stores.
 */
using System.Collections;
using System.Collections.Generic;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.View.Adv;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


namespace Allavo.View.DebugChara
{
    public class DebugCharaView : MonoBehaviour
    {
        private int _charaId;

        private int _costumeId;

        private int _faceId;

        [SerializeField]
        private Image _charaImageZenshin;

        [SerializeField]
        private AdvCharaBustUpController _advCharaBustUpController;

        /// <summary>
        /// Keys are the entry keys already registered with the bust-up controller, and only
        /// ContainsKey consults them.
        /// </summary>
        private Dictionary<string, int> _entryDic = new Dictionary<string, int>();

        MasterDataManager _masterData;

        List<MasterCostumeRecord> _masterCostumeRecords;

        public void Initialize(int charaId)
        {
            _charaId = charaId;

            _masterData = MasterDataManager.Instance;
            _masterCostumeRecords = _masterData.MasterCostume.FindByCharaId(_charaId);
            // Starts on the first costume listed in master data for the character, with face 0.
            _costumeId = _masterCostumeRecords[0].costumeId;
            _faceId = 0;
        }

        public void UpdateChara(int charaId)
        {
            _charaId = charaId;

            _masterCostumeRecords = _masterData.MasterCostume.FindByCharaId(_charaId);

            if (_masterCostumeRecords.Count == 0)
            {
                // A character with no costume records falls back to charaId * 10000, so character
                // 3 gives costume 30000.
                _costumeId = _charaId * 10000;
            }
            else
            {
                _costumeId = _masterCostumeRecords[0].costumeId;
            }

            _faceId = 0;

            StartCoroutine(LoadAsset());
        }

        public void UpdateCostume(int costumeId)
        {
            _costumeId = costumeId;

            StartCoroutine(LoadAsset());
        }

        public void UpdateFace(int faceId)
        {
            _faceId = faceId;

            StartCoroutine(LoadAsset());
        }

        public IEnumerator LoadAsset()
        {
            CostumeId costumeId = new CostumeId(_costumeId);

            // The key joins chara id, costume Id and face, so 3, 5 and 2 give "3_5_2". A
            // combination is registered only while its key is missing.
            string entryKey = string.Format("{0}_{1}_{2}", costumeId.CharaId, costumeId.Id, _faceId);
            if (!_entryDic.ContainsKey(entryKey))
            {
                yield return _advCharaBustUpController.EntryCharaImage(costumeId.CharaId, costumeId.Month, costumeId.No, _faceId);
            }
            _advCharaBustUpController.DisplayChara(costumeId.CharaId, costumeId.Month, costumeId.No, _faceId, -1, -1);
            // The key is recorded after the display, so the next request for the same combination
            // skips EntryCharaImage.
            _entryDic[entryKey] = 0;

            GameAssetManager.Instance.LoadCharaAlbumImage(costumeId.CharaId, costumeId.Month, costumeId.No, delegate(Sprite sprite)
            {
                this._charaImageZenshin.sprite = sprite;
                this._charaImageZenshin.color = Color.white;
            });
            // The image is hidden right after the load is requested. The callback only sets the
            // sprite and color, so the image stays inactive.
            _charaImageZenshin.gameObject.SetActive(false);
        }
    }
}

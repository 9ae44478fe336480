/*
 * Wraps the gacha result list with result-screen state: which end-of-result button group is
 * visible and whether the scroll rect accepts input. Initialize has to run before
 * SetGachaContents, because it sets up the inner list. Once SetRetryObject has marked the roll as
 * a retry, each later SetGachaContents call checks the main results, and shows a help group if any
 * costume belongs to a character the player lacks.
 */
using System.Collections.Generic;
using Amazing;
using UnityEngine;
using UnityEngine.UI;
using Allavo.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Gacha;
using Allavo.Domain.Gadget;
using Allavo.Infrastructure.WebAPI.Gacha;
using Allavo.Scene;

namespace Allavo.View.Gacha
{
    public class GachaResultView : ViewMonoBehaviour
    {
        /// <summary>
        /// ガチャの結果リスト.
        /// </summary>
        [SerializeField]
        GachaResultListView _gachaResultListView;
        
        /// <summary>
        /// スクロールリスト.
        /// </summary>
        [SerializeField]
        ScrollRect _scrollRect;

        /// <summary>
        /// リトライ押下時のフェードボタン.
        /// </summary>
        [SerializeField]
        GameObject _resultRetryObj;

        /// <summary>
        /// 通常時のフェードボタン.
        /// </summary>
        [SerializeField]
        GameObject _resultEndObj;

        /// <summary>
        /// リトライ時のヘルプグループ.
        /// </summary>
        [SerializeField]
        GameObject _helpGroup;

        /// <summary>
        /// 親シーンクラス.
        /// </summary>
        private GachaScene _scene;

        /// <summary>
        /// パーティクルリソース.
        /// </summary>
        private GameObject _particleObj;

        /// <summary>
        /// リトライでのガチャ実行か.
        /// </summary>
        private bool _isRetryGacha;

        /// <summary>
        /// パーティクルのオブジェクトを取得する.
        /// </summary>
        public GameObject ParticleObj
        {
            // The particle object is found by path on first access and cached afterwards. If the
            // lookup returns null, it is repeated on the next access.
            get
            {
                if (_particleObj == null)
                {
                    _particleObj = ObjectUtility.GetFindGameObjFormPath(gameObject, "ParticleSystem-BlinkStar");
                }
                return _particleObj;
            }
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        /// <param name="scene"></param>
        public void Initialize(GachaScene scene)
        {
            _scene = scene;

            _gachaResultListView.Initialize(_scene);

            // The help group starts hidden, and only ShowWarningCostume turns it back on.
            _helpGroup.SetActive(false);
        }

        /// <summary>
        /// ガチャの中身を表示する.
        /// </summary>
        /// <param name="gachaContentReponses"></param>
        /// <param name="omakeGachaContentReponses"></param>
        public void SetGachaContents(List<GachaContentResponse> gachaContentReponses, List<GachaContentResponse> omakeGachaContentReponses)
        {
            // Passes the scene as the MonoBehaviour argument of the inner list.
            _gachaResultListView.SetGachaContents(_scene, gachaContentReponses, omakeGachaContentReponses);

            // コスチュームが所持していないならwarning
            ShowWarningCostume(gachaContentReponses);
        }

        /// <summary>
        /// ガチャ出現コンテンツの読み込み完了したかどうか返す
        /// </summary>
        /// <returns></returns>
        public bool IsLoadedNowGachaContents()
        {
            return _gachaResultListView.IsAssetLoadedNowGachaContents();
        }

        /// <summary>
        /// リトライ・通常ともにオフにする.
        /// </summary>
        public void SetOffObject()
        {
            _resultRetryObj.SetActive(false);
            _resultEndObj.SetActive(false);

            // Disabling the ScrollRect stops drag scrolling while neither button group is shown.
            _scrollRect.enabled = false;
        }

        /// <summary>
        /// リトライ押下後.
        /// </summary>
        public void SetRetryObject()
        {
            _resultRetryObj.SetActive(true);
            _resultEndObj.SetActive(false);

            _scrollRect.enabled = true;

            // Sets the retry flag that ShowWarningCostume requires. SetEndObject does not clear
            // it.
            _isRetryGacha = true;
        }

        /// <summary>
        /// 通常押下後.
        /// </summary>
        public void SetEndObject()
        {
            _resultRetryObj.SetActive(false);
            _resultEndObj.SetActive(true);

            _scrollRect.enabled = true;
        }

        /// <summary>
        /// コスチュームが自身がもっていないかチェック.
        /// </summary>
        /// <param name="gachaContentResponses"></param>
        private void ShowWarningCostume(List<GachaContentResponse> gachaContentResponses)
        {
            // Outside a retry the warning is skipped, and the help group keeps whatever state it
            // had.
            if (!_isRetryGacha)
            {
                return;
            }

            // Hidden first, so the warning from a previous result does not carry over when the new
            // one has no missing character.
            if (_helpGroup.activeSelf)
            {
                _helpGroup.SetActive(false);
            }

            for (int i = 0, iMax = gachaContentResponses.Count; i < iMax; i++)
            {
               var isExistChara = IsExistCharaFromCostume(gachaContentResponses[i].objectType, gachaContentResponses[i].objectId);
                // The first missing character is enough to show the help group, so the loop stops
                // there.
                if (isExistChara == false)
                {
                    _helpGroup.SetActive(true);
                    break;
                }
            }
        }

        /// <summary>
        /// 自身の所持レアリティを比較してtrue or falseを返す.
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="objectId"></param>
        /// <returns></returns>
        private bool IsExistCharaFromCostume(int objectType, int objectId)
        {
            // Only type 3 entries are looked up in the costume master. Every other type counts as
            // existing.
            if (objectType == 3)
            {
                var costumeRecord = Singleton<MasterDataManager>.Instance.MasterCostume.Find(objectId);

                // Resolves the costume's charaId and checks whether the player's character list
                // contains it. A null result means the character is not owned.
                var chara = GlobalData.Instance.CharaList.GetChara(costumeRecord.charaId);
                if (chara == null)
                {
                    // キャラを持っていないならfalse
                    return false;
                }
            }

            // それ以外は is exist
            return true;
        }
    }
}

/*
 * Debug panel for picking a character, costume and face to preview through the DebugCharaScene
 * given to InitView. The character and costume dropdowns hold entries of the form id:name, and
 * their handlers parse the ID before the colon and pass it to the scene. Input fields allow a
 * costume or face ID to be typed directly. A grid of face ID buttons is cloned once from a
 * template and relabelled for each page, and arrow buttons move between pages. InitView must fill
 * the character dropdown before the costume one, because costumes are listed for the selected
 * character.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using System.Collections.Generic;

using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Scene;

using Amazing;

namespace Allavo.View.DebugChara
{
    public class DebugCharaSettingView : DebugCharaViewBase
    {
        //顔IdのPage最大
        private const int PageMax = 6;
        //ボタン間横幅
        private const int ButtonIntervalWidth = 70;
        //ボタン間高さ
        private const int ButtonIntervalHeight = 55;
        //一行で横並びに必要な個数(横)
        private const int FaceIdLineNumMax = 6;
        //縦並びのライン数(縦)
        private const int FaceIdColumnNumMax = 3;

        [SerializeField]
        private Dropdown _selectCharaIdDropdown = null;
        [SerializeField]
        private Dropdown _selectCostumeIdDropdown = null;
        [SerializeField]
        private InputField _costumeIdInputField = null;
        [SerializeField]
        private InputField _charaFaceIdInputField = null;
        [SerializeField]
        private GameObject _buttonArrowLeftObj = null;
        [SerializeField]
        private GameObject _buttonArrowRightObj = null;
        [SerializeField]
        private GameObject _buttonFaceIdBaseObj = null;

        /// <summary>
        /// All character records from master data, keyed by ID; the key is the number shown before
        /// the colon.
        /// </summary>
        private Dictionary<int, MasterCharaRecord> _masterCharas;


        //顔Idページのindex
        private int _faceIdPage;
        //顔IDボタンオブジェクト
        private Dictionary<string, GameObject> _faceIdButtonDic = new Dictionary<string, GameObject>();

        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void InitView(DebugCharaScene root)
        {
            base.InitView(root);

            MasterDataManager masterData = MasterDataManager.Instance;
            this._masterCharas = masterData.MasterChara.FindAll();

            // Page 0 has no earlier page, so the left arrow starts hidden.
            this._faceIdPage = 0;

            this._buttonArrowLeftObj.SetActive(false);

            this.InitChara();
            this.InitCostume();
            this.InitFaceIdPageList();
        }

        private void InitChara()
        {
            _selectCharaIdDropdown.options.Clear();

            foreach (var item in _masterCharas)
            {
                // Records with a character ID of zero or less are not offered.
                if (item.Value.CharaId <= 0)
                {
                    continue;
                }

                Dropdown.OptionData op = new Dropdown.OptionData(string.Format("{0}:{1}", item.Key, item.Value.Name));
                _selectCharaIdDropdown.options.Add(op);
            }

            _selectCharaIdDropdown.RefreshShownValue();
        }

        public void InitCostume()
        {
            SetCostumeIdDropDown();
        }

        /// <summary>
        /// 選択できるコスチュームをドロップダウンにセット
        /// </summary>
        private void SetCostumeIdDropDown()
        {
            this._selectCostumeIdDropdown.options.Clear();
            MasterDataManager masterData = MasterDataManager.Instance;
            // Takes the selected entry's text before the first colon as the ID; for example,
            // 12:name gives 12.
            string t = this._selectCharaIdDropdown.options[this._selectCharaIdDropdown.value].text;
            int charaId = int.Parse(t.Substring(0, t.IndexOf(':')));
            var masterCostums = masterData.MasterCostume.FindByCharaId(charaId);
            // Options are rebuilt from scratch for the chosen character.
            for (var i = 0; i < masterCostums.Count; i++)
            {
                Dropdown.OptionData op = new Dropdown.OptionData(string.Format("{0}:{1}", masterCostums[i].costumeId, masterCostums[i].name));
                this._selectCostumeIdDropdown.options.Add(op);
            }
            this._selectCostumeIdDropdown.RefreshShownValue();
        }
        /// <summary>
        /// input顔切り替え初期化
        /// </summary>
        public void ResetFaceInputFIeld()
        {
            this._charaFaceIdInputField.text = "0";
        }

        /// <summary>
        /// 顔ID一覧のボタンを生成する
        /// </summary>
        private void InitFaceIdPageList()
        {
            //オブジェクト検索処理
            GameObject areaSelectNumberOnj = ObjectUtility.GetFindGameObjFormPath(base.gameObject, "AreaFaceSelect/AreaSelectNumber");
            string buttonIdStr = string.Empty;
            // Builds a 3 by 6 grid of 18 clones. Each is placed from the template's position, 70
            // units right per column and 55 down per row.
            for (int i = 0; i < FaceIdColumnNumMax; i++)
            {
                //縦のボタン座標計算
                float yPos = this._buttonFaceIdBaseObj.transform.localPosition.y;
                yPos += (i * -ButtonIntervalHeight);

                for (int j = 0; j < FaceIdLineNumMax; j++)
                {
                    //ボタンのオブジェクト作成
                    GameObject buttonNumObj = (GameObject)Instantiate(this._buttonFaceIdBaseObj, Vector3.zero, Quaternion.identity);
                    //ボタンのオブジェクトの親階層をAreaSelectNumberに与える
                    buttonNumObj.transform.SetParent(areaSelectNumberOnj.transform, false);
                    //作成したオブジェクトのローカルポジションに横の座標を与える
                    float xPos = this._buttonFaceIdBaseObj.transform.localPosition.x;
                    xPos += (j * ButtonIntervalWidth);

                    buttonNumObj.transform.localPosition = new Vector3(xPos, yPos, 0);

                    buttonIdStr = i + "_" + j;

                    // Keys are fixed grid positions (row_col), so SetFaceIdDictionary can relabel
                    // the same buttons on every page.
                    this._faceIdButtonDic.Add(buttonIdStr, buttonNumObj);
                }
            }

            // The template is hidden after cloning, so only the copies show.
            this._buttonFaceIdBaseObj.SetActive(false);

            //ボタンのオブジェクトにTextコンポーネントで顔ID表示
            this.SetFaceIdDictionary();
        }

        /// <summary>
        /// 顔IDの辞書を作る
        /// </summary>
        private void SetFaceIdDictionary()
        {
            // Face ID endings for the six columns of a row.
            int[] faceIds = { 0, 1, 2, 3, 4, 6 };
            Dictionary<string, int> listDic = new Dictionary<string, int>();
            string mapKey = string.Empty;
            //横ページ表示数
            int startCnt = this._faceIdPage * FaceIdColumnNumMax;
            int t = 0;
            int u = 0;
            string btnIndex = string.Empty;
            //横ページ数
            for (int i = startCnt; i < startCnt + FaceIdColumnNumMax; i++)
            {
                int baseFaceId = i * 10;
                //縦に並ぶ配列数
                for (int j = 0; j < FaceIdLineNumMax; j++)
                {
                    mapKey = i + "_" + j;
                    // The dictionary is local and rebuilt on every call; it holds only the IDs
                    // computed for this page.
                    listDic[mapKey] = baseFaceId + faceIds[j];

                    // t and u are the row and column within the page, matching the grid keys,
                    // while i is the absolute row.
                    btnIndex = t + "_" + u;
                    if (this._faceIdButtonDic.ContainsKey(btnIndex))
                    {
                        // Buttons whose ID is above 206 are hidden; the rest are labelled and
                        // shown.
                        if (listDic[mapKey] <= 206)
                        {
                            //オブジェクトからテキストコンポーネントを取得し、顔IDを表示する
                            GameObject btObj = ObjectUtility.GetFindGameObjFormPath(this._faceIdButtonDic[btnIndex], "Text");
                            Text buittonText = btObj.GetComponent<Text>();
                            buittonText.text = listDic[mapKey].ToString();

                            this._faceIdButtonDic[btnIndex].SetActive(true);
                        }
                        else
                        {
                            this._faceIdButtonDic[btnIndex].SetActive(false);
                        }
                    }

                    u++;
                }

                t++;
                // The column index restarts for the next row.
                u = 0;
            }
        }

        public void UpdateFaceIdPageList()
        {
            //ボタンのオブジェクトにTextコンポーネントで顔ID表示
            this.SetFaceIdDictionary();
        }

        /// <summary>
        /// キャラクターを選択
        /// </summary>
        public void OnClickCharaSelectButton()
        {
            string t = this._selectCharaIdDropdown.options[this._selectCharaIdDropdown.value].text;
            // Uses the same id:name parsing as the costume dropdown.
            int charaId = int.Parse(t.Substring(0, t.IndexOf(':')));
            this._root.SetSelectChara(charaId);

            // Refills the costume dropdown so that it matches the newly selected character.
            SetCostumeIdDropDown();
        }

        /// <summary>
        /// コスチュームを選択
        /// </summary>
        public void OnClickCostumeSelectButton()
        {
            string t = this._selectCostumeIdDropdown.options[this._selectCostumeIdDropdown.value].text;
            int costumeId = int.Parse(t.Substring(0, t.IndexOf(':')));
            this._root.SetSelectCostume(costumeId);
        }

        /// <summary>
        /// コスチュームIdを選択
        /// </summary>
        public void OnClickCostumeIdSelectButton()
        {
            string t = this._costumeIdInputField.text;

            if (string.IsNullOrEmpty(t))
                return;

            // Empty input is ignored; any other text is parsed as an integer ID.
            this._root.SetSelectCostume(int.Parse(t));
        }

        /// <summary>
        /// 顔Idを選択
        /// </summary>
        public void OnClickFaceIdSetButton()
        {
            string t = this._charaFaceIdInputField.text;

            if (string.IsNullOrEmpty(t))
                return;

            this._root.SetSelectFace(int.Parse(t));
        }

        /// <summary>
        /// 押された顔IDボタンの顔を選択する
        /// </summary>
        public void OnClickFaceIdSelectButton(GameObject obj)
        {
            GameObject textObj = ObjectUtility.GetFindGameObjFormPath(obj, "Text");
            Text text = textObj.GetComponent<Text>();

            // The label holds the face ID written by SetFaceIdDictionary, so the ID is parsed back
            // from the text.
            this._root.SetSelectFace(int.Parse(text.text));
        }

        /// <summary>
        /// 左ボタン
        /// ページを一つ減らす。
        /// </summary>
        public void OnClickLeftArrowButton()
        {
            this._faceIdPage--;

            // The left arrow hides on reaching page 0, and the right arrow is shown again because
            // a later page now exists.
            if(this._faceIdPage <= 0)
            {
                this._buttonArrowLeftObj.SetActive(false);
            }

            if (!this._buttonArrowRightObj.activeSelf)
            {
                this._buttonArrowRightObj.SetActive(true);
            }

            this.UpdateFaceIdPageList();
        }

        /// <summary>
        /// 右ボタン
        /// ページを一つ加える。
        /// </summary>
        public void OnClickRightArrowButton()
        {
            this._faceIdPage++;

            // The right arrow hides once the page reaches PageMax. Example: page 6 covers rows 18
            // to 20, which are IDs 180 to 206.
            if(this._faceIdPage >= PageMax)
            {
                this._buttonArrowRightObj.SetActive(false);
            }

            if (!this._buttonArrowLeftObj.activeSelf)
            {
                this._buttonArrowLeftObj.SetActive(true);
            }

            this.UpdateFaceIdPageList();
        }
    }
}

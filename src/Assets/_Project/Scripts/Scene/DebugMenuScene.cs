/*
 * Runs a debug menu panel. Start collects the child pages under Canvas/PanelDebugMenu/Page into a
 * name-keyed dictionary and the page dropdown, shows the Common page, fills the scene dropdown
 * from SceneName by reflection, and initializes the page views. Buttons call debug APIs to add MP,
 * set a time offset, freeze or release time, add all data and skip the tutorial. Each response
 * callback updates local state such as GlobalData or TimeUtil and then shows a blue success
 * message in _debugInfoText. Update refreshes the displayed time once per second.
 */
using Amazing;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.DebugMenu;
using Allavo.View.DebugMenu;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary> デバッグメニュー. </summary>
namespace Allavo.Scene
{
    /// <summary>
    /// デバッグメニュー.
    /// </summary>
    public class DebugMenuScene : MonoBehaviour
    {
        /// <summary> デバッグメニューパネル. </summary>
		[SerializeField]
        private GameObject _panelDebugMenu;
        /// <summary> UserIDのText. </summary>
		[SerializeField]
		private Text _textUserId;

        /// <summary>デバッグ画面の種類Dropdown.</summary>
        [SerializeField]
        private Dropdown _dropdownDebugPageList;

        /// <summary> デバッグ情報Text. </summary>
		[SerializeField]
		private Text _debugInfoText;

        // シーン遷移
        /// <summary> シーンDropdown. </summary>
		[SerializeField]
		private Dropdown _dropdownSceneList;

        // MP調整
        /// <summary>MP増減値　InputField</summary>
        [SerializeField]
        private InputField _addMpInputField;

        // 現在時刻
        /// <summary>現在時刻Text</summary>
        [SerializeField]
        private Text _textNowTime;

        // 時刻操作
        /// <summary> 時刻設定秒InputField. </summary>
        [SerializeField]
        private InputField _setTimeSecInputField;
        /// <summary> 時刻凍結年InputField. </summary>
        [SerializeField]
        private InputField _setTimeFreezeYearInputField;
        /// <summary> 時刻凍結月InputField. </summary>
        [SerializeField]
        private InputField _setTimeFreezeMonInputField;
        /// <summary> 時刻凍結日InputField. </summary>
        [SerializeField]
        private InputField _setTimeFreezeDayInputField;
        /// <summary> 時刻凍結時InputField. </summary>
        [SerializeField]
        private InputField _setTimeFreezeHourInputField;
        /// <summary> 時刻凍結分InputField. </summary>
        [SerializeField]
        private InputField _setTimeFreezeMinInputField;
        /// <summary> 時刻凍結秒InputField. </summary>
        [SerializeField]
        private InputField _setTimeFreezeSecInputField;
        /// <summary> 時刻凍結Text. </summary>
        [SerializeField]
        private Text _textFreezeTime;

        /// <summary>Dictionary<"ページ名", GameObject> 型 </summary>
        private Dictionary<string, GameObject> _objPageList = new Dictionary<string, GameObject>();

        /// <summary> 1秒カウンタ. </summary>
        private float _oneSecondCounter = 0.0f;

        void Awake()
        {

        }

        // Use this for initialization
        void Start()
        {
            // The panel starts hidden; OnClickDebugMenuOpenButton shows it.
            _panelDebugMenu.SetActive(false);

            _dropdownDebugPageList.ClearOptions();
            // Each child of the page root becomes a page keyed by its GameObject name, and that
            // name is also added as a dropdown option. If two children share a name, the
            // dictionary keeps only the later one, but two options are still added.
            var pageListRoot = ObjectUtility.GetFindGameObjFormPath(gameObject, "Canvas/PanelDebugMenu/Page");
            for (int i = 0; i < pageListRoot.transform.childCount; i++)
            {
                var targetObj = pageListRoot.transform.GetChild(i).gameObject;
                _objPageList[targetObj.name] = targetObj;
                _dropdownDebugPageList.options.Add(new Dropdown.OptionData(targetObj.name));
            }
            _dropdownDebugPageList.RefreshShownValue();
            // Shows Common and hides every other page. If no child is named Common, all pages are
            // hidden.
            ChangeDebugPage("Common");

            // シーンリスト
            InitSceneList();

            // Page views are initialized for every page except Common. While the current scene is
            // Title, no page view is initialized at all.
            foreach(var targetName in _objPageList.Keys)
            {
                if (AllavoSceneManager.Instance.GetSceneName() == "Title")
                {
                    continue;
                }

                if (targetName == "Common")
                {
                    continue;
                }

                var target = _objPageList[targetName];
                // Pages without a DebugMenuViewBase component are skipped.
                var view = target.GetComponent<DebugMenuViewBase>();
                if (view != null)
                {
                    view.InitView(this);
                }
            }

            _debugInfoText.text = string.Empty;

        }

        void Update()
        {
            // _oneSecondCounter starts at 0, so the first Update refreshes the clock at once.
            // After that it counts down by frame time and refreshes every second.
            _oneSecondCounter-=Time.deltaTime;
            if (_oneSecondCounter <= 0)
            {
                _oneSecondCounter = 1f;

                var nowDate = TimeUtil.GetNowDateTime().ToString("yyyy-MM-dd HH:mm:ss");
                // A nonzero freeze value means time is frozen, and in that case the time is shown
                // in red.
                if (TimeUtil.GetTimeFreeze() != 0) {
                    nowDate = string.Format("<color=red>{0}</color>", nowDate);
                }
                _textNowTime.SetText("時間操作込み：{0}\n", nowDate);
            }
        }

        private void ChangeDebugPage(string pageName)
        {
            // Only the page whose name matches is activated. A name with no match hides every
            // page.
            foreach (var key in _objPageList.Keys)
            {
                if(key == pageName)
                {
                    _objPageList[key].SetActive(true);
                }
                else
                {
                    _objPageList[key].SetActive(false);
                }
            }
        }

        public void OnValueChangedDropdownDebugPageList(int result)
        {
            // The page name is read from the dropdown's current option text, not from the result
            // argument.
            var selectPageName = _dropdownDebugPageList.options[_dropdownDebugPageList.value].text;
            ChangeDebugPage(selectPageName);
        }

        // シーンリスト作成 (設定に間違いがない場合のみ利用可能.)
        void InitSceneList()
        {
            _dropdownSceneList.options.Clear();

            // Only fields of type string on SceneName are listed, and each one's value becomes an
            // option. Fields of other types are ignored.
            Type ty = typeof(SceneName);
            FieldInfo[] FI = ty.GetFields();
            foreach (FieldInfo n in FI)
            {
                if (n.FieldType == typeof(string))
                {
                    Dropdown.OptionData option = new Dropdown.OptionData((string)n.GetValue(n.Name));
                    _dropdownSceneList.options.Add(option);
                }
            }

            _dropdownSceneList.RefreshShownValue();


        }

        public void OnClickDebugMenuOpenButton()
        {
            _panelDebugMenu.SetActive(true);

            // UserID
            var user = GlobalData.Instance.User;
            // The user id is shown only when GlobalData has a user.
            if (user != null) {
                _textUserId.SetText("UserId:{0}", user.UserId);
            }
            // 時刻オフセット
            _setTimeSecInputField.text = TimeUtil.GetTimeOffset().ToString();
            // 時刻凍結
            UpdateTimeFreezeText();
        }

        public void OnClickDebugMenuCloseButton()
        {
            _panelDebugMenu.SetActive(false);
        }

        public void OnClickUserDataDeleteButton()
        {
            // PlayerPrefs.DeleteAll removes every stored key and value, which is why the message
            // asks for a restart.
            PlayerPrefs.DeleteAll();
            var text = "ユーザーデータを削除しました。アプリを再起動してください。";
            SetDebugInfoTextSuccess(text);
        }

        public void OnValueChangedDropdownSceneList(int result)
        {

        }

        public void OnClickButtonSceneChange()
        {
            // The selected dropdown text is passed unchanged to LoadScene as the scene name.
            var sceneName = _dropdownSceneList.options[_dropdownSceneList.value].text;

            AllavoSceneManager.Instance.LoadScene(sceneName);
        }

        //MP調整
        public void OnClickAddMPButton()
        {
            //変数でデータ持つのはあまり良くないかな？　とは思うけど、通信とInputFieldの兼ね合いでこうなっちゃいました
            var addValue = _addMpInputField.text;

            var requestParam = new DebugAddMpApiRequest();
            // int.Parse throws FormatException for empty or non-numeric text, and then no request
            // is sent. Negative values are sent as they are.
            requestParam.addNum = int.Parse(addValue);

            // The MP before the request is kept so the message can show the old and new values.
            // For example, 100 followed by a response of 150 gives (100->150).
            var beforeMP = GlobalData.Instance.User.MP;

            var api = new DebugAddMpApi();
            api.Request(requestParam, (response) =>
            {
                var globalData = GlobalData.Instance;
                globalData.User.SetMP(response.mp);

                var text = string.Format("MP値を加算しました({0}->{1})", beforeMP, response.mp);
                SetDebugInfoTextSuccess(text);
            });
        }

        // 時刻設定
        public void OnClickSetTimeSecButton() {
            int setSec = TextToSecond(_setTimeSecInputField.text);

            var requestParam = new DebugSetTimeOffsetApiRequest();
            requestParam.setOffset = setSec;

            var api = new DebugSetTimeOffsetApi();
            api.Request(requestParam, (response) => {
                TimeUtil.SetTimeOffset(response.setOffset);

                // The field is rewritten with the parsed seconds, so an input of "1:30" is shown
                // as 90 after success.
                _setTimeSecInputField.text = setSec.ToString();
                var text = string.Format("タイムオフセットを設定しました({0}秒)", response.setOffset);
                SetDebugInfoTextSuccess(text);
            });
        }
        /// <summary>
        /// Converts either a plain integer or colon-separated text into seconds, reading the parts
        /// from the right: seconds, then minutes, hours and days. Parts beyond the fourth from the
        /// right add nothing. For "1:02:03" the result is 3 + 2*60 + 1*3600 = 3723, and
        /// "2:00:00:10" gives 2*86400 + 10 = 172810.
        /// </summary>
        private int TextToSecond(string text) {
            int sec = 0;
            if (text.IndexOf(':') != -1) {
                string[] texts = text.Split(':');
                for (int i = 0; i < texts.Length; i++) {
                    string splitText = texts[texts.Length - i - 1];
                    switch (i) {
                        case 0:
                            sec += int.Parse(splitText);
                            break;
                        case 1:
                            sec += int.Parse(splitText) * 60;
                            break;
                        case 2:
                            sec += int.Parse(splitText) * 60 * 60;
                            break;
                        case 3:
                            sec += int.Parse(splitText) * 60 * 60 * 24;
                            break;
                    }
                }
            } else {
                sec = int.Parse(text);
            }
            return sec;
        }

        // 時刻凍結
        public void OnClickSetTimeFreezeButton() {
            
            var requestParam = new DebugSetTimeFreezeApiRequest();
            
            // The button toggles. When time is frozen it sends 0 to release it; otherwise it
            // builds a freeze time from the six input fields.
            if (TimeUtil.GetTimeFreeze() != 0) {
                requestParam.setTimeFreeze = 0;
            } else {
                // フォーマット整える
                int year = int.Parse(_setTimeFreezeYearInputField.text);
                int mon = int.Parse(_setTimeFreezeMonInputField.text);
                int day = int.Parse(_setTimeFreezeDayInputField.text);
                int hour = int.Parse(_setTimeFreezeHourInputField.text);
                int min = int.Parse(_setTimeFreezeMinInputField.text);
                int sec = int.Parse(_setTimeFreezeSecInputField.text);
                // The fields are zero-padded into a yyyy-MM-dd HH:mm:ss string, so month 3 and day
                // 7 become 03 and 07. The string is then converted to a DateTimeOffset and from
                // that to Unix time.
                string date = string.Format(
                    "{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}",
                    year, mon, day, hour, min, sec
                );

                var toDateTime = TimeUtil.ToDateTimeOffset(date);
                var toUnixTime = TimeUtil.ToUnixTime(toDateTime);

                requestParam.setTimeFreeze = toUnixTime;
            }

            var api = new DebugSetTimeFreezeApi();
            api.Request(requestParam, (response) => {
                // The freeze value returned by the server, not the requested one, is stored. That
                // stored value drives the ON/OFF text.
                TimeUtil.SetTimeFreeze(response.setTimeFreeze);

                UpdateTimeFreezeText();

                var onOff = "OFF";
                if (TimeUtil.GetTimeFreeze() != 0) {
                    onOff = "ON";
                } else {
                    // 凍結解除時はチャレンジ更新時刻等をリセット
                    PlayerPrefs.SetString("ChallengeCheckUnixTime", TimeUtil.GetNowUnixTime().ToString());
                }
                var text = string.Format("時間停止を{0}にしました", onOff);
                SetDebugInfoTextSuccess(text);
            });
        }
        //時間停止テキスト更新
        void UpdateTimeFreezeText() {
            // When time is frozen, the six fields are filled from the frozen Unix time; otherwise
            // they come from TimeUtil's current time. Either way the fields hold a complete value
            // ready for the next freeze.
            long unixTime = TimeUtil.GetTimeFreeze();
            var now = TimeUtil.GetNowDateTime();
            _textFreezeTime.text = "時間停止\n";
            if (unixTime != 0) {
                // ON表示
                _textFreezeTime.text += "<color=red>ON</color>";
                now = TimeUtil.ToDateTimeOffset(unixTime);
            } else {
                _textFreezeTime.text += "OFF";
            }
            _setTimeFreezeYearInputField.text = now.Year.ToString();
            _setTimeFreezeMonInputField.text = now.Month.ToString();
            _setTimeFreezeDayInputField.text = now.Day.ToString();
            _setTimeFreezeHourInputField.text = now.Hour.ToString();
            _setTimeFreezeMinInputField.text = now.Minute.ToString();
            _setTimeFreezeSecInputField.text = now.Second.ToString();
        }

        // 全データ追加ボタンを押した時に呼ばれます.
        public void OnClickAddAllDataButton()
        {
            var param = new DebugAddAllDataAPIRequest();
            var api = new DebugAddAllDataAPI();
            api.Request(param, (response) =>
            {
                // Only the message is set and no local data is refreshed, which is why it asks for
                // a restart.
                var text = "全データを追加しました。アプリを再起動してください。";
                SetDebugInfoTextSuccess(text);
            });
        }

        // チュートリアルスキップボタンを押した時に呼ばれます.
        public void OnClickSkipTutorial()
        {
            var param = new DebugSkipTutorialAPIRequest();
            var api = new DebugSkipTutorialAPI();
            api.Request(param, (response) =>
            {
                var globalData = GlobalData.Instance;
                // The tutorial state from the response is stored in GlobalData.
                globalData.UpdateUserTutorial(response.tutorial);
                var text = "チュートリアルをスキップしました(チュートリアル進行中の場合はアプリを再起動してください)。";
                SetDebugInfoTextSuccess(text);
            });
        }

        // キャラデバッグをクリック時に呼ばれます.
        public void OnClickCharaDebug()
        {
            var sceneManager = AllavoSceneManager.Instance;
            // キャラ設定デバッグフラグをセット
            sceneManager.AddSceneArg<bool>(SceneArg.Debug_IsCharaDebug, true);
            // The flag set to true here is set back to false by the back button in
            // DebugCharaScene.
            sceneManager.LoadScene("DebugChara", false);
        }

        public void SetDebugInfoTextSuccess(string text)
        {
            // Success text is blue, while SetDebugInfoTextError uses red. Both replace any
            // previous message.
            _debugInfoText.text = text;
            _debugInfoText.color = Color.blue;
        }

        public void SetDebugInfoTextError(string text)
        {
            _debugInfoText.text = text;
            _debugInfoText.color = Color.red;
        }

        public void OnToggleMemoryShow(bool isOn)
        {
            // Does nothing when no object named BootLoader exists. Otherwise AllocMem's enabled
            // state follows the isOn value of the Toggle on the object named ToggleMemoryShow.
            var bootLoader = GameObject.Find("BootLoader");
            if (bootLoader != null)
            {
                AllocMem allocMem = bootLoader.GetComponent<AllocMem>();

                GameObject memoryShowToggle = GameObject.Find("ToggleMemoryShow");
                var toggle = memoryShowToggle.GetComponent<Toggle>();

                allocMem.enabled = toggle.isOn;
            }
        }
    }
}

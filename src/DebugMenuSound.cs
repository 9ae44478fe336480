/*
 * Debug panel for auditioning audio: it fills dropdowns with BGM ids, SE ids, a character list and
 * a voice identifier list, then plays the chosen entry through CriAudioAssetManager coroutines.
 * BGM and SE options are built by reflection over the public fields of DefineBGM and DefineSE,
 * formatted as a prefix plus a zero-padded id. The play buttons parse that id back out of the
 * caption text. Voice playback combines an int looked up from the character caption in
 * _charaNameDic with the voice caption stripped of underscores. At the end of InitView, three
 * DebugMenuSoundVolumeView children are bound to the BGM, SE and VOICE categories.
 */
using Amazing;
using Amazing.Audio;
using Allavo.Core;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.DebugMenu
{
    public class DebugMenuSound : DebugMenuViewBase
    {
        #region Serializable

        [SerializeField]
        private Dropdown _selectBGMDropdown;

        [SerializeField]
        private Dropdown _selectSEDropdown;

        [SerializeField]
        private Dropdown _selectVOICECharaDropdown;

        [SerializeField]
        private Dropdown _selectVOICEDropdown;

        [SerializeField]
        private DebugMenuSoundVolumeView _bgmVolumeView;

        [SerializeField]
        private DebugMenuSoundVolumeView _seVolumeView;

        [SerializeField]
        private DebugMenuSoundVolumeView _voiceVolumeView;

        #endregion


        #region privateMember

        /// <summary>
        /// Maps each character display string shown in the voice character dropdown to the int
        /// passed to LoadVOICE; rebuilt by InitializeCharaNameDictionary.
        /// </summary>
        private Dictionary<string, int> _charaNameDic;

        /// <summary>
        /// Voice identifiers written as three two-digit groups joined by underscores; their order
        /// here is the order of the voice dropdown.
        /// </summary>
        private List<string> _defineVoiceList;

        #endregion


        #region public method

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="root"></param>
        public override void InitView(global::Allavo.Scene.DebugMenuScene root)
        {
            base.InitView(root);

            // Options read "bgm_NNNN", e.g. a DefineBGM field holding 12 becomes "bgm_0012";
            // OnButtonPlayBGM depends on exactly this shape.
            var options = this.GenerateOptionDataList<DefineBGM>("bgm");
            // ClearOptions runs before AddRange, so a repeated InitView replaces the list instead
            // of appending duplicate entries.
            _selectBGMDropdown.ClearOptions();
            _selectBGMDropdown.options.AddRange(options);
            // Options were edited directly, so the caption is refreshed here; the play buttons
            // read captionText, not the selected index.
            _selectBGMDropdown.RefreshShownValue();

            var options2 = this.GenerateOptionDataList<DefineSE>("se");
            _selectSEDropdown.ClearOptions();
            _selectSEDropdown.options.AddRange(options2);
            _selectSEDropdown.RefreshShownValue();


            // Must run before the loop below, since it creates the dictionary whose keys become
            // the options.
            this.InitializeCharaNameDictionary();
            var options3 = _charaNameDic.Keys;
            _selectVOICECharaDropdown.ClearOptions();
            // Each option's text is the dictionary key itself, so OnButtonPlayVOICE can use the
            // caption directly as the lookup key.
            foreach (var option in options3)
            {
                _selectVOICECharaDropdown.options.Add(new Dropdown.OptionData(option));
            }
            _selectVOICECharaDropdown.RefreshShownValue();

            // Rebuilds _defineVoiceList and turns each string into one option, unchanged.
            var options4 = GenerateOptionDataListToVoice();
            _selectVOICEDropdown.ClearOptions();
            _selectVOICEDropdown.options.AddRange(options4);
            _selectVOICEDropdown.RefreshShownValue();

            // Each volume view keeps the category it is given, so the three calls pass different
            // AudioTypeEnum values to drive BGM, SE and VOICE separately.
            this._bgmVolumeView.Initialize(AudioTypeEnum.BGM);
            this._seVolumeView.Initialize(AudioTypeEnum.SE);
            this._voiceVolumeView.Initialize(AudioTypeEnum.VOICE);
        }

        /// <summary>
        /// BGM再生ボタンコールバック
        /// </summary>
        public void OnButtonPlayBGM()
        {
            // Splits the caption at underscores and parses the second piece, e.g. "bgm_0012" gives
            // ["bgm", "0012"] and id 12, since int.Parse accepts leading zeros.
            string[] array = this._selectBGMDropdown.captionText.text.Split('_');
            int id = int.Parse(array[1]);

            // Every BGM is stopped before the selected one is loaded, so a track started earlier
            // from this panel is halted first.
            AudioManager.Instance.StopAllBGM();
            // LoadBGM returns an enumerator, so it runs as a coroutine on this MonoBehaviour and
            // ends early if this object is deactivated or destroyed.
            this.StartCoroutine(CriAudioAssetManager.Instance.LoadBGM(id, true, null));

        }

        /// <summary>
        /// SE再生ボタンコールバック
        /// </summary>
        public void OnButtonPlaySE()
        {
            // Same parsing as BGM, e.g. "se_0007" gives id 7; unlike the BGM button, nothing is
            // stopped first.
            string[] array = this._selectSEDropdown.captionText.text.Split('_');
            int id = int.Parse(array[1]);

            this.StartCoroutine(CriAudioAssetManager.Instance.LoadSE(id, true, null));
        }

        /// <summary>
        /// VOICE再生ボタンコールバック
        /// </summary>
        public void OnButtonPlayVOICE()
        {
            // The caption must be a key of _charaNameDic, which holds because the dropdown is
            // built from those keys; any other text throws KeyNotFoundException.
            int id = _charaNameDic[_selectVOICECharaDropdown.captionText.text];
            // Removing underscores turns a caption such as "02_05_01" into "020501", which is
            // passed to LoadVOICE as the cue sheet name.
            string characterVoiceCueSheetName = _selectVOICEDropdown.captionText.text.Replace("_", string.Empty);

            this.StartCoroutine(CriAudioAssetManager.Instance.LoadVOICE(id, characterVoiceCueSheetName, true, null));
        }

        #endregion


        #region privateMethod

        /// <summary>
        /// OptionData一覧クラス作成メソッド
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"></param>
        /// <returns></returns>
        private List<Dropdown.OptionData> GenerateOptionDataList<T>(string name) where T : class
        {
            // Builds one option per public field of T, in the order GetFields returns them.
            var items = new List<Dropdown.OptionData>();

            var type = typeof(T);
            // GetFields without binding flags returns public instance and static fields; each
            // value is then cast to int, and any other type throws InvalidCastException.
            var fieldInfos = type.GetFields();
            foreach (var fieldInfo in fieldInfos)
            {
                // For a static field GetValue ignores its argument, so T is expected to declare
                // static int fields.
                int value = (int)fieldInfo.GetValue(fieldInfo.Name);
                // D4 pads to at least four digits, e.g. 5 becomes "0005" while 12345 stays
                // "12345".
                string comment = string.Format("{0}_{1:D4}", name, value);
                Dropdown.OptionData option = new Dropdown.OptionData(comment);
                items.Add(option);
            }

            return items;
        }

        /// <summary>
        /// ボイスOptionData一覧クラス作成メソッド
        /// </summary>
        /// <returns></returns>
        private List<Dropdown.OptionData> GenerateOptionDataListToVoice()
        {
            var items = new List<Dropdown.OptionData>();

            // Rebuilds the list on each call before it is copied into options.
            this.InitializeVoiceDefineList();

            for (int i = 0; i < _defineVoiceList.Count; i++)
            {
                Dropdown.OptionData option = new Dropdown.OptionData(_defineVoiceList[i]);
                items.Add(option);
            }

            return items;
        }

        /// <summary>
        /// キャラの名前と識別名のDictionary生成メソッド
        /// </summary>
        private void InitializeCharaNameDictionary()
        {
            // A fresh dictionary is made on each call; Add throws ArgumentException on a repeated
            // key, so every display name below must be unique.
            this._charaNameDic = new Dictionary<string, int>();

            this._charaNameDic.Add("神奈やいば", 1);
            this._charaNameDic.Add("菜賀しいな", 2);
            this._charaNameDic.Add("四和洲レイ", 3);
            this._charaNameDic.Add("霜坂ハヤト", 4);
            this._charaNameDic.Add("彩月りんや", 5);
            this._charaNameDic.Add("貴更あいら", 6);
            this._charaNameDic.Add("文生なぎさ", 7);
            this._charaNameDic.Add("文生いさな", 8);
            this._charaNameDic.Add("陸奥神なおや", 9);
            this._charaNameDic.Add("夜宵リョウ", 10);
            this._charaNameDic.Add("皆川クロ", 11);
            this._charaNameDic.Add("白鳥しょうご", 12);
            this._charaNameDic.Add("羽津ユウキ", 13);
            this._charaNameDic.Add("テオ", 14);
            this._charaNameDic.Add("百々瀬なる", 15);
            this._charaNameDic.Add("真翔はじめ", 16);
            this._charaNameDic.Add("熊飼いたる", 17);
            this._charaNameDic.Add("ブロッサム花緒", 18);
        }

        /// <summary>
        /// ボイス定義生成メソッド
        /// </summary>
        private void InitializeVoiceDefineList()
        {
            // The voice dropdown lists these strings in this order, and the selected one, with
            // underscores removed, is what OnButtonPlayVOICE passes to LoadVOICE.
            this._defineVoiceList = new List<string>
            {
                "00_00_00",
                "01_00_00",
                "01_00_01",
                "01_00_02",
                "02_00_00",
                "02_00_01",
                "02_00_02",
                "02_00_03",
                "02_00_04",
                "02_00_05",
                "02_00_06",
                "02_00_07",
                "02_01_00",
                "02_01_01",
                "02_02_00",
                "02_02_01",
                "02_03_00",
                "02_03_01",
                "02_04_00",
                "02_04_01",
                "02_05_00",
                "02_05_01",
                "02_06_00",
                "02_06_01",
                "02_07_00",
                "02_07_01",
                "02_08_00",
                "02_08_01",
                "02_09_00",
                "02_09_01",
                "02_10_00",
                "02_10_01",
                "02_11_00",
                "02_11_01",
                "02_12_00",
                "02_12_01",
                "02_13_00",
                "02_13_01",
                "02_14_00",
                "02_14_01",
                "02_15_00",
                "02_15_01",
                "02_16_00",
                "02_16_01",
                "02_17_00",
                "02_17_01",
                "02_18_00",
                "02_18_01",
                "02_19_00",
                "02_19_01",
                "02_20_00",
                "03_00_00",
                "03_00_01",
                "03_00_02",
                "03_00_03",
                "04_00_00",
                "04_00_01",
                "05_00_00",
                "05_00_01",
                "05_00_02",
                "05_00_03",
                "05_00_04",
                "05_00_05",
                "05_00_06",
                "05_00_07",
                "05_00_08",
                "05_00_09",
                "05_00_10",
                "05_00_11",
                "05_00_12",
                "06_01_00",
                "06_02_00",
                "06_03_00",
                "06_04_00",
                "06_05_00",
                "06_06_00",
                "06_07_00",
                "06_08_00",
                "06_09_00",
                "06_10_00",
                "06_11_00",
                "06_12_00",
                "06_13_00",
                "06_14_00",
                "06_15_00",
                "06_16_00",
                "06_17_00",
                "06_18_00",
                "06_19_00",
                "06_20_00",
                "07_00_00",
                "07_00_01",
                "07_00_02",
                "08_00_00",
                "09_00_00",
                "09_00_01",
                "09_00_02",
                "09_01_00",
                "09_01_01",
                "09_01_02",
                "09_02_00",
                "09_02_01",
                "09_02_02",
                "09_03_00",
                "09_03_01",
                "09_03_02",
                "09_04_00",
                "09_04_01",
                "09_04_02",
                "09_05_00",
                "09_05_01",
                "09_05_02",
                "09_06_00",
                "09_06_01",
                "09_06_02",
                "09_07_00",
                "09_07_01",
                "09_07_02",
                "09_08_00",
                "09_08_01",
                "09_08_02",
                "09_09_00",
                "09_09_01",
                "09_09_02",
                "09_10_00",
                "09_10_01",
                "09_10_02",
                "09_11_00",
                "09_11_01",
                "09_11_02",
                "09_12_00",
                "09_12_01",
                "09_12_02",
                "09_13_00",
                "09_13_01",
                "09_13_02",
                "09_14_00",
                "09_14_01",
                "09_14_02",
                "09_15_00",
                "09_15_01",
                "09_15_02",
                "09_16_00",
                "09_16_01",
                "09_16_02",
                "09_17_00",
                "09_17_01",
                "09_17_02",
                "09_18_00",
                "09_18_01",
                "09_18_02",
                "10_00_00",
                "10_00_01",
                "10_00_02",
                "10_01_00",
                "10_01_01",
                "10_01_02",
                "10_02_00",
                "10_02_01",
                "10_02_02",
                "10_03_00",
                "10_03_01",
                "10_03_02",
                "10_04_00",
                "10_04_01",
                "10_04_02",
                "10_05_00",
                "10_05_01",
                "10_05_02",
                "10_06_00",
                "10_06_01",
                "10_06_02",
                "10_07_00",
                "10_07_01",
                "10_07_02",
                "10_08_00",
                "10_08_01",
                "10_08_02",
                "10_09_00",
                "10_09_01",
                "10_09_02",
                "10_10_00",
                "10_10_01",
                "10_10_02",
                "10_11_00",
                "10_11_01",
                "10_11_02",
                "10_12_00",
                "10_12_01",
                "10_12_02",
                "10_13_00",
                "10_13_01",
                "10_13_02",
                "10_14_00",
                "10_14_01",
                "10_14_02",
                "10_15_00",
                "10_15_01",
                "10_15_02",
                "10_16_00",
                "10_16_01",
                "10_16_02",
                "10_17_00",
                "10_17_01",
                "10_17_02",
                "10_18_00",
                "10_18_01",
                "10_18_02",
                "11_00_00",
                "11_00_01",
                "11_00_02",
                "12_00_00",
                "12_00_01",
                "12_00_02",
                "13_00_00",
                "13_00_01",
                "13_00_02",
                "13_00_03",
                "13_01_00",
                "13_01_01",
                "13_02_00",
                "13_02_01",
                "13_03_00",
                "13_03_01",
                "13_04_00",
                "13_04_01",
                "13_05_00",
                "13_05_01",
                "13_06_00",
                "13_06_01",
                "13_07_00",
                "13_07_01",
                "13_08_00",
                "13_08_01",
                "13_09_00",
                "13_09_01",
                "13_10_00",
                "13_10_01",
                "13_11_00",
                "13_11_01",
                "13_12_00",
                "13_12_01",
                "14_00_00",
                "14_00_01",
                "14_00_02",
                "15_00_00",
                "15_00_01",
                "15_00_02",
            };
        }

        #endregion
    }
}

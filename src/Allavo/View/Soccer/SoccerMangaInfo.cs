/*
 * Holds the list of cut components under this object and passes setup and playback calls on to
 * each of them. Editor context-menu actions attach image and text scripts to the cuts, register
 * cut contents, strip or restore sprites, and write per-scene image tables whose file names
 * RestorationImageSprite reads back. At runtime setCamera, setMangaImage and setMangaText walk
 * _cutInfoList, so the list must first be filled, either by the serialized field or by
 * entryCutInfo. setCamera also stores the audio manager and end callback that OnPlaySe,
 * OnPlayVoice and OnAnimEnd rely on, and EntryWazaScene supplies what OnStartWaza needs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Unity;
using Allavo.Domain.Core;
using Allavo.Domain.Soccer;
using Allavo.Domain.Team;
using Allavo.Scene;
using Allavo.Core;



namespace Allavo.View.Soccer
{
    /// <summary>
    /// ソシャゲサッカー用班目コンテンツ情報
    /// </summary>
    public class SoccerMangaInfo : MonoBehaviour
    {
        /// <summary>
        /// Order matters: both attach steps run before the cuts register their images and texts,
        /// and the cut list is rebuilt last.
        /// </summary>
        [ContextMenu("Set Manga Info All")]
        public void entryAll()
        {
            attachSoccerMangaImageScript();
            attachSoccerMangaTextScript();
            entryImageAllCut();
            entryTextAllCut();
            entryCutInfo();
        }

        /// <summary>
        /// 各コマのCanvasを設定
        /// </summary>
        [SerializeField]
        [Tooltip("各コマのCanvasを設定")]
        private List<SoccerMangaCutInfo> _cutInfoList = null;
        /// <summary>
        /// Stays null until EntryWazaScene runs; OnStartWaza checks for that.
        /// </summary>
        private SoccerWazaScene _soccerWazaScene = null;
        private Animator _soccerAnimator = null;
        private Action _animEndCallAction = null;
        /// <summary>
        /// Filled by setCamera and used by OnPlaySe and OnPlayVoice.
        /// </summary>
        private CriAudioAssetManager _criAssetManager = null;
        private Font _mangaFont = null;
        private Action _wazaStartCall = null;
        private Action _wazaEndCall = null;

        [ContextMenu("全てのCut内のImageがアタッチされているオブジェクトにSoccerMangaImageをアタッチ(SoccerMangaCutInfo をアタッチしていることが条件)")]
        public void attachSoccerMangaImageScript()
        {
            // Empties the list before the children are touched; entryCutInfo at the end refills
            // it.
            _cutInfoList = new List<SoccerMangaCutInfo>();
            //全コマの設定
            SoccerMangaCutInfo[] find = gameObject.GetComponentsInChildren<SoccerMangaCutInfo>(true);
            for (int i = 0, i_max = find.Length; i < i_max; i++)
            {
                find[i].attachSoccerMangaImageScript();
            }
            entryCutInfo();
        }
        [ContextMenu("全てのCut内のTextがアタッチされているオブジェクトにSoccerMangaTextをアタッチ(SoccerMangaCutInfo をアタッチしていることが条件)")]
        public void attachSoccerMangaTextScript()
        {
            _cutInfoList = new List<SoccerMangaCutInfo>();
            //全コマの設定
            SoccerMangaCutInfo[] find = gameObject.GetComponentsInChildren<SoccerMangaCutInfo>(true);
            for (int i = 0, i_max = find.Length; i < i_max; i++)
            {
                find[i].attachSoccerMangaTextScript();
            }
            entryCutInfo();
        }
        /// <summary>
        /// 各コマの情報を格納
        /// </summary>
        [ContextMenu("全てのCutを登録(SoccerMangaCutInfo をアタッチしていることが条件)")]
        private void entryCutInfo()
        {
            // Rebuilds the list from scratch in hierarchy order, including inactive children, so
            // calling it twice never duplicates entries.
            _cutInfoList = new List<SoccerMangaCutInfo>();
            //全コマの設定
            SoccerMangaCutInfo[] find = gameObject.GetComponentsInChildren<SoccerMangaCutInfo>(true);
            for (int i = 0, i_max = find.Length; i < i_max; i++)
            {
                _cutInfoList.Add(find[i]);
            }
        }
        /// <summary>
        /// 画像保持クラスメソッド
        /// </summary>
        [ContextMenu("全てのCutに画像のあるObjectを登録(SoccerMangaImage をアタッチしていることが条件)")]
        private void entryImageAllCut()
        {
            //全コマの設定
            SoccerMangaCutInfo[] find = gameObject.GetComponentsInChildren<SoccerMangaCutInfo>(true);
            for (int i = 0, i_max = find.Length; i < i_max; i++)
            {
                find[i].entryMangaImage();
            }
        }

        /// <summary>
        /// 全体読みテキストクリップ情報クラスメソッド(仮)
        /// </summary>
        [ContextMenu("全てのCutに画像のあるObjectを登録(SoccerMangaImage をアタッチしていることが条件)")]
        private void entryTextAllCut()
        {
            //全コマの設定
            SoccerMangaCutInfo[] find = gameObject.GetComponentsInChildren<SoccerMangaCutInfo>(true);
            for (int i = 0, i_max = find.Length; i < i_max; i++)
            {
                find[i].entryMangaText();
            }
        }

        /// <summary>
        /// Image参照の削除
        /// Image.spliteをNULLにすることで自動参照を防ぎ
        /// エディタに残らないように
        /// </summary>
        [ContextMenu("Image参照を全て削除")]
        public void RemoveImageSprite()
        {
            //全コマの設定
            SoccerMangaCutInfo[] find = gameObject.GetComponentsInChildren<SoccerMangaCutInfo>(true);
            for (int i = 0, i_max = find.Length; i < i_max; i++)
            {
                find[i].RemoveImageSprite();
            }
        }


        /// <summary>
        /// 削除したImage参照を復元
        /// </summary>
        [ContextMenu("Image参照を全て復元")]
        public void RestorationImageSprite()
        {
            //tsv読み込み
			var tsvContents = Singleton<LocalFileManager>.CreateInstance().readFileString("output/manga_image_table/m_manga_" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.ToLower() + "_fixed.tsv");
			// The path is built from the active scene name in lower case; for example, scene
			// "Match" reads output/manga_image_table/m_manga_match_fixed.tsv. The second table
			// uses the _change suffix.
			var mangaImagesFixed = new MasterMangaImage(tsvContents);
			var tsvContents2 = Singleton<LocalFileManager>.CreateInstance().readFileString("output/manga_image_table/m_manga_" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.ToLower() + "_change.tsv");
			var mangaImagesChange = new MasterMangaImage(tsvContents2);
			//全コマの設定
			SoccerMangaCutInfo[] find = gameObject.GetComponentsInChildren<SoccerMangaCutInfo>(true);
			for (int i = 0, i_max = find.Length; i < i_max; i++)
			{
				// Every cut receives both tables, the fixed one and the change one.
				find[i].RestorationImageSprite(mangaImagesFixed, mangaImagesChange);
			}
        }


        /// <summary>
        /// Assets内のMangaImageのリストを出力
        /// </summary>
        /// <param name="textureDic"></param>
        public void OutPutImageList(Dictionary<string, string> textureDic)
        {
            // Both tables start with the same tab-separated header, and each cut appends its rows
            // through the ref strings.
            string returnStr = "cut_name\tgameobject_name\timage_path\n";
            //change版
            string changeReturnStr = returnStr;
            //fixed版
            string fixedReturnStr = returnStr;
            //全コマの取得
            SoccerMangaCutInfo[] find = gameObject.GetComponentsInChildren<SoccerMangaCutInfo>(true);
            foreach (var cutInfo in find)
            {
                cutInfo.createImageList(
                    textureDic,
                    ref fixedReturnStr,
                    ref changeReturnStr);
            }
            // These are the same folder and file names that RestorationImageSprite reads, so
            // tables written here can be used for a later restore.
            string wFileName_fixed = "m_manga_" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.ToLower() + "_fixed.tsv";
			string wFileName_change = "m_manga_" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.ToLower() + "_change.tsv";
            Singleton<LocalFileManager>.CreateInstance().writeFileData("output/manga_image_table/", wFileName_fixed, fixedReturnStr, true);
			Singleton<LocalFileManager>.CreateInstance().writeFileData("output/manga_image_table/", wFileName_change, changeReturnStr, true);

        }

        /// <summary>
        /// Needs _cutInfoList to be filled. It must run before the sound and end callbacks, because
        /// it sets the audio manager and the end action they use.
        /// </summary>
        public void setCamera(Camera camera, Action animEndCall)
        {
            for (int i = 0, max = _cutInfoList.Count; i < max; i++)
            {
                _cutInfoList[i].setCamera(camera);
            }
            _criAssetManager = SingletonMonoBehaviour<CriAudioAssetManager>.Instance;
            _animEndCallAction = animEndCall;
        }

		public void setMangaImage(MasterMangaImage mangaImageFixed, MasterMangaImage mangaImageChange, Dictionary<string, Sprite> mangaSpriteList)
        {
            for (int i = 0, max = _cutInfoList.Count; i < max; i++)
            {
				_cutInfoList[i].setMangaImage(mangaImageFixed, mangaImageChange, mangaSpriteList);
            }
        }

        /// <summary>
        /// マンガ全体テキストをセット
        /// </summary>
        /// <param name="mainCharacterId"></param>
        /// <param name="subCharacterId"></param>
        /// <param name="mangaText"></param>
        public void setMangaText(int mainCharacterId, int subCharacterId, MasterSoccerMangaText mangaText)
        {
			// The font is loaded once and shared by all cuts. Resources.Load returns null when
			// nothing is at that path, and "as Font" also gives null for an asset that is not a
			// font.
			_mangaFont = Resources.Load("Fonts/GenEiAntiqueN-vertical") as Font;
			for(int i = 0, max = _cutInfoList.Count; i < max; i++) {
                _cutInfoList[i].setMangaText(mainCharacterId, subCharacterId, mangaText, _mangaFont);
			}
		}


        /// <summary>
        /// マンガコンテンツ情報取得
        /// </summary>
        /// <returns>マンガコンテンツ情報使</returns>
        public List<SoccerMangaCutInfo> getMangaCutInfoList() {
            return _cutInfoList;
        }

		/// <summary>
		/// 必殺技演出からマンガを動かせるように参照を登録
		/// </summary>
		/// <param name="soccerWazaScene"></param>
		public void EntryWazaScene(SoccerWazaScene soccerWazaScene, Action wazaStartCall, Action wazaEndCall)
        {
            _soccerWazaScene = soccerWazaScene;
            // Takes the Animator on this GameObject, which is passed on when the technique starts.
            _soccerAnimator = GetComponent<Animator>();
            _wazaStartCall = wazaStartCall;
            _wazaEndCall = wazaEndCall;
		}

        public void OnStartWaza()
        {
            // Does nothing until EntryWazaScene has supplied a scene.
            if (_soccerWazaScene != null)
            {
                _soccerWazaScene.startSoccerMangaWaza(_soccerAnimator, _wazaStartCall, _wazaEndCall);
            }
        }

        public void OnPlaySe(int no)
        {
            StartCoroutine(_criAssetManager.LoadSE(no, true,null));
        }

        public void OnPlayVoice(string indexInfo)
        {
            // Expects "cut-voice" with both numbers 1-based; for example, "2-3" reads voice index
            // 2 of the cut at list index 1. Empty parts are dropped, so "2--3" gives the same
            // result.
            string[] indexs = indexInfo.Split(new[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
            int targetCutInfoIndex = int.Parse(indexs[0]) - 1;
            int voiceIndex = int.Parse(indexs[1]) - 1;
            int voiceId = _cutInfoList[targetCutInfoIndex].GetVoiceId(voiceIndex);
            // A voice ID of 0 means the slot has no voice, so nothing is loaded.
            if (voiceId == 0)
            {
                return;
            }

            StartCoroutine(_criAssetManager.LoadVOICE(voiceId, true, null));
        }

        public void OnAnimEnd()
        {
            // Invokes the callback that was passed to setCamera.
            _animEndCallAction.Invoke();
        }
    }
}

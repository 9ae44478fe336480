/*
 * Loads everything a manga cut-in needs: two image tables from asset bundles, a dialogue text
 * table read from local files, and every sprite those tables name. It then hands them to the
 * SoccerMangaInfo component. loadMangaImageTable must run first, because it assigns _soccerManga,
 * _localFileManager and _mangaInfo, which the load callbacks use. Each of the three table
 * callbacks starts one sprite-loading coroutine. When all three have finished, waitLoadSprite
 * pushes text and images into _mangaInfo, loads voices and sets IsLoadEnd.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Amazing;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Domain.Soccer;
using AssetBundles;
using Allavo.View.Soccer;

namespace Allavo.Scene
{
	public class SoccerScene : MonoBehaviour
	{
		[SerializeField]
		private GameObject _view;
		[SerializeField]
		private GameObject _manga;
		[SerializeField]
		private Canvas _bgCanvas;
		[SerializeField]
		private Canvas _frontCanvas;
		[SerializeField]
		private Image _frontImage;
		[SerializeField]
		private int _mainCharacterId;
		[SerializeField]
		private int _subCharacterId;

		/// <summary>
		/// Sprites keyed by the full image path from the path lists, e.g.
		/// "panel/main/panel-main-000.png", not by bare file name.
		/// </summary>
		private Dictionary<string, Sprite> _mangaSpriteList = new Dictionary<string, Sprite>();
		private SoccerManga _soccerManga;
		private LocalFileManager _localFileManager;
		private SoccerMangaInfo _mangaInfo;
		private MasterMangaImage _mangaImageFixed;
		private MasterMangaImage _mangaImageChange;
		private MasterSoccerMangaText _mangaText;

		/// <summary>
		/// One batch each for fixed images, change images, and balloons plus frame; assembly starts
		/// once this many batches report done.
		/// </summary>
		private const int SOCCER_SPRITE_DATA_LOAD_NUM = 3;

		private int _endLoadCntSoccerSpriteData;
		private bool _isLoadEnd = false;
		/// <summary>
		/// Incremented when a load starts and decremented before each retry, so waitLoadSprite
		/// treats equality with _assetLoadSuccessNum as all started loads having succeeded.
		/// </summary>
		private int _assetLoadNum;
		private int _assetLoadSuccessNum;



		public bool IsLoadEnd { get { return this._isLoadEnd; } }
		private bool IsAssetLoadSuccessAll { get { return _assetLoadNum == _assetLoadSuccessNum; } }


		public void AddMangaSpriteList(string key, Sprite value)
		{
			// Duplicate keys are ignored, so a path requested twice keeps its first sprite.
			if (!_mangaSpriteList.ContainsKey(key)) {
				_mangaSpriteList.Add(key, value);
			}
		}




		public void settingMainCamera(Camera mainCamera)
		{
			_bgCanvas.worldCamera = mainCamera;
			_frontCanvas.worldCamera = mainCamera;
		}

		public void setActiveView(bool active)
		{
			_view.SetActive(active);
		}


		public void startSoccerManga(SoccerWazaScene soccerWazaScene, Action animEndCall, Action wazaStartCall, Action wazaEndCall)
		{
			_manga.SetActive(true);
			// Uses the background canvas camera, so settingMainCamera has to run before this.
			_mangaInfo.setCamera(_bgCanvas.worldCamera, animEndCall);
			_mangaInfo.EntryWazaScene(soccerWazaScene, wazaStartCall, wazaEndCall);
		}


		/// <summary>
		/// Waits for the fixed table, then the change table, and each callback starts its own
		/// sprite coroutine. It then starts the text read and returns without waiting for it. For
		/// example, MangaSceneName "Shoot" gives bundle "table/m_manga_shoot_fixed.unity3d" and
		/// asset "m_manga_shoot_fixed.txt".
		/// </summary>
		public IEnumerator loadMangaImageTable(SoccerManga soccerManga)
		{
			_soccerManga = soccerManga;
			_localFileManager = Singleton<LocalFileManager>.CreateInstance();
			_mangaInfo = _manga.GetComponent<SoccerMangaInfo>();

			string fixedAssetBundleName = "table/m_manga_"+ _soccerManga.MangaSceneName.ToLower() +"_fixed.unity3d";
			string fixedAssetName		= "m_manga_"+ _soccerManga.MangaSceneName.ToLower() +"_fixed.txt";
			yield return LoadAssetAsync<TextAsset, string>(fixedAssetBundleName, fixedAssetName, string.Empty, (asset, assetPath) => {
				this.onEndLoadMangaImageFixed(asset.text);
			});


			string changeAssetBundleName = "table/m_manga_"+ _soccerManga.MangaSceneName.ToLower() +"_change.unity3d";
			string changeAssetName		 = "m_manga_"+ _soccerManga.MangaSceneName.ToLower() +"_change.txt";
			yield return LoadAssetAsync<TextAsset, string>(changeAssetBundleName, changeAssetName, string.Empty, (asset, assetPath) => {
				this.onEndLoadMangaImageChange(asset.text);
			});


			// For example, type name "Pass" gives "m_soccer_manga_text_pass_ng.tsv" when IsFailed
			// is non-zero and "m_soccer_manga_text_pass.tsv" when it is zero.
			string tableName = "m_soccer_manga_text_" + _soccerManga.MangaSceneTypeName.ToLower();
			if (_soccerManga.IsFailed != 0) {
				tableName += "_ng";
			}
			tableName += ".tsv";
			// The file text arrives later in onEndLoadMangaText through the thread task's
			// commonParam.
			_localFileManager.readAsyncFileString("LocalData/Download/master/" + tableName, this, new ThreadTask.ThreadEndDelegate(this.onEndLoadMangaText));
		}



		public void setMangeImage(MasterMangaImage mangaImageFixed, MasterMangaImage mangaImageChange, Dictionary<string, Sprite> mangaSpriteList)
		{
			_mangaInfo.setMangaImage(mangaImageFixed, mangaImageChange, mangaSpriteList);
		}

		public void setMangaText()
		{
			_mangaInfo.setMangaText(_mainCharacterId, _subCharacterId, _mangaText);
		}





		/// <summary>
		/// First sprite batch: parses the fixed table and loads every image path it lists
		/// unchanged.
		/// </summary>
		private void onEndLoadMangaImageFixed(string assetText)
		{
			string json = assetText;
			_mangaImageFixed = new MasterMangaImage(json);

			List<string> imagePathList = _mangaImageFixed.getImagePathList();
			StartCoroutine(this.loadSoccerMangaImageAssetBundle(imagePathList));
		}




		/// <summary>
		/// Second sprite batch: builds one path per replaceable image in each cut, stores it on
		/// that image and loads all of them.
		/// </summary>
		private void onEndLoadMangaImageChange(string assetText)
		{
			string json = assetText;
			_mangaImageChange = new MasterMangaImage(json);

			List<string> imagePathList = new List<string>();
			List<SoccerMangaCutInfo> cutInfoList = _mangaInfo.getMangaCutInfoList();
			for (int i = 0, imax = cutInfoList.Count; i < imax; i++)
			{
				string cutName = cutInfoList[i].gameObject.name;
				List<SoccerMangaImage> imageInfoList = cutInfoList[i].cretateChangeMangaImageList();
				for (int j = 0, jmax = imageInfoList.Count; j < jmax; j++)
				{
					string imageName = imageInfoList[j].gameObject.name;
					int imageId = imageInfoList[j].getImageId(_soccerManga);
					int imageFillZeroDig = imageInfoList[j].getFillZeroDig();
					// Character-type images also set the main or sub character id that
					// setMangaText later passes on.
					this.setCharacterMainAndTarget(imageId, imageInfoList[j]);

					string path = _mangaImageChange.FindPath(cutName, imageName);
					// The table path is repeated with slashes turned into hyphens, then the id
					// formatted by fillZero is appended. For example, "chara/face/" becomes
					// "chara/face/chara-face-" followed by the id and ".png".
					path = path + path.Replace("/", "-") + StringUtility.fillZero(imageId, imageFillZeroDig);
					path += ".png";
					imageInfoList[j].setChangeImagePath(path);
					imagePathList.Add(path);
				}
			}

			StartCoroutine(this.loadSoccerMangaImageAssetBundle(imagePathList));
		}



		private void setCharacterMainAndTarget(int charId, SoccerMangaImage soccerMangaImage)
		{
			if (soccerMangaImage.switchingImageType == SoccerMangaImage.SwitchType.Character) {
				switch (soccerMangaImage.relationType) {
				case SoccerMangaImage.RelationType.Main:
					_mainCharacterId = charId;
					break;

				case SoccerMangaImage.RelationType.Sub:
					_subCharacterId = charId;
					// Sub ids of 10000 or more are stored as 0.
					if (_subCharacterId >= 10000) {
						_subCharacterId = 0;
					}
					break;
				}
			}
		}



		/// <summary>
		/// Third sprite batch: one balloon sprite per message type, with type 5 formatted to three
		/// digits as in "serif-balloon-005.png". The batch also loads the main panel frame.
		/// </summary>
		private void onEndLoadMangaText(ThreadTask task)
		{
			string json = task.commonParam as string;

			_mangaText = new MasterSoccerMangaText(json);
			List<int> typeList = _mangaText.MessageTypeList;
			List<string> imagePathList = new List<string>();

			for (int i = 0, imax = typeList.Count; i < imax; i++)
			{
				string imagePath = "serif/balloon/serif-balloon-" + StringUtility.fillZero(typeList[i], 3) + ".png";
				imagePathList.Add(imagePath);
			}

			// This key has to match the literal that waitLoadSprite looks up for _frontImage.
			string framePath = "panel/main/panel-main-" + "000" + ".png";
			imagePathList.Add(framePath);
			StartCoroutine(this.loadSoccerMangaImageAssetBundle(imagePathList));
		}




		/// <summary>
		/// Loads sprites one after another. The bundle is named from the file name without its
		/// extension: "serif/balloon/serif-balloon-005.png" gives bundle
		/// "image/serif-balloon-005.unity3d" and asset "serif-balloon-005.png". The sprite is
		/// stored under the full path.
		/// </summary>
		private IEnumerator loadSoccerMangaImageAssetBundle(List<string> imagePathList)
		{
			int imageCount = imagePathList.Count;
			for (int i = 0; i < imageCount; i++)
			{
				int lastIndex = imagePathList[i].LastIndexOf("/") + 1;
				string fileName = imagePathList[i].Substring(lastIndex, imagePathList[i].Length - lastIndex);
				// Each path must contain a dot in its file name; otherwise index is -1 and
				// Substring throws.
				int index = fileName.LastIndexOf(".");
				string name = fileName.Substring(0, index);

				string assetBundleName = "image/" + name + ".unity3d";
				yield return this.LoadAssetAsync<Sprite, string>(assetBundleName, fileName, imagePathList[i], (asset, assetPath) => {
					AddMangaSpriteList(assetPath, asset);
				});
			}

			this.countUpLoadSpriteData();
		}


		/// <summary>
		/// Loads one asset. On a null request or an error, it undoes its count and passes a fresh
		/// attempt to an error alert as the retry. The callback runs only on success.
		/// </summary>
		private IEnumerator LoadAssetAsync<T1, T2>(string assetBundleName, string assetName, string path, Action<T1, T2> callback) where T1 : UnityEngine.Object
		{
			_assetLoadNum++;
			var request = MangaAssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(T1));
			if (request == null) {
				_assetLoadNum--;
				var retryCallBack = this.LoadAssetAsync<T1, T2>(assetBundleName, assetName, path, callback);
				yield return StartCoroutine(ErrorAlertViewController.ShowCoroutine(retryCallBack, 10000016));
				yield break;
			}
			yield return StartCoroutine(request);

			if (request.IsError()) {
				_assetLoadNum--;
				var retryCallBack = this.LoadAssetAsync<T1, T2>(assetBundleName, assetName, path, callback);
				yield return StartCoroutine(request.ShowErrorAlert(retryCallBack));
			} else {
				_assetLoadSuccessNum++;
				// This cast through object only works when T2 is string, which every call here
				// uses.
				T2 asset = (T2)(object)path;
				callback(request.GetAsset<T1>(), asset);
			}
		}





		private void countUpLoadSpriteData()
		{
			_endLoadCntSoccerSpriteData++;
			if (_endLoadCntSoccerSpriteData >= SOCCER_SPRITE_DATA_LOAD_NUM)
			{
				// Runs once the third batch finishes, whichever order the batches complete in.
				StartCoroutine(this.waitLoadSprite());
			}
		}


		private IEnumerator waitLoadSprite()
		{
			// Counts frames. Once the counter reaches zero, it logs active threads on every
			// further frame but keeps waiting.
			int timeOut = 1200;
			while (_localFileManager.BackGroundLoadingNum > 0) {
				timeOut--;
				if (timeOut <= 0) {
					ThreadManager.ShowActiveThreadDebugLog();
				}
				yield return null;
			}

			// After background file loads drain, this also waits for every started asset load to
			// succeed, including retries.
			while (IsAssetLoadSuccessAll == false) {
				yield return null;
			}

			this.setMangaText();
			setMangeImage(this._mangaImageFixed, this._mangaImageChange, this._mangaSpriteList);
			// Throws if the frame sprite was never stored under this key.
			this._frontImage.sprite = this._mangaSpriteList["panel/main/panel-main-000.png"];

			var criAssetManager = SingletonMonoBehaviour<CriAudioAssetManager>.Instance;
			var globalData = Singleton<GlobalSoccerEnd>.Instance;
			int useVoiceIdListCount = globalData.UseVoiceIdList.Count;
			// Voices load one at a time, and each is awaited before IsLoadEnd becomes true.
			for (int i = 0; i < useVoiceIdListCount; i++)
			{
				yield return StartCoroutine(criAssetManager.LoadVOICE(globalData.UseVoiceIdList[i]));
			}

			this._isLoadEnd = true;
		}
	}
}

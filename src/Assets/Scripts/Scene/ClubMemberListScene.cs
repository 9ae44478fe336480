/*
 * Builds a member-list screen that groups the game's characters by school year, with one toggle
 * tab and one scrolling page per year. Start shows the loading overlay, runs Initialize, and
 * starts the background-music and sprite loads as coroutines. It then creates a page and tab for
 * each year that occurs, fills the pages with character cells and aligns them. It hides the
 * overlay only after the music and background image have both finished loading. Tab creation
 * depends on LoadAsset having already filled the tab-sprite table.
 */
using Amazing;
using Amazing.Audio;
using System.Collections;
using System.Collections.Generic;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.View.ClubMemberList;
using Allavo.View.Common;
using Amazing.Unity;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.Scene {
	/// <summary>
	/// Scene for the club member list; the Back button returns to the Clubroom scene.
	/// </summary>
	public class ClubMemberListScene : SceneBase {

		[SerializeField]
		private Image _bgImage;

		[SerializeField]
		private Transform _globalMenuParent;

		[SerializeField]
		private GameObject _tabObject;

		[SerializeField]
		private GameObject _scrollAreaObject;

		[SerializeField]
		private GameObject _tabBar;

		[SerializeField]
		private GameObject _tabContents;

		[SerializeField]
		private FooterInfoBar _footerInfoBar;

		GlobalMenuView _globalMenuView;
		/// <summary>
		/// Set by LoadAsset once the background sprite arrives; Start polls it before hiding the
		/// loading overlay.
		/// </summary>
		private bool _isLoadeadAsset = false;			//アセットを読み終わったか

		/// <summary>
		/// Maps a school year to its page, so each year gets one page however many characters share
		/// it.
		/// </summary>
		private Dictionary<int, ClubMemberListPage> _pages = new Dictionary<int, ClubMemberListPage>();		//ページ管理

		/// <summary>
		/// Tab on/off sprites keyed by year 1 to 3, filled by LoadAsset.
		/// </summary>
		private Dictionary<int, TabSprite> _tabSpriteDic = new Dictionary<int, TabSprite>();					//Tab画像管理
		/// <summary>
		/// Year whose tab stays on at start; a character id passed in as a scene argument overrides
		/// it.
		/// </summary>
		private int _initTabYear = 1;		//初期表示する年

		private IEnumerator Start () {

			SingletonMonoBehaviour<Loading>.Instance.Show(0f);

			if (_globalMenuView == null) {
				GameObject prefab = Resources.Load<GameObject>("Prefabs/Common/GlobalMenu");
				this._globalMenuView = UIUtil.Instantiate<GlobalMenuView>(prefab, this._globalMenuParent, false);
				this._globalMenuView.Initialize();
			}

			// These two objects are templates that CreateScrollArea clones, so the originals stay
			// hidden.
			this._tabObject.SetActive(false);
			this._scrollAreaObject.SetActive(false);

			yield return Initialize();

			this._footerInfoBar.Initialize(SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneName());
			this._footerInfoBar.SetInfoText("ゲーム内で出会った一年生部員の一覧です。");

			// BGM
			bool changeBGM = false;
			if (!Singleton<AudioManager>.Instance.IsPlayingBGM(AudioDefine.CuePoint.BGM_Clubroom_Memberlist)) {
				changeBGM = true;
				// Loading starts here so it overlaps tab building; playback waits for it further
				// down.
				StartCoroutine(SingletonMonoBehaviour<CriAudioAssetManager>.Instance.LoadBGM(AudioDefine.CuePoint.BGM_Clubroom_Memberlist, false));
			}
			// テクスチャの読込み開始
			StartCoroutine(LoadAsset());

			// タブの作成
			GlobalData globalData = GlobalData.Instance;
			List<Chara> charas = globalData.CharaList.GetCharas();
			MasterDataManager masterDataManager = Singleton<MasterDataManager>.Instance;
			MasterCharaProfile masterCharaProfile = masterDataManager.MasterCharaProfile;

			//シーンで選択された人の年をとる
			AllavoSceneManager sceneManager = SingletonMonoBehaviour<AllavoSceneManager>.Instance;
			// A value of 0 means no character was passed in, so the default year 1 is kept.
			int clubMemberSceneCharaId = sceneManager.GetSceneArg(SceneArg.ClubMemberList_CharaId, 0);
			if (clubMemberSceneCharaId != 0) {
				this._initTabYear = masterCharaProfile.GetCharaYear(clubMemberSceneCharaId);
			}

			for (int i = 0; i < charas.Count; i++) {
				Chara chara = charas[i];
				int year = masterCharaProfile.GetCharaYear(chara.CharaId);

				// Called for every character but only creates a page the first time a year is
				// seen, so this line can then index _pages directly.
				this.CreateScrollArea(year);

				// コンテンツの生成
				ClubMemberListPage page = this._pages[year];
				page.CreateCharaCell(chara.CharaId);
			}
			//位置調整
			for (int i = 0; i < this._tabContents.transform.childCount; i++) {
				Transform child = this._tabContents.transform.GetChild(i);

				// Skips inactive children, so deactivated objects under the tab contents get no
				// position adjustment.
				if(child.gameObject.activeSelf){
					ClubMemberListPage page = child.GetComponent<ClubMemberListPage>();
					page.AdjustInitPosition();
				}
			}

			if (changeBGM) {
				while (!SingletonMonoBehaviour<CriAudioAssetManager>.Instance.IsLoaded()) {
					yield return null;
				}
				// Stops any other track before starting the member-list BGM, but only when this
				// scene had to load it.
				Singleton<AudioManager>.Instance.StopAllBGM();
				Singleton<AudioManager>.Instance.PlayBGM(AudioDefine.CuePoint.BGM_Clubroom_Memberlist);
			}

			while (!this._isLoadeadAsset) {
				yield return 0;
			}

			SingletonMonoBehaviour<Loading>.Instance.Hide(0.5f);
		}

		
		/// <summary>
		/// Fills the three tab sprite pairs synchronously, then waits for the classroom background
		/// sprite and marks loading done. The keys are added with Add, so a second run on the same
		/// instance throws on the duplicate keys.
		/// </summary>
		public IEnumerator LoadAsset() {
			this._isLoadeadAsset = false;

			// タブの画像をリソースから取得
			this._tabSpriteDic.Add(1, new TabSprite());
			Sprite tab01_0 = Resources.Load<Sprite>("Textures/UI/ClubMemberList/ui_clubmemberlist_tab01_0");
			this._tabSpriteDic[1].SetOffSprite(tab01_0);
			Sprite tab01_1 = Resources.Load<Sprite>("Textures/UI/ClubMemberList/ui_clubmemberlist_tab01_1");
			this._tabSpriteDic[1].SetOnSprite(tab01_1);

			this._tabSpriteDic.Add(2, new TabSprite());
			Sprite tab02_0 = Resources.Load<Sprite>("Textures/UI/ClubMemberList/ui_clubmemberlist_tab02_0");
			this._tabSpriteDic[2].SetOffSprite(tab02_0);
			Sprite tab02_1 = Resources.Load<Sprite>("Textures/UI/ClubMemberList/ui_clubmemberlist_tab02_1");
			this._tabSpriteDic[2].SetOnSprite(tab02_1);

			this._tabSpriteDic.Add(3, new TabSprite());
			Sprite tab03_0 = Resources.Load<Sprite>("Textures/UI/ClubMemberList/ui_clubmemberlist_tab03_0");
			this._tabSpriteDic[3].SetOffSprite(tab03_0);
			Sprite tab03_1 = Resources.Load<Sprite>("Textures/UI/ClubMemberList/ui_clubmemberlist_tab03_1");
			this._tabSpriteDic[3].SetOnSprite(tab03_1);

			int bgId = SingletonMonoBehaviour<BgAssetManager>.Instance.GetBgId(BgBaseId.Classroom);

			// The callback assigns the loaded sprite to the scene background before the completion
			// flag is set.
			yield return SingletonMonoBehaviour<BgAssetManager>.Instance.LoadAsset(bgId, sprite => this._bgImage.sprite = sprite);

			this._isLoadeadAsset = true;
		}

		/// <summary>
		/// 年単位でスクロールエリアを作成する.
		/// </summary>
		/// <param name="year">Year.</param>
		private void CreateScrollArea(int year) {
			// year must be 1, 2 or 3: _tabSpriteDic has no other keys, so any other year throws
			// when the tab sprites are looked up.
			if (!this._pages.ContainsKey(year)) {
				// ScrollAreaの作成
				GameObject pageObject = GameObject.Instantiate(this._scrollAreaObject);
				pageObject.name = pageObject.name + "_" + year;
				pageObject.transform.SetParent(this._tabContents.transform, false);
				// Asks for sibling index equal to the year, so pages and tabs are ordered by year
				// rather than by the order in which characters appear.
				pageObject.transform.SetSiblingIndex(year);
				pageObject.SetActive(true);

				ClubMemberListPage page = pageObject.GetComponent<ClubMemberListPage>();
				this._pages.Add(year, page);

				// タブの作成
				GameObject tabObject = GameObject.Instantiate(this._tabObject);
				tabObject.name = tabObject.name + "_" + year;
				tabObject.transform.SetParent(this._tabBar.transform, false);
				tabObject.transform.SetSiblingIndex(year);

				Transform bgt = tabObject.transform.FindChild("Background");
				Image bgImage = bgt.GetComponent<Image>();
				// The off sprite goes on the tab background and the on sprite on its checkmark, so
				// the toggle's checkmark shows the selected look.
				bgImage.sprite = this._tabSpriteDic[year].getOffSprite();
				Transform cmt = bgt.transform.FindChild("Checkmark");
				Image cmImage = cmt.GetComponent<Image>();
				cmImage.sprite = this._tabSpriteDic[year].getOnSprite ();


				Text text = tabObject.GetComponentInChildren<Text>();
				switch (year) {
				case 1:
					text.text =  "一\n年\n生";
					// Each page's callback puts the year-specific description into the footer.
					page.SetOnValueChangeCallback(() => {
						this._footerInfoBar.SetInfoText("ゲーム内で出会った一年生部員の一覧です。");
					});
					break;

				case 2:
					text.text = "二\n年\n生";
					page.SetOnValueChangeCallback(() => {
						this._footerInfoBar.SetInfoText("ゲーム内で出会った二年生部員の一覧です。");
					});
					break;

				case 3:
					text.text = "三\n年\n生";
					page.SetOnValueChangeCallback(() => {
						this._footerInfoBar.SetInfoText("ゲーム内で出会った三年生部員の一覧です。");
					});
					break;

				default:
					break;
				}
					
				// 表示の切り替え
				Toggle toggle = tabObject.GetComponent<Toggle>();
				// The listener is attached before isOn is changed, so turning a tab off below also
				// reaches its page.
				toggle.onValueChanged.AddListener(page.OnValueChange);

				//該当するタブなら初期表示を「タブOn」にする
				if(year != this._initTabYear)
				{
					// Only tabs other than the initial year are turned off; the initial year keeps
					// the template's state.
					toggle.isOn = false;
				}

				tabObject.SetActive(true);
			}
		}

		public void OnClickButtonBack() {
			Singleton<AudioManager>.Instance.PlaySE(AudioDefine.CuePoint.SE_Menu_MenuSelectCancel);

			// Clears the passed character id so that the next visit opens on the default year
			// again.
			SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneArgAndDelete(SceneArg.ClubMemberList_CharaId, 0);
			SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("Clubroom", false);
		}

		/// <summary>
		/// Holds the pair of sprites for one year's tab: the off sprite for the background, the on
		/// sprite for the checkmark.
		/// </summary>
		private class TabSprite {
			private Sprite _onSprite;
			private Sprite _offSprite;

			public TabSprite() {
			}

			public void SetOnSprite(Sprite sprite) {
				this._onSprite = sprite;
			}

			public void SetOffSprite(Sprite sprite) {
				this._offSprite = sprite;
			}

			/// <summary>
			/// OnのSpriteを取得
			/// </summary>
			/// <returns>The on sprite.</returns>
			public Sprite getOnSprite() {
				return this._onSprite;
			}

			/// <summary>
			/// OffのSpriteを取得
			/// </summary>
			/// <returns>The off sprite.</returns>
			public Sprite getOffSprite() {
				return this._offSprite;
			}
		}
	}
}

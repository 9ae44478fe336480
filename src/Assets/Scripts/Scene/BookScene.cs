/*
 * Runs the screen that lists the objects the user owns, one category at a time. Start shows the
 * loading overlay, builds the global menu and moves its button under a separate parent, and runs
 * the base initialization. It then loads the background while the BGM loads in parallel, picks the
 * starting category, and initializes the list and detail views. It syncs the category buttons and
 * hides the overlay only after any BGM change has started. Each category handler plays a sound and
 * goes through SetCategorySort, which sets the buttons, the footer text and the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.View.Common;
using Allavo.View.Book;
using Allavo.View.Gadget;
using Allavo.Domain.Core;

namespace Allavo.Scene
{

	public class BookScene : SceneBase {
		/// <summary>
		/// Base background id. LoadAsset turns it into a concrete id through BgAssetManager before
		/// it loads the sprite.
		/// </summary>
		[SerializeField] private BgBaseId _bgId = BgBaseId.Classroom;

		// UI Reference

		[SerializeField] private Transform _globalMenuButtonParent;
		[SerializeField] private Transform _globalMenuParent;
		[SerializeField] private Image _bgImage;						//!< 画面背景.
		[SerializeField] private SwitchButton _categoryItemButton;
		[SerializeField] private SwitchButton _categoryCostumeButton;
		[SerializeField] private SwitchButton _categorySkillButton;
		[SerializeField] private SwitchButton _categoryRoomItemButton;
		[SerializeField] private BookListView _itemListView;
		[SerializeField] private BookDetailView _itemDetailView;
		[SerializeField] private FooterInfoBar _footerInfoBar;



		// フィールド.

		GlobalMenuView _globalMenuView;


		// Unityスクリプトからの呼び出し.
		private IEnumerator Start()
		{
			SingletonMonoBehaviour<Loading>.Instance.Show(0.0f);

			// グローバルメニュー作成
			if(_globalMenuView == null)
			{
				GameObject obj = Resources.Load<GameObject>("Prefabs/Common/GlobalMenu");
				// The menu is created only when none exists yet. It goes under _globalMenuParent,
				// while its button is moved under _globalMenuButtonParent just below.
				_globalMenuView = UIUtil.Instantiate<GlobalMenuView>(obj, _globalMenuParent, false);
				_globalMenuView.Initialize();
				// グローバルメニューのボタン部分を別の親に配置する.
				_globalMenuView.MenuButton.transform.SetParent(_globalMenuButtonParent);
			}

			// 親クラスの初期化を呼ぶ.
			yield return base.Initialize();

			// フッターテキスト設定.
			_footerInfoBar.Initialize(AllavoSceneManager.Instance.GetSceneName());

			// サウンド再生.
			bool changeBGM = false;
			// The BGM load starts without being awaited, so it overlaps the background load.
			// changeBGM tells the loop near the end that it must wait for this load and then
			// switch tracks.
			if (!AudioManager.Instance.IsPlayingBGM(2))
			{
				changeBGM = true;
				StartCoroutine(CriAudioAssetManager.Instance.LoadBGM(2));
			}

			yield return StartCoroutine(LoadAsset());


			// -1 is the default when no initial category was passed, and the previous scene name
			// then decides. For example, coming from "Skill" gives 7 and coming from "Costume"
			// gives 3. "Practice" and any other scene both fall back to 4.
			int initCategory = AllavoSceneManager.Instance.GetSceneArgAndDelete<int>(SceneArg.Book_InitCategory, -1);
			if(initCategory == -1)
			{
				if( AllavoSceneManager.Instance.GetPrevSceneName() == "AllavoMap"
				||	AllavoSceneManager.Instance.GetPrevSceneName() == "Costume")
				{
					initCategory = 3;
				}
				else if(AllavoSceneManager.Instance.GetPrevSceneName() == "Skill")
				{
					initCategory = 7;
				}
				else if(AllavoSceneManager.Instance.GetPrevSceneName() == "Practice")
				{
					initCategory = 4;
				}
				else
				{
					initCategory = 4;
				}
			}

			_itemListView.Initialize(initCategory);

			_itemDetailView.Initialize(this);

			// updateList is false because the list already received initCategory through
			// Initialize. Only the buttons and the footer need syncing here.
			SetCategorySort(initCategory, updateList:false);

			if(changeBGM)
			{
				while(!CriAudioAssetManager.Instance.IsLoaded())
				{
					yield return null;
				}

				AudioManager.Instance.StopAllBGM();
				AudioManager.Instance.PlayBGM(2);
			}

			SingletonMonoBehaviour<Loading>.Instance.Hide(0.5f);
		}



		// オーバーライド

		public override void OnSceneEnd() {
			// 親クラスを呼ぶ.
			base.OnSceneEnd();

			// モデルをキャッシュ削除.
			ObjectSprite.Instance.DestroyInstance();
		}




		IEnumerator LoadAsset()
		{
			int bgId = BgAssetManager.Instance.GetBgId(_bgId);
			yield return BgAssetManager.Instance.LoadAsset(bgId, (sprite) => { _bgImage.sprite = sprite; });
		}



		// コールバック関数.

		public void OnClickBackButton()
		{
			AudioManager.Instance.PlaySE(2);

			// 教室に戻る.
			AllavoSceneManager scene = AllavoSceneManager.Instance;
			scene.LoadScene("Clubroom", false);
		}

		public void OnClickCategoryItem()
		{
			AudioManager.Instance.PlaySE(1);
			SetCategorySort(4);
		}

		public void OnClickCategoryCostume()
		{
			AudioManager.Instance.PlaySE(1);
			SetCategorySort(3);
		}
		
		public void OnClickCategorySkill()
		{
			AudioManager.Instance.PlaySE(1);
			SetCategorySort(7);
		}

		public void OnClickCategoryRoomItem()
		{
			AudioManager.Instance.PlaySE(1);
			SetCategorySort(8);
		}

		public void OnClickCategoryKeyItem()
		{
			AudioManager.Instance.PlaySE(1);
			SetCategorySort(10);
		}


		// 外部呼び出しAPIおよび内部ロジック.
		private void SetCategorySort(int category, bool updateList = true)
		{
			// For 4, 3, 7 or 8, exactly one of the four buttons is switched on. Any other value,
			// such as 10 from OnClickCategoryKeyItem, leaves the button states as they were.
			if(category == 4)
			{
				_categoryItemButton.SetOn();
				_categoryCostumeButton.SetOff();
				_categorySkillButton.SetOff();
				_categoryRoomItemButton.SetOff();
			}
			else if(category == 3)
			{
				_categoryItemButton.SetOff();
				_categoryCostumeButton.SetOn();
				_categorySkillButton.SetOff();
				_categoryRoomItemButton.SetOff();
			}
			else if(category == 7)
			{
				_categoryItemButton.SetOff();
				_categoryCostumeButton.SetOff();
				_categorySkillButton.SetOn();
				_categoryRoomItemButton.SetOff();
			}
			else if(category == 8)
			{
				_categoryItemButton.SetOff();
				_categoryCostumeButton.SetOff();
				_categorySkillButton.SetOff();
				_categoryRoomItemButton.SetOn();
			}


			// The footer text is set for every category, using the type name that RewardObject
			// returns for it.
			SetFooterText(string.Format("所持している{0}の一覧です。", RewardObject.getObjectTypeName(category)));

			if(updateList)
			{
				_itemListView.SetCategory(category);
			}
		}

		public void SetFooterText(string text)
		{
			_footerInfoBar.SetInfoText(text);
		}

	}


}	// namespace

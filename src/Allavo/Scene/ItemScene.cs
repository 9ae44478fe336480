/*
 * Runs a Unity scene that lists the objects the player owns, grouped by category. Start is a
 * coroutine that shows the loading overlay and builds the global menu once. It then waits for base
 * initialization, starts a BGM load when track 2 is not playing and loads the background sprite.
 * After that it picks the starting category, initializes the list and detail views, and waits for
 * the BGM before hiding the overlay. The click handlers all route through SetCategorySort, which
 * updates the shared switch buttons, the footer text and, outside Start, the list view.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Unity;
using Amazing.Audio;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.View.Common;
using Allavo.View.Gadget;
using Allavo.View.Item;

namespace Allavo.Scene
{
	/// <summary>
	/// アイテム管理用シーン
	/// </summary>
	public class ItemScene : SceneBase
	{

		[SerializeField]
		private Transform _globalMenuButtonParent;
		[SerializeField]
		private Transform _globalMenuParent;
		[SerializeField]
		private Image _bgImage;
		[SerializeField]
		private SwitchButton _categoryItemButton;
		[SerializeField]
		private SwitchButton _categoryCostumeButton;
		[SerializeField]
		private SwitchButton _categorySkillButton;
		[SerializeField]
		private SwitchButton _categoryRecoveryItemButton;
		[SerializeField]
		private ItemListView _itemListView;
		[SerializeField]
		private ItemDetailView _itemDetailView;
		[SerializeField]
		private FooterInfoBar _footerInfoBar;

		/// <summary>
		/// Resolved to a numeric asset id through BgAssetManager.GetBgId in LoadAsset.
		/// </summary>
		[SerializeField]
		private BgBaseId _bgId = BgBaseId.Classroom;

		/// <summary>
		/// Created lazily in Start from a Resources prefab; its menu button is re-parented under
		/// _globalMenuButtonParent, so the menu and its button can sit under different transforms.
		/// </summary>
		private GlobalMenuView _globalMenuView;

		IEnumerator Start()
		{
			// The overlay stays up through every yield below and is hidden only on the last line
			// of Start.
			SingletonMonoBehaviour<Loading>.Instance.Show(0.0f);


			if (_globalMenuView == null) {
				GameObject globalMenuPrefab = Resources.Load<GameObject>("Prefabs/Common/GlobalMenu");
				_globalMenuView = UIUtil.Instantiate<GlobalMenuView>(globalMenuPrefab, _globalMenuParent);
				_globalMenuView.Initialize();
				_globalMenuView.MenuButton.transform.SetParent(_globalMenuButtonParent);
			}

			yield return base.Initialize();

			_footerInfoBar.Initialize(SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneName());

			// Records whether a BGM load was started, so the later wait-and-switch runs only in
			// that case; the load is not awaited here and runs alongside the background load.
			bool changeBGM = false;
			if (!Singleton<AudioManager>.Instance.IsPlayingBGM(2))
			{
				changeBGM = true;
				StartCoroutine(SingletonMonoBehaviour<CriAudioAssetManager>.Instance.LoadBGM(2));
			}

			yield return StartCoroutine (LoadAsset ());

			// The argument is removed as it is read, so it applies to one entry only; -1 means
			// none was given. Without it, coming from "Skill" gives 7, from "AllavoMap" or
			// "Costume" gives 3, and from anywhere else, "Practice" included, gives 4.
			int initCategory = SingletonMonoBehaviour<AllavoSceneManager> .Instance.GetSceneArgAndDelete (SceneArg.Item_InitCategory, -1);
			if (initCategory == -1)
			{
				if (SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetPrevSceneName() == "AllavoMap" || SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetPrevSceneName() == "Costume")
					initCategory = 3;
				else if (SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetPrevSceneName() == "Skill")
					initCategory = 7;
				else if (SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetPrevSceneName() == "Practice")
					initCategory = 4;
				else
					initCategory = 4;
			}

			_itemListView.Initialize(initCategory);
			_itemDetailView.Initialize(this);

			// updateList is false because the list view was just initialized with this category,
			// so only the buttons and the footer need syncing.
			SetCategorySort (initCategory, false);

			if (changeBGM)
			{
				// Polls once per frame until the audio asset manager reports loaded, then replaces
				// any playing BGM with track 2.
				while (!SingletonMonoBehaviour<CriAudioAssetManager>.Instance.IsLoaded())
				{
					yield return null;
				}
				Singleton<AudioManager>.Instance.StopAllBGM();
				Singleton<AudioManager>.Instance.PlayBGM(2);
			}

			SingletonMonoBehaviour<Loading>.Instance.Hide(0.5f);
		}

		public override void OnSceneEnd()
		{
			base.OnSceneEnd();
			Singleton<ObjectSprite>.Instance.DestroyInstance ();
		}

		IEnumerator LoadAsset()
		{
			int bgId = SingletonMonoBehaviour<BgAssetManager>.Instance.GetBgId(_bgId);
			// The sprite is assigned in the callback once the load completes.
			yield return SingletonMonoBehaviour<BgAssetManager>.Instance.LoadAsset(bgId,
				(Sprite asset) =>
				{
					_bgImage.sprite = asset;
				});
		}

		public void OnClickBackButton()
		{
			Singleton<AudioManager>.Instance.PlaySE(2);
			SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene ("Clubroom");
		}

		public void OnClickCategoryItem ()
		{
			Singleton<AudioManager>.Instance.PlaySE(1);
			SetCategorySort (4);
		}

		public void OnClickCategoryCostume ()
		{
			Singleton<AudioManager>.Instance.PlaySE(1);
			SetCategorySort (3);
		}

		public void OnClickCategorySkill ()
		{
			Singleton<AudioManager>.Instance.PlaySE(1);
			SetCategorySort (7);
		}

		public void OnClickCategoryRecoveryItem ()
		{
			Singleton<AudioManager>.Instance.PlaySE(1);
			SetCategorySort (9);
		}

		public void OnClickCategoryKeyItem ()
		{
			Singleton<AudioManager>.Instance.PlaySE(1);
			SetCategorySort (10);
		}

		private void SetCategorySort (int category, bool updateList = true)
		{
			// Recomputed on every category change, so the recovery button disappears whenever that
			// list is empty.
			bool showRecoveryItem = (GlobalData.Instance.RecoveryItemList.GetItems().Count > 0);
			_categoryRecoveryItemButton.gameObject.SetActive (showRecoveryItem);

			if (category == 4)
			{
				_categoryItemButton.SetOn ();
				_categoryCostumeButton.SetOff ();
				_categorySkillButton.SetOff ();
				_categoryRecoveryItemButton.SetOff();
			}
			else if (category == 3)
			{
				_categoryItemButton.SetOff ();
				_categoryCostumeButton.SetOn ();
				_categorySkillButton.SetOff ();
				_categoryRecoveryItemButton.SetOff();
			}
			else if (category == 7)
			{
				_categoryItemButton.SetOff ();
				_categoryCostumeButton.SetOff ();
				_categorySkillButton.SetOn ();
				_categoryRecoveryItemButton.SetOff();
			}
			else if (category == 9)
			{
				_categoryItemButton.SetOff ();
				_categoryCostumeButton.SetOff ();
				_categorySkillButton.SetOff ();
				_categoryRecoveryItemButton.SetOn();
			}
			else if (category == 10)
			{
				_categoryItemButton.SetOff ();
				_categoryCostumeButton.SetOff ();
				_categorySkillButton.SetOff ();
				_categoryRecoveryItemButton.SetOff();
			}

			// The footer names the category through RewardObject.getObjectTypeName, using the same
			// id that is passed to the list view.
			SetFooterText (string.Format ("所持している{0}の一覧です。", RewardObject.getObjectTypeName(category)));

			if (updateList)
			{
				_itemListView.SetCategory(category);
			}
		}

		public void SetFooterText (string text)
		{
			_footerInfoBar.SetInfoText (text);
		}
	}

}

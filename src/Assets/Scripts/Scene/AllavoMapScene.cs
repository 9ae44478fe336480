/*
 * Drives the screen where a player picks either two characters or one character and one of its
 * costumes, then views and unlocks nodes on the resulting map. Start shows the loading overlay,
 * builds the shared UI, loads the background and picks the first mode from scene arguments. Only
 * after all of that does it set _initialized, which lets Update begin handling pinch zoom and
 * polling the tutorial. The top-level mode and the step inside each mode live in three state
 * fields, changed only through the Change...State methods, which show and hide views and rebuild
 * lists. Unlock requests write their response into GlobalData, refresh the node view and show a
 * popup that can start a scenario. Before a scenario loads, the mode, the selections and the
 * scroll position are stored as scene arguments so the next Start can restore them.
 */
using System.Collections;
using System.Collections.Generic;
using Allavo.Domain.Core;
using Allavo.Domain.Tutorial;
using Allavo.Domain.Chara;
using Allavo.Domain.Scenario;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Infrastructure.WebAPI.AllavoMap;
using Allavo.Infrastructure.WebAPI.Scenario;
using Allavo.Infrastructure.WebAPI.Tutorial;
using Allavo.Data.Master;
using Allavo.View.AllavoMap;
using Allavo.View.Gadget;
using Allavo.View.Common;
using Allavo.View.Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.Scene
{
	/// <summary>
	/// Only one mode's objects should be visible at a time. SetActiveAllavoMapGameObject(false)
	/// hides all of them before the top view is shown again.
	/// </summary>
	public class AllavoMapScene : SceneBase
	{
		/// <summary>
		/// Top-level mode. Its int value travels through the AllavoMap_SceneState scene argument,
		/// and Start maps it back to a member, falling back to AllavoMapTop.
		/// </summary>
		public enum AllavoMapSceneState
		{
			AllavoMapTop,
			AllavoMapChara,
			AllavoMapCostume,
		}

		/// <summary>
		/// Steps of the two-character flow. The back button walks SelectAllavoMap to SelectChara2
		/// to SelectChara1, then to the top view. None is only the default value before the first
		/// step is entered.
		/// </summary>
		private enum AllavoMapCharaState
		{
			None,
			SelectChara1,
			SelectChara2,
			SelectAllavoMap,
		}

		/// <summary>
		/// Steps of the costume flow, walked backwards by the back button in the same way as the
		/// character steps.
		/// </summary>
		private enum AllavoMapCostumeState
		{
			None,
			SelectChara,
			SelectCostume,
			SelectAllavoMap,
		}

		/// <summary>
		/// Passed to the tutorial overlay so its canvas uses the same camera as the scene UI.
		/// </summary>
		[SerializeField] private Camera _uiCamera;

		[SerializeField] private Image _bgImage;
		/// <summary>
		/// In character mode left shows the first pick and right the second. In costume mode only
		/// the left one is used, and it also receives the costume's month and number.
		/// </summary>
		[SerializeField] private AllavoMapBgCharaView _AllavoMapBgCharaLeft;
		[SerializeField] private AllavoMapBgCharaView _AllavoMapBgCharaRight;
		[SerializeField] private Image _bgGradationCharaImage;
		[SerializeField] private Image _bgGradationCostumeImage;
		/// <summary>
		/// Both map views receive this scene in Start. The costume view is also driven directly by
		/// the tutorial wait coroutines.
		/// </summary>
		[SerializeField] private AllavoMapCharaView _allavoMapCharaView;
		[SerializeField] private AllavoMapCostumeView _allavoMapCostumeView;
		[SerializeField] private UserMapPoint _userMapPoint;
		/// <summary>
		/// Shared by both modes. CreateCharaList refills it each time a selection step is entered.
		/// </summary>
		[SerializeField] private AllavoMapCharaListView _charaList;
		[SerializeField] private AllavoMapCostumeListView _costumeList;
		[SerializeField] private AllavoMapSelectedChara _allavoMapSelectedChara;
		[SerializeField] private AllavoMapSelectedCostume _allavoMapSelectedCostume;
		[SerializeField] private FooterInfoBar _footerInfoBar;
		[SerializeField] private PopUpWindow _popUpWindow;

		[SerializeField] private AllavoMapTopView _allavoMapTopView;
		[SerializeField] private Button _backButton;

		[SerializeField] private Transform _globalMenuParent;
		/// <summary>
		/// Instantiated from a Resources prefab the first time Start runs.
		/// </summary>
		private GlobalMenuView _globalMenuView;

		/// <summary>
		/// -1 means the slot is empty. In character mode these hold the two picks in the order they
		/// were made. In costume mode only _selectCharaId1 is used, for the chosen character.
		/// </summary>
		private int _selectCharaId1 = -1;
		private int _selectCharaId2 = -1;
		/// <summary>
		/// Slot that the next OnSelectChara fills: 1 or 2, or 0 once the character map is shown.
		/// </summary>
		private int _selectCharaButton;

		/// <summary>
		/// -1 means unset. In character mode _charaId and _targetCharaId hold the pair sorted
		/// ascending. In costume mode _charaId copies _selectCharaId1 when the map is shown.
		/// </summary>
		private int _targetCostumeId = -1;
		private int _charaId = -1;
		private int _targetCharaId = -1;

		private AllavoMapSceneState _currentAllavoMapSceneState;
		private AllavoMapCharaState _currentAllavoMapCharaState;
		private AllavoMapCostumeState _currentAllavoMapCostumeState;

		/// <summary>
		/// Set at the end of Start. Until then Update returns at once, so no input or tutorial work
		/// runs during loading.
		/// </summary>
		private bool _initialized;

		/// <summary>
		/// Uniform scale of the map content, kept between ZoomMin and ZoomMax. No method here
		/// resets it when the mode changes.
		/// </summary>
		private float _zoomDist = 1f;
		/// <summary>
		/// Finger distance in pixels from the previous pinch frame, used as the baseline for the
		/// next change.
		/// </summary>
		private float _backDist;

		private const float ZoomMin = 0.2f;
		private const float ZoomMax = 1f;

		/// <summary>
		/// The tutorial uses these two values to open costume mode directly on this character and
		/// costume.
		/// </summary>
		private const int CharaId_Yaiba = 1;
		private const int CostumeId_YaibaUniform = 10000;

		/// <summary>
		/// Unity runs this coroutine after the scene loads. The order matters: the views must be
		/// initialized and the mode chosen before _initialized lets Update run.
		/// </summary>
		IEnumerator Start()
		{
				// Covers the screen while setup yields. It is hidden only after the mode is shown
				// and any new music is playing.
				SingletonMonoBehaviour<Loading>.Instance.Show(0f);
		yield return Initialize();

		// Guarded so the menu is instantiated only once for this component.
		if (_globalMenuView == null)
		{
			var resource = Resources.Load<GameObject>("Prefabs/Common/GlobalMenu");
			_globalMenuView = UIUtil.Instantiate<GlobalMenuView>(resource, _globalMenuParent, false);
			_globalMenuView.Initialize();
		}

		_footerInfoBar.Initialize(SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneName());

			bool changeBGM = false;

			// Loading of the map music starts here and runs in parallel. Playback switches only
			// near the end, so a track that is already playing continues without a break.
			if (!Singleton<AudioManager>.Instance.IsPlayingBGM(AudioManager.BGMName.AllavoMap))
			{
				changeBGM = true;
				StartCoroutine(SingletonMonoBehaviour<CriAudioAssetManager>.Instance.LoadBGM(AudioManager.BGMName.AllavoMap));
			}

		// Hides every mode-specific object, so that only the top view or the mode chosen below
		// becomes visible.
		SetActiveAllavoMapGameObject(false);

		_popUpWindow.Initialize();

		_allavoMapCharaView.Initialize(this);
		_allavoMapCostumeView.Initialize(this);

			// The background sprite is assigned before the overlay is hidden.
			yield return StartCoroutine(LoadAssetAllavoMapTop());

			AllavoMapSpriteManager.CreateInstance();
			
		//MPを更新
		var globalData = GlobalData.Instance;
		_userMapPoint.UpdateUserMp(globalData.User.MP);

		// At this tutorial step, if no mode was passed in from a previous scene, preset the scene
		// arguments so costume mode opens on the fixed character and costume.
		// InitializeAllavoMapCostume reads these values and deletes them.
		var tutorial = globalData.UserTutorial;
		if( tutorial.Progress == (int)UserTutorial.ProgressStep.AllavoMapCommentYaibaUniform
		   && !SingletonMonoBehaviour<AllavoSceneManager>.Instance.IsSceneArg(SceneArg.AllavoMap_SceneState) )
		{
			SingletonMonoBehaviour<AllavoSceneManager>.Instance.AddSceneArg(SceneArg.AllavoMap_SceneState, (int)AllavoMapSceneState.AllavoMapCostume);
			SingletonMonoBehaviour<AllavoSceneManager>.Instance.AddSceneArg(SceneArg.AllavoMap_CostumeCharaId, CharaId_Yaiba);
			SingletonMonoBehaviour<AllavoSceneManager>.Instance.AddSceneArg(SceneArg.AllavoMap_CostumeCostumeId, CostumeId_YaibaUniform);
		}

		// Reads and consumes the mode argument. A missing argument, or any value other than Chara
		// or Costume, shows the top view.
		var allavoMapSceneState = SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneArgAndDelete(SceneArg.AllavoMap_SceneState, (int)AllavoMapSceneState.AllavoMapTop);
		if (allavoMapSceneState == (int)AllavoMapSceneState.AllavoMapChara)
		{
			ChangeAllavoMapSceneState(AllavoMapSceneState.AllavoMapChara);
		}
		else if (allavoMapSceneState == (int)AllavoMapSceneState.AllavoMapCostume)
		{
			ChangeAllavoMapSceneState(AllavoMapSceneState.AllavoMapCostume);
		}
		else
		{
			ChangeAllavoMapSceneState(AllavoMapSceneState.AllavoMapTop);
		}

			// Waits for the load started above, then stops whatever music was playing and starts
			// the map track.
			if (changeBGM)
			{
				while (!SingletonMonoBehaviour<CriAudioAssetManager>.Instance.IsLoaded())
				{
					yield return null;
				}

				Singleton<AudioManager>.Instance.StopAllBGM();
				Singleton<AudioManager>.Instance.PlayBGM(AudioManager.BGMName.AllavoMap);
			}

			SingletonMonoBehaviour<Loading>.Instance.Hide(0.5f);

			// Multi-touch is needed for pinch zoom. OnSceneEnd turns it off again.
			Input.multiTouchEnabled = true;
			_initialized = true;
		}
		
		/// <summary>
		/// Each frame this polls the tutorial and then, only while a map is displayed, handles
		/// two-finger pinch zoom. With two or more touches the scroll view is disabled, so the
		/// pinch does not also drag the content. Once fewer touches remain, scrolling is enabled
		/// again.
		/// </summary>
		void Update()
		{
			if (!_initialized)
			{
				return;
			}

			UpdateTutorial();

			// Both flags come from the state fields, so at most one of them is true at a time.
			var isAllavoMapCost = IsAllavoMapCharaDisp();
			var isAllavoMapCostume = IsAllavoMapCostumeDisp();

			if (isAllavoMapCost || isAllavoMapCostume)
			{
				if (Input.touchCount >= 2)
				{
					if (isAllavoMapCost)
					{
						_allavoMapCharaView.SetScrollEnable(false);
					}
					else if (isAllavoMapCostume)
					{
						_allavoMapCostumeView.SetScrollEnable(false);
					}

					Touch touch01 = Input.GetTouch(0);
					Touch touch02 = Input.GetTouch(1);
					
					// When the second finger lands, its starting distance is recorded so the first
					// Moved frame has a baseline.
					if (touch02.phase == TouchPhase.Began )
					{
						_backDist = Vector2.Distance(touch01.position, touch02.position);
					}
					else if (touch01.phase == TouchPhase.Moved && touch02.phase == TouchPhase.Moved)
					{
						var dist = Vector2.Distance(touch01.position, touch02.position);
						// Each pixel of change in finger distance changes the scale by 0.001. For
						// example, at zoom 1.0 with the fingers moving from 400 to 300 px apart,
						// the result is 1.0 + (300 - 400) / 1000 = 0.9.
						_zoomDist = _zoomDist + (dist - _backDist) / 1000f;
						_backDist = dist;
						// Clamped to the range 0.2 to 1. For example, a zoom of 0.25 that receives
						// a further -100 px becomes 0.15 and is stored as 0.2. Spreading the
						// fingers can never enlarge the content past 1.
						if (_zoomDist > ZoomMax)
						{
							_zoomDist = ZoomMax;
						}
						else if (_zoomDist < ZoomMin)
						{
							_zoomDist = ZoomMin;
						}

						if (isAllavoMapCost)
						{
							// The same factor is applied to all three axes so the content keeps
							// its proportions.
							var scale = new Vector3(_zoomDist, _zoomDist, _zoomDist);
							_allavoMapCharaView.SetScrollViewContentLocalScale(scale);
						}
						else if (isAllavoMapCostume)
						{
							var scale = new Vector3(_zoomDist, _zoomDist, _zoomDist);
							_allavoMapCostumeView.SetScrollViewContentLocalScale(scale);
						}
					}
				}
				else
				{
					if (isAllavoMapCost)
					{
						_allavoMapCharaView.SetScrollEnable(true);
					}
					else if (isAllavoMapCostume)
					{
						_allavoMapCostumeView.SetScrollEnable(true);
					}
				}
			}
		}

		/// <summary>
		/// True only while character mode is showing its map, which happens after both picks are
		/// made.
		/// </summary>
		private bool IsAllavoMapCharaDisp()
		{
			if (_currentAllavoMapSceneState == AllavoMapSceneState.AllavoMapChara
			    && _currentAllavoMapCharaState == AllavoMapCharaState.SelectAllavoMap)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// True only while costume mode is showing its map, which happens after a character and a
		/// costume are chosen.
		/// </summary>
		private bool IsAllavoMapCostumeDisp()
		{
			if (_currentAllavoMapSceneState == AllavoMapSceneState.AllavoMapCostume
			    && _currentAllavoMapCostumeState == AllavoMapCostumeState.SelectAllavoMap)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Steps back one level in the current mode's flow. From the top view it leaves the scene:
		/// it goes to Item if Item was the previous scene, and otherwise to Clubroom, which is also
		/// the fallback name passed in.
		/// </summary>
		public void OnClickBackButton()
		{
			Singleton<AudioManager>.Instance.PlaySE(AudioManager.SENames.Decide2);

			var kzManager = SingletonMonoBehaviour<AllavoSceneManager>.Instance;
			switch (_currentAllavoMapSceneState)
			{
				case AllavoMapSceneState.AllavoMapTop:
					string bSceneName = kzManager.GetPrevSceneName("Clubroom");
					if(bSceneName == "Item")
						kzManager.LoadScene(bSceneName);
					else
						kzManager.LoadScene("Clubroom");
					break;
				case AllavoMapSceneState.AllavoMapChara:
					// From the first pick, every mode object is hidden first, because entering the
					// top state only turns the top view on.
					if (_currentAllavoMapCharaState == AllavoMapCharaState.SelectChara1)
					{
						SetActiveAllavoMapGameObject(false);
						ChangeAllavoMapSceneState(AllavoMapSceneState.AllavoMapTop);
					}
					else if (_currentAllavoMapCharaState == AllavoMapCharaState.SelectChara2)
					{
						// Entering SelectChara1 clears slot 1. Slot 2 was already cleared on
						// entering SelectChara2, so both picks are gone.
						ChangeAllavoMapCharaState(AllavoMapCharaState.SelectChara1);
					}
					else if (_currentAllavoMapCharaState == AllavoMapCharaState.SelectAllavoMap)
					{
						// Only the second pick is cleared. The first pick stays and is passed to
						// the rebuilt list as the character to disable.
						ChangeAllavoMapCharaState(AllavoMapCharaState.SelectChara2);
					}
					break;
				case AllavoMapSceneState.AllavoMapCostume:
					if (_currentAllavoMapCostumeState == AllavoMapCostumeState.SelectChara)
					{
						SetActiveAllavoMapGameObject(false);
						ChangeAllavoMapSceneState(AllavoMapSceneState.AllavoMapTop);
					}
					else if (_currentAllavoMapCostumeState == AllavoMapCostumeState.SelectCostume)
					{
						ChangeAllavoMapCostumeState(AllavoMapCostumeState.SelectChara);
					}
					else if (_currentAllavoMapCostumeState == AllavoMapCostumeState.SelectAllavoMap)
					{
						// Returns to the costume list for the same character. Entering that step
						// clears the chosen costume.
						ChangeAllavoMapCostumeState(AllavoMapCostumeState.SelectCostume);
					}
					break;
			}
		}

		public void OnClickAllavoMapCharaButton()
		{
			Singleton<AudioManager>.Instance.PlaySE(AudioManager.SENames.Decide);
			ChangeAllavoMapSceneState(AllavoMapSceneState.AllavoMapChara);
		}

		public void OnClickAllavoMapCostumeButton()
		{
			Singleton<AudioManager>.Instance.PlaySE(AudioManager.SENames.Decide);
			ChangeAllavoMapSceneState(AllavoMapSceneState.AllavoMapCostume);
		}

		/// <summary>
		/// Called from the selected-character panel to redo a pick. Entering the step clears that
		/// slot.
		/// </summary>
		public void OnChangeCharaChara1()
		{
			ChangeAllavoMapCharaState(AllavoMapCharaState.SelectChara1);
		}

		public void OnChangeCharaChara2()
		{
			ChangeAllavoMapCharaState(AllavoMapCharaState.SelectChara2);
		}

		public void OnChangeCostumeChara()
		{
			ChangeAllavoMapCostumeState(AllavoMapCostumeState.SelectChara);
		}

		public void OnChangeCostumeCostume()
		{
			ChangeAllavoMapCostumeState(AllavoMapCostumeState.SelectCostume);
		}

		/// <summary>
		/// Called by the character list. In character mode the pick goes into the slot named by
		/// _selectCharaButton, and the flow moves to the other slot if that one is still empty,
		/// otherwise to the map. For example, picking 5 into slot 1 while slot 2 is -1 leads to
		/// SelectChara2; picking 3 there then shows the map for the pair 3 and 5. In costume mode
		/// the pick always goes into _selectCharaId1, and the costume list follows.
		/// </summary>
		public void OnSelectChara(int charaId)
		{
			if (_currentAllavoMapSceneState == AllavoMapSceneState.AllavoMapChara)
			{
				if (_selectCharaButton == 1)
				{
					_selectCharaId1 = charaId;
					_allavoMapSelectedChara.LoadChara1Image(charaId);

					if (_selectCharaId2 == -1)
					{
						ChangeAllavoMapCharaState(AllavoMapCharaState.SelectChara2);
						return;
					}
				}
				else if (_selectCharaButton == 2)
				{
					_selectCharaId2 = charaId;
					_allavoMapSelectedChara.LoadChara2Image(charaId);

					if (_selectCharaId1 == -1)
					{
						ChangeAllavoMapCharaState(AllavoMapCharaState.SelectChara1);
						return;
					}
				}

				// Reached once both slots are filled, or when _selectCharaButton is neither 1 nor
				// 2.
				ChangeAllavoMapCharaState(AllavoMapCharaState.SelectAllavoMap);
			}
			else if (_currentAllavoMapSceneState == AllavoMapSceneState.AllavoMapCostume)
			{
				_selectCharaId1 = charaId;
				_allavoMapSelectedCostume.SetCharaId(charaId);
				ChangeAllavoMapCostumeState(AllavoMapCostumeState.SelectCostume);
			}
		}

		/// <summary>
		/// Called by the costume list. The chosen id is shown on the panel, then the costume map is
		/// built.
		/// </summary>
		public void OnSelectCostume(int costumeId)
		{
			Singleton<AudioManager>.Instance.PlaySE(AudioManager.SENames.Decide);
			_targetCostumeId = costumeId;
			_allavoMapSelectedCostume.SetCostumeId(_targetCostumeId);
			ChangeAllavoMapCostumeState(AllavoMapCostumeState.SelectAllavoMap);
		}

		/// <summary>
		/// Enters character mode from the top view or from Start. A pair saved by
		/// PlayScenarioChara, with both ids non-zero, restores the map directly; otherwise the flow
		/// starts at the first pick. The arguments are deleted when read, so a later entry starts
		/// fresh.
		/// </summary>
		private void InitializeAllavoMapChara()
		{
			_allavoMapTopView.gameObject.SetActive(false);

			// Both slots are reset before the panel is initialized, so picks from an earlier visit
			// to this mode are not reused.
			_selectCharaId1 = -1;
			_selectCharaId2 = -1;
			_allavoMapSelectedChara.Initialize(this);
			_allavoMapSelectedChara.gameObject.SetActive(true);

			_bgGradationCharaImage.gameObject.SetActive(true);

			var charaId1 = SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneArgAndDelete(SceneArg.AllavoMap_CharaCharaId1, 0);
			var charaId2 = SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneArgAndDelete(SceneArg.AllavoMap_CharaCharaId2, 0);
			if (charaId1 != 0 && charaId2 != 0)
			{
				_selectCharaId1 = charaId1;
				_selectCharaId2 = charaId2;
				_allavoMapSelectedChara.LoadChara1Image(_selectCharaId1);
				_allavoMapSelectedChara.LoadChara2Image(_selectCharaId2);
				ChangeAllavoMapCharaState(AllavoMapCharaState.SelectAllavoMap);
			}
			else
			{
				ChangeAllavoMapCharaState(AllavoMapCharaState.SelectChara1);
			}
		}

		/// <summary>
		/// Enters costume mode. A character and costume saved by PlayScenarioCostume or by the
		/// tutorial preset in Start restore the map directly; otherwise the flow begins at
		/// character selection.
		/// </summary>
		private void InitializeAllavoMapCostume()
		{
			_allavoMapTopView.gameObject.SetActive(false);

			_charaId = -1;
			_targetCostumeId = -1;
			_allavoMapSelectedCostume.Initialize(this);
			_allavoMapSelectedCostume.gameObject.SetActive(true);

			_bgGradationCostumeImage.gameObject.SetActive(true);

			var charaId = SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneArgAndDelete(SceneArg.AllavoMap_CostumeCharaId, 0);
			var costumeId = SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneArgAndDelete(SceneArg.AllavoMap_CostumeCostumeId, 0);

			// Both ids must be non-zero. The default of 0 means the argument was absent.
			if (charaId != 0 && costumeId != 0)
			{
				_selectCharaId1 = charaId;
				_targetCostumeId = costumeId;
				_allavoMapSelectedCostume.SetCharaId(_selectCharaId1);
				_allavoMapSelectedCostume.SetCostumeId(_targetCostumeId);
				ChangeAllavoMapCostumeState(AllavoMapCostumeState.SelectAllavoMap);
			}
			else
			{
				ChangeAllavoMapCostumeState(AllavoMapCostumeState.SelectChara);
			}
		}

		/// <summary>
		/// Looks up the noon variant of the map background and assigns the sprite when the asset
		/// arrives. Start waits for this before hiding the overlay.
		/// </summary>
		private IEnumerator LoadAssetAllavoMapTop()
		{
			var bgId = SingletonMonoBehaviour<BgAssetManager>.Instance.GetBgId(BgBaseId.AllavoMap, BgTimeZoneId.Noon);
			yield return SingletonMonoBehaviour<BgAssetManager>.Instance.LoadAsset(bgId, (asset) => { _bgImage.sprite = asset; });
		}

		/// <summary>
		/// The mode is stored before its UI is set up, so the state checks in Update and in the
		/// tutorial loops see it at once. Entering Top only enables the top view; callers hide the
		/// mode objects themselves.
		/// </summary>
		private void ChangeAllavoMapSceneState(AllavoMapSceneState state)
		{
			_currentAllavoMapSceneState = state;
			switch (state)
			{
				case AllavoMapSceneState.AllavoMapTop:
					_allavoMapTopView.gameObject.SetActive(true);
					_footerInfoBar.SetInfoText("「友情のキズナマップ」か「衣装のキズナマップ」を選択してください。");
					break;
				case AllavoMapSceneState.AllavoMapChara:
					InitializeAllavoMapChara();
					break;
				case AllavoMapSceneState.AllavoMapCostume:
					InitializeAllavoMapCostume();
					break;
			}
		}

		/// <summary>
		/// The step is stored before its setup method runs, because OnSelectChara and the back
		/// button branch on it.
		/// </summary>
		private void ChangeAllavoMapCharaState(AllavoMapCharaState state)
		{
			_currentAllavoMapCharaState = state;
			switch (state)
			{
				case AllavoMapCharaState.SelectChara1:
					AllavoMapCharaState_SelectChara1();
					break;
				case AllavoMapCharaState.SelectChara2:
					AllavoMapCharaState_SelectChara2();
					break;
				case AllavoMapCharaState.SelectAllavoMap:
					AllavoMapCharaState_SelectAllavoMap();
					break;
			}
		}

		/// <summary>
		/// First-pick step. It clears slot 1 and its image, hides the map and both background
		/// characters, and shows the list. The second pick is passed as the character to disable,
		/// and the list scroll is reset.
		/// </summary>
		private void AllavoMapCharaState_SelectChara1()
		{
			_selectCharaId1 = -1;
			_allavoMapSelectedChara.LoadChara1Image(_selectCharaId1);
			_allavoMapSelectedChara.UpdateTwoAllavoEmpty();

			_AllavoMapBgCharaLeft.gameObject.SetActive(false);
			_AllavoMapBgCharaRight.gameObject.SetActive(false);
			_allavoMapCharaView.gameObject.SetActive(false);

			_charaList.gameObject.SetActive(true);
			_selectCharaButton = 1;
			_footerInfoBar.SetInfoText("一人目の部員を選択してください。");
			CreateCharaList(_selectCharaId2, true); // 選択中の部員は非活性
		}

		/// <summary>
		/// Second-pick step. It mirrors the first, but passes the first pick as the character to
		/// disable and keeps the list's scroll position.
		/// </summary>
		private void AllavoMapCharaState_SelectChara2()
		{
			_selectCharaId2 = -1;
			_allavoMapSelectedChara.LoadChara2Image(_selectCharaId2);
			_allavoMapSelectedChara.UpdateTwoAllavoEmpty();

			_AllavoMapBgCharaLeft.gameObject.SetActive(false);
			_AllavoMapBgCharaRight.gameObject.SetActive(false);
			_allavoMapCharaView.gameObject.SetActive(false);

			_charaList.gameObject.SetActive(true);
			_selectCharaButton = 2;
			_footerInfoBar.SetInfoText("二人目の部員を選択してください。");
			CreateCharaList(_selectCharaId1, false); // 選択中の部員は非活性
		}

		/// <summary>
		/// Hides the list, orders the pair, then builds the map and both background characters.
		/// </summary>
		private void AllavoMapCharaState_SelectAllavoMap()
		{
			_selectCharaButton = 0;
			_charaList.gameObject.SetActive(false);

			// If either slot is still empty, only the list is hidden.
			if (_selectCharaId1 != -1 && _selectCharaId2 != -1)
			{
				_charaId = -1;
				_targetCharaId = -1;

				// The smaller id always goes to _charaId, so a pair reaches the lookup and the map
				// view in the same order whichever character was picked first. For example, picks
				// 7 then 2 give _charaId 2 and _targetCharaId 7.
				if (_selectCharaId1 < _selectCharaId2)
				{
					_charaId = _selectCharaId1;
					_targetCharaId = _selectCharaId2;
				}
				else
				{
					_charaId = _selectCharaId2;
					_targetCharaId = _selectCharaId1;
				}

				var gd = GlobalData.Instance;
				var allavo = gd.CharaAllavoList.GetAllavo(_charaId, _targetCharaId);
				_allavoMapSelectedChara.UpdateTwoAllavo(allavo);

				_allavoMapCharaView.gameObject.SetActive(true);
				_allavoMapCharaView.CreateAllavoMapCharaNode(_charaId, _targetCharaId);
				// A scroll position saved before a scenario is applied once and then deleted, so
				// ordinary entries start at the view's default position.
				if (SingletonMonoBehaviour<AllavoSceneManager>.Instance.IsSceneArg(SceneArg.AllavoMap_PrevContentLocalPosition))
				{
					var v = SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneArgAndDelete(SceneArg.AllavoMap_PrevContentLocalPosition, default(Vector3));
					_allavoMapCharaView.SetScrollViewContentLocalPosition(v);
				}

				_AllavoMapBgCharaLeft.gameObject.SetActive(true);
				// The background characters keep pick order. Character mode passes 0 for the two
				// values that costume mode fills from CostumeId.
				_AllavoMapBgCharaLeft.SetCharaData(_selectCharaId1, 0, 0);
				StartCoroutine(_AllavoMapBgCharaLeft.LoadAsset());

				_AllavoMapBgCharaRight.gameObject.SetActive(true);
				_AllavoMapBgCharaRight.SetCharaData(_selectCharaId2, 0, 0);
				StartCoroutine(_AllavoMapBgCharaRight.LoadAsset());

				_footerInfoBar.SetInfoText("開放するマスを選択してください。条件を満たした状態でMPを消費するとマスを開放できます。キズナ値は練習、MPは試合で獲得できます。");
			}
		}

		/// <summary>
		/// Stores the costume step first, then runs that step's setup.
		/// </summary>
		private void ChangeAllavoMapCostumeState(AllavoMapCostumeState state)
		{
			_currentAllavoMapCostumeState = state;
			switch (state)
			{
				case AllavoMapCostumeState.SelectChara: AllavoMapCostumeState_SelectChara(); break;
				case AllavoMapCostumeState.SelectCostume: AllavoMapCostumeState_SelectCostume(); break;
				case AllavoMapCostumeState.SelectAllavoMap: AllavoMapCostumeState_SelectAllavoMap(); break;
			}
		}

		/// <summary>
		/// Character step of costume mode. It clears the character and costume on the panel, hides
		/// the costume list, the map and the background character, and shows the full character
		/// list with its scroll reset.
		/// </summary>
		private void AllavoMapCostumeState_SelectChara()
		{
			_selectCharaId1 = -1;
			_allavoMapSelectedCostume.SetCharaId(_selectCharaId1);
			_allavoMapSelectedCostume.SetCostumeId(-1);
			_allavoMapSelectedCostume.UpdateCostumeAllavoEmpty();

			_AllavoMapBgCharaLeft.gameObject.SetActive(false);

			_costumeList.gameObject.SetActive(false);
			_allavoMapCostumeView.gameObject.SetActive(false);

			_selectCharaButton = 1;
			_charaList.gameObject.SetActive(true);
			// Passes -1, the value used here for no selection, as the character to disable.
			CreateCharaList(-1, true);
			_footerInfoBar.SetInfoText("部員を選択してください。");
		}

		/// <summary>
		/// Costume step. It clears the costume, hides the character list and the map, and lists
		/// only the costumes of the chosen character.
		/// </summary>
		private void AllavoMapCostumeState_SelectCostume()
		{
			_targetCostumeId = -1;
			_allavoMapSelectedCostume.SetCostumeId(_targetCostumeId);
			_allavoMapSelectedCostume.UpdateCostumeAllavoEmpty();

			_AllavoMapBgCharaLeft.gameObject.SetActive(false);

			_charaList.gameObject.SetActive(false);
			_allavoMapCostumeView.gameObject.SetActive(false);

			_costumeList.gameObject.SetActive(true);
			CreateCostumeList(_selectCharaId1, true);
			_footerInfoBar.SetInfoText("衣装を選択してください。");
		}

		/// <summary>
		/// Reached only from OnSelectCostume or from a restored pair, so a character and a costume
		/// are both set by the time this runs.
		/// </summary>
		private void AllavoMapCostumeState_SelectAllavoMap()
		{
			_charaList.gameObject.SetActive(false);
			_costumeList.gameObject.SetActive(false);

			_charaId = _selectCharaId1;
			var gd = GlobalData.Instance;
			// The costume's bond value shown on the panel comes from GlobalData, keyed by the
			// costume id.
			var costumeGd = gd.CostumeList.GetCostume(_targetCostumeId);
			_allavoMapSelectedCostume.UpdateCostumeAllavo(costumeGd.Allavo);
			
			_allavoMapCostumeView.gameObject.SetActive(true);
			_allavoMapCostumeView.CreateAllavoMapCostumeNode(_charaId, _targetCostumeId);
			if (SingletonMonoBehaviour<AllavoSceneManager>.Instance.IsSceneArg(SceneArg.AllavoMap_PrevContentLocalPosition))
			{
				var v = SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneArgAndDelete(SceneArg.AllavoMap_PrevContentLocalPosition, default(Vector3));
				_allavoMapCostumeView.SetScrollViewContentLocalPosition(v);
			}

			_AllavoMapBgCharaLeft.gameObject.SetActive(true);
			// CostumeId supplies the Month and No values that the background character uses to
			// show this costume.
			var costumeId = new CostumeId(_targetCostumeId);
			_AllavoMapBgCharaLeft.SetCharaData(_selectCharaId1, costumeId.Month, costumeId.No);
			StartCoroutine(_AllavoMapBgCharaLeft.LoadAsset());

			_footerInfoBar.SetInfoText("開放するマスを選択してください。条件を満たした状態でMPを消費するとマスを開放できます。キズナ値は練習、MPは試合で獲得できます。");
		}

		/// <summary>
		/// Collects every character id from GlobalData in list order. It passes them to the list
		/// together with the id to disable and whether to reset the scroll.
		/// </summary>
		private void CreateCharaList(int targetCharaId, bool scrollPosInit = false)
		{
			_charaList.SetAllavoMapScene(this);
			var gd = GlobalData.Instance;
			var charas = gd.CharaList.GetCharas();
			List<int> charaIds = new List<int>();
			for (int i = 0; i < charas.Count; ++i)
			{
				charaIds.Add(charas[i].CharaId);
			}
			_charaList.SetCharas(charaIds.ToArray(), targetCharaId, scrollPosInit);
		}

		/// <summary>
		/// Old items are cleared first because the set of costumes changes with the character.
		/// </summary>
		private void CreateCostumeList(int targetCharaId, bool scrollPosInit = false)
		{
			_costumeList.Clear();
			_costumeList.SetAllavoMapScene(this);
			var gd = GlobalData.Instance;
			var costumes = gd.CostumeList.GetCostumeByCharaId(targetCharaId);
			List<int> costumeIds = new List<int>();
			for (int i = 0; i < costumes.Count; ++i)
			{
				costumeIds.Add(costumes[i].CostumeId);
			}
			_costumeList.SetCostumes(costumeIds.ToArray(), targetCharaId, scrollPosInit);
		}

		/// <summary>
		/// キャラのキズナマップを開放
		/// </summary>
		public void RequestCharaOpenAllavoMapAPI(int charaId, int targetCharaId, int depthIndex, int heightIndex)
		{
			// Requests the unlock of one node, given by its depth and height, on the pair's map.
			// On success the response is written into GlobalData before any UI reads from it.
			var apiRequestParam = new AllavoMapOpenCharaAPIRequest();
			apiRequestParam.charaId = charaId;
			apiRequestParam.targetCharaId = targetCharaId;
			apiRequestParam.depthIndex = depthIndex;
			apiRequestParam.heightIndex = heightIndex;

			var api = new AllavoMapOpenCharaAPI();
			// The MP display and the node refresh come after the GlobalData updates, because they
			// read the new values.
			api.Request(apiRequestParam, (response) =>
			{
				var gd = GlobalData.Instance;
				gd.User.SetMP(response.mp);
				gd.AllavoMapCharaList.Apply(response.allavoMapChara);
				gd.ScenarioList.UpdateScenarios(response.scenarios);
				gd.VoiceList.UpdateVoiceIds(response.voiceIds);
				gd.AllavoMapCharaStatusList.UpdateAllavoMapCharaStatuses(response.allavoMapCharaStatuses);

				//MPを更新
				_userMapPoint.UpdateUserMp(gd.User.MP);

				//UIを更新
				_allavoMapCharaView.RefreshNode();

				_allavoMapCharaView.CloseDetailView();

				// If the unlock released any scenarios, the popup offers to play the first one.
				// PlayScenarioChara saves the state so that returning from the scenario restores
				// this map.
				if (response.scenarios.Length > 0)
				{
					_popUpWindow.SetButtonOne(false);
					_popUpWindow.SetWindowText("キズナマップを開放しました\n\nシナリオを再生しますか？", 20);
					_popUpWindow.SetTrueButtonText("はい", 20);
					_popUpWindow.SetFalseButtonText("いいえ", 20);

					_popUpWindow.SetTrueOnClickCallback(() =>
						{
							_popUpWindow.UpdatePopUp(false);
							var result = new ScenarioResponse();
							result.SetFromStrResponse(response.scenarios[0]);

							// A parsed scenario id of 0 is treated as no scenario, and the popup
							// simply stays closed.
							if (result.scenarioId != 0)
							{
								PlayScenarioChara(result.scenarioId);
							}
						}
					);
					_popUpWindow.SetFalseOnClickCallback(() => { _popUpWindow.UpdatePopUp(false); });
				}
				else
				{
					// With no scenario, a single OK button closes the popup.
					_popUpWindow.SetButtonOne(true);
					_popUpWindow.SetWindowText("キズナマップを開放しました", 20);
					_popUpWindow.SetCloseButtonText("OK", 20);
					_popUpWindow.SetCloseOnClickCallback(() => { _popUpWindow.UpdatePopUp(false); });
				}
				_popUpWindow.UpdatePopUp(true);
				Singleton<AudioManager>.Instance.PlaySE(AudioManager.SENames.NodeOpen);
			});
		}

		/// <summary>
		/// 衣装のキズナマップを開放
		/// </summary>
		public void RequestAllavoMapOpenCostumeAPI(int charaId, int costumeId, int depthIndex, int heightIndex)
		{
			// Follows the same flow as the character unlock, but the response also carries
			// tutorial progress, a single status entry and a key item.
			var apiRequestParam = new AllavoMapOpenCostumeAPIRequest();
			apiRequestParam.charaId = charaId;
			apiRequestParam.costumeId = costumeId;
			apiRequestParam.depthIndex = depthIndex;
			apiRequestParam.heightIndex = heightIndex;

			var api = new AllavoMapOpenCostumeAPI();
			api.Request(apiRequestParam, (response) =>
			{
				var gd = GlobalData.Instance;
				gd.User.SetMP(response.mp);
				gd.AllavoMapCostumeList.Apply(response.allavoMapCostume);
				gd.ScenarioList.UpdateScenarios(response.scenarios);
				gd.VoiceList.UpdateVoiceIds(response.voiceIds);
				// Progress is updated here, so the tutorial check further down sees the step after
				// the unlock.
				gd.UpdateUserTutorial(response.tutorial);
				gd.AllavoMapCharaStatusList.UpdateAllavoMapCharaStatus(response.allavoMapCharaStatus);
				gd.KeyItemList.UpdateItem(response.keyItem);

				//MPを更新
				_userMapPoint.UpdateUserMp(gd.User.MP);

				//UIを更新
				_allavoMapCostumeView.RefreshNode();

				_allavoMapCostumeView.CloseDetailView();

				if (response.scenarios.Length > 0)
				{
					_popUpWindow.SetButtonOne(false);
					_popUpWindow.SetWindowText("キズナマップを開放しました\n\nシナリオを再生しますか？", 20);
					_popUpWindow.SetTrueButtonText("はい", 20);
					_popUpWindow.SetFalseButtonText("いいえ", 20);

					_popUpWindow.SetTrueOnClickCallback(() =>
						{
							_popUpWindow.UpdatePopUp(false);
							var result = new ScenarioResponse();
							result.SetFromStrResponse(response.scenarios[0]);

							if (result.scenarioId != 0)
							{
								PlayScenarioCostume(result.scenarioId);
							}
						}
					);
					_popUpWindow.SetFalseOnClickCallback(() =>
					{
						_popUpWindow.UpdatePopUp(false);
					});
										
					// During this tutorial step the No button is hidden, so the player can only
					// play the scenario.
					var userTutorial = GlobalData.Instance.UserTutorial;

					if(userTutorial.Progress == (int)UserTutorial.ProgressStep.AllavoMapCommentYaibaUniform)
					{
						_popUpWindow.SetFalseButtonActive(false);
					}

				}
				else
				{
					_popUpWindow.SetButtonOne(true);
					_popUpWindow.SetWindowText("キズナマップを開放しました", 20);
					_popUpWindow.SetCloseButtonText("OK", 20);
					_popUpWindow.SetCloseOnClickCallback(() => { _popUpWindow.UpdatePopUp(false); });
				}
				
				_popUpWindow.UpdatePopUp(true);
				Singleton<AudioManager>.Instance.PlaySE(AudioManager.SENames.NodeOpen);
			});
		}

		#region 画面遷移前の後片付け

		/// <summary>
		/// Shows or hides every mode-specific object at once. Start and the back button call it
		/// with false before the top view is shown.
		/// </summary>
		private void SetActiveAllavoMapGameObject(bool value)
		{
			_charaList.gameObject.SetActive(value);
			_costumeList.gameObject.SetActive(value);
			_allavoMapCharaView.gameObject.SetActive(value);
			_allavoMapCostumeView.gameObject.SetActive(value);
			_allavoMapSelectedChara.gameObject.SetActive(value);
			_allavoMapSelectedCostume.gameObject.SetActive(value);
			_AllavoMapBgCharaLeft.gameObject.SetActive(value);
			_AllavoMapBgCharaRight.gameObject.SetActive(value);
			_bgGradationCharaImage.gameObject.SetActive(value);
			_bgGradationCostumeImage.gameObject.SetActive(value);
		}

		/// <summary>
		/// 画面が破棄される時に呼ばれる
		/// </summary>
		public override void OnSceneEnd()
		{
			// Base cleanup runs first. Then the music is stopped and the multi-touch setting
			// enabled in Start is undone.
			base.OnSceneEnd();

			Singleton<AudioManager>.Instance.StopAllBGM();

			Input.multiTouchEnabled = false;
		}

		#endregion

		/// <summary>
		/// Sets up the scenario player to return to this scene. It stores the mode, both picks in
		/// pick order and the map's scroll position as scene arguments, then loads the scenario
		/// scene. On return, Start and InitializeAllavoMapChara read these values back.
		/// </summary>
		public void PlayScenarioChara(int scenarioId)
		{
			var gd = GlobalData.Instance;
			var adv = gd.Adv;
			adv.Reset();
			adv.SetAdvId(scenarioId);
			adv.SetNextSceneName("AllavoMap");
			var kzManager = SingletonMonoBehaviour<AllavoSceneManager>.Instance;
			kzManager.AddSceneArg(SceneArg.AllavoMap_SceneState, (int)_currentAllavoMapSceneState);
			kzManager.AddSceneArg(SceneArg.AllavoMap_CharaCharaId1, _selectCharaId1);
			kzManager.AddSceneArg(SceneArg.AllavoMap_CharaCharaId2, _selectCharaId2);
			kzManager.AddSceneArg(SceneArg.AllavoMap_PrevContentLocalPosition, _allavoMapCharaView.GetScrollViewContentLocalPosition());
			kzManager.LoadScene("Adv");
		}

		public void PlayScenarioCostume(int scenarioId)
		{
			var gd = GlobalData.Instance;
			var adv = gd.Adv;
			adv.Reset();
			adv.SetAdvId(scenarioId);
			adv.SetNextSceneName("AllavoMap");
			var kzManager = SingletonMonoBehaviour<AllavoSceneManager>.Instance;
			kzManager.AddSceneArg(SceneArg.AllavoMap_SceneState, (int)_currentAllavoMapSceneState);
			// _charaId equals _selectCharaId1 once the costume map is shown, and
			// InitializeAllavoMapCostume restores it into that slot.
			kzManager.AddSceneArg(SceneArg.AllavoMap_CostumeCharaId, _charaId);
			kzManager.AddSceneArg(SceneArg.AllavoMap_CostumeCostumeId, _targetCostumeId);
			kzManager.AddSceneArg(SceneArg.AllavoMap_PrevContentLocalPosition, _allavoMapCostumeView.GetScrollViewContentLocalPosition());
			kzManager.LoadScene("Adv");
		}

		/// <summary>
		/// Two-button popup. The move button selects the newest story for display and loads
		/// Clubroom; the close button only hides the popup.
		/// </summary>
		public void ShowNotEnoughMPPopUp()
		{
			_popUpWindow.SetButtonOne(false);
			_popUpWindow.SetWindowText("<color=#FF7559FF>MPが不足しています。</color>\n\nメインストーリー(試合)へ移動しますか？", 20);
			_popUpWindow.SetTrueButtonText("移動する", 20);
			_popUpWindow.SetTrueOnClickCallback(() =>
				{
					var gd = GlobalData.Instance;
					var storyId = gd.StoryUser.GetNewestStoryId();
					gd.StoryUser.SetDisplayStoryId(storyId);
					SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("Clubroom");
				}
			);
			_popUpWindow.SetFalseButtonText("閉じる", 20);
			_popUpWindow.SetFalseOnClickCallback(() => { _popUpWindow.UpdatePopUp(false); });
			_popUpWindow.UpdatePopUp(true);
		}

		#region チュートリアル

		/// <summary>
		/// Set by UpdateTutorial so that only one tutorial coroutine starts for this component.
		/// </summary>
		private bool _tutorialInitialized;
		private TutorialCharaView _tutorialCharaView;
		/// <summary>
		/// Set by the overlay's touch callback and consumed by WaitTouchCoroutine.
		/// </summary>
		private bool _isTouch;
		/// <summary>
		/// Message number within the current progress step. It starts at 1, and GetNextMessage
		/// advances it.
		/// </summary>
		private int _tutorialProgressMessageIndex = 1;

		#region Initialize

		/// <summary>
		/// Called every frame from Update. It returns at once outside this scene's tutorial steps.
		/// On the first qualifying frame it creates the overlay and starts the coroutine for the
		/// current progress step; for any other step it only sets the flag.
		/// </summary>
		public void UpdateTutorial()
		{
			var userTutorial = GlobalData.Instance.UserTutorial;
			if (!userTutorial.IsAllavoMapSceneTutorial())
			{
				return;
			}

			if (!_tutorialInitialized)
			{
				_tutorialCharaView = TutorialCharaView.Show(string.Empty);
				_tutorialCharaView.ChangeCanvasSetting(_uiCamera);

				// Overlay touches count only while the overlay is enabled; see EndWaitTouch.
				_tutorialCharaView.SetTouchCallback(EndWaitTouch);

				if (userTutorial.Progress == (int)UserTutorial.ProgressStep.AllavoMapStart)
				{
					StartCoroutine(UpdateTutorialCoroutine());
				}
				else if (userTutorial.Progress == (int)UserTutorial.ProgressStep.AllavoMapYaibaCostume)
				{
					StartCoroutine(UpdateTutorialCoroutine2());
				}
				else if (userTutorial.Progress == (int)UserTutorial.ProgressStep.AllavoMapCommentYaibaUniform)
				{
					StartCoroutine(UpdateTutorialCoroutine3());
				}

				_tutorialInitialized = true;
			}
		}

		/// <summary>
		/// First tutorial run. It locks navigation, shows the intro messages (four if
		/// IsNewAllavoMap is true, six otherwise) and waits for costume mode. Then it guides
		/// character and costume selection and the node explanation, points to the menu and the
		/// practice button, and finally reports progress and loads the scene for the new step.
		/// </summary>
		public IEnumerator UpdateTutorialCoroutine()
		{
			var message = string.Empty;

			// Every exit and mode button is locked so the player can only follow the guidance.
			_backButton.gameObject.SetActive(false);
			_globalMenuView.MenuButton.interactable = false;
			_allavoMapTopView.SetInteractableAllavoMapCharaButton(false);
			_allavoMapTopView.SetInteractableAllavoMapCostumeButton(false);

			if (GlobalData.Instance.IsNewAllavoMap())
			{
				message = GetNextMessage();
				_tutorialCharaView.UpdateMessageLowerPos(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage();
				_tutorialCharaView.UpdateMessage(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage();
				_tutorialCharaView.UpdateMessage(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage();
				_tutorialCharaView.UpdateMessage(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());
			}
			else
			{
				message = GetNextMessage();
				_tutorialCharaView.UpdateMessageLowerPos(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage();
				_tutorialCharaView.UpdateMessage(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage();
				_tutorialCharaView.UpdateMessage(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage();
				_tutorialCharaView.UpdateMessage(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage();
				_tutorialCharaView.UpdateMessage(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage();
				_tutorialCharaView.UpdateMessage(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());
			}
			
			// The overlay hides, and only the costume button becomes usable until costume mode
			// reaches character selection.
			yield return StartCoroutine(WaitSelectAllavoMapCostume());

			// The overlay comes back and any stale touch flag is cleared before the next message.
			_tutorialCharaView.Enable();
			_isTouch = false;

			// All characters are locked here. WaitSelectCostume later unlocks item 1 alone.
			_charaList.SetInteractableCharaListItemAll(false);

			message = GetNextMessage();
			_tutorialCharaView.UpdateMessage(message, true);
			yield return StartCoroutine(WaitTouchCoroutine());

			message = GetNextMessage();
			_tutorialCharaView.UpdateMessage(message, true);
			yield return StartCoroutine(WaitTouchCoroutine());

			_allavoMapSelectedCostume.SetChangeButtonInteractableTutorial(true);
			yield return StartCoroutine(WaitSelectCostume());

			if (GlobalData.Instance.IsNewAllavoMap())
			{
				_tutorialCharaView.Enable();
				_isTouch = false;

				message = GetNextMessage();
				_tutorialCharaView.UpdateMessage(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage();
				_tutorialCharaView.UpdateMessage(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage();
				_tutorialCharaView.UpdateMessage(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage();
				_tutorialCharaView.UpdateMessage(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());

				// In the new-map branch the costume view sets its own node interactivity, and
				// there is no node wait.
				_allavoMapCostumeView.TutorialNodeButtonInteractableNewAllavoMap();
			}
			else
			{
				_tutorialCharaView.Enable();
				_isTouch = false;

				message = GetNextMessage();
				_tutorialCharaView.UpdateMessage(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage();
				_tutorialCharaView.UpdateMessage(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());

				// The player must tap the root node at 0, 0 before the messages continue.
				yield return StartCoroutine(WaitSelectNode());

				_tutorialCharaView.Enable();
				message = GetNextMessage();
				_tutorialCharaView.UpdateMessageCenterPos(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage();
				_tutorialCharaView.UpdateMessage(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = "メニューボタンから「練習」に移動しましょ。";
				_tutorialCharaView.UpdateMessage(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());
			}

			yield return StartCoroutine(WaitSelectGlobalMenu());

			yield return StartCoroutine(WaitSelectPracticeButton());
			
			// GlobalData is updated from the response, and the scene to load is taken from the
			// master entry for the resulting progress.
			var requestParam = new TutorialUpdateAPIRequest();
			requestParam.progress = (int)UserTutorial.ProgressStep.AllavoMapStart;
			var api = new TutorialUpdateAPI();
			api.Request(requestParam, (response) =>
				{
					var gd = GlobalData.Instance;
					gd.UpdateUserTutorial(response.tutorial);
				// Records an analytics event for finishing this tutorial part.
				AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_ALLAVO, "tutorial_kizunamap", 1);
				var info = Singleton<MasterDataManager>.Instance.MasterTutorialProgress.Find(gd.UserTutorial.Progress);
					SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene(info.scene_name);
				}
			);
		}


		/// <summary>
		/// For the step where the player must unlock a costume node. It shows one message, guides
		/// selection and the unlock, then continues into UpdateTutorialCoroutine3 in the same run.
		/// The costume unlock response updates tutorial progress, so later messages come from the
		/// new step; that is why the index restarts at 1.
		/// </summary>
		public IEnumerator UpdateTutorialCoroutine2()
		{
			var message = string.Empty;

			_backButton.gameObject.SetActive(false);
			_globalMenuView.MenuButton.interactable = false;
			_allavoMapTopView.SetInteractableAllavoMapCharaButton(false);
			_allavoMapTopView.SetInteractableAllavoMapCostumeButton(false);

			message = GetNextMessage();
			_tutorialCharaView.UpdateMessageLowerPos(message, true);
			yield return StartCoroutine(WaitTouchCoroutine());

			yield return StartCoroutine(WaitSelectAllavoMapCostume());

			_tutorialCharaView.Enable();
			_isTouch = false;

			_charaList.SetInteractableCharaListItemAll(false);
			_allavoMapSelectedCostume.SetChangeButtonInteractableTutorial(true);
			yield return StartCoroutine(WaitSelectCostume2());

			yield return StartCoroutine(WaitOpenAllavoMap());

			_tutorialProgressMessageIndex = 1;
			yield return StartCoroutine(UpdateTutorialCoroutine3());
		}

		/// <summary>
		/// Shows five messages at the lower position, then reports this step and loads the scene
		/// that master data assigns to the returned progress.
		/// </summary>
		public IEnumerator UpdateTutorialCoroutine3()
		{
			var message = string.Empty;

			_backButton.gameObject.SetActive(false);
			_globalMenuView.MenuButton.interactable = false;
			_allavoMapTopView.SetInteractableAllavoMapCharaButton(false);
			_allavoMapTopView.SetInteractableAllavoMapCostumeButton(false);

			_tutorialCharaView.Enable();
			message = GetNextMessage();
			_tutorialCharaView.UpdateMessageLowerPos(message, true);
			yield return StartCoroutine(WaitTouchCoroutine());

			message = GetNextMessage();
			_tutorialCharaView.UpdateMessageLowerPos(message, true);
			yield return StartCoroutine(WaitTouchCoroutine());

			message = GetNextMessage();
			_tutorialCharaView.UpdateMessageLowerPos(message, true);
			yield return StartCoroutine(WaitTouchCoroutine());

			message = GetNextMessage();
			_tutorialCharaView.UpdateMessageLowerPos(message, true);
			yield return StartCoroutine(WaitTouchCoroutine());

			message = GetNextMessage();
			_tutorialCharaView.UpdateMessageLowerPos(message, true);
			yield return StartCoroutine(WaitTouchCoroutine());
						
			// Reached from UpdateTutorial or from the end of UpdateTutorialCoroutine2.
			var requestParam = new TutorialUpdateAPIRequest();
			requestParam.progress = (int)UserTutorial.ProgressStep.AllavoMapCommentYaibaUniform;
			var api = new TutorialUpdateAPI();
			api.Request(
				requestParam,
				(response) =>
				{
					var gd = GlobalData.Instance;
					gd.UpdateUserTutorial(response.tutorial);

					AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_ALLAVO, "tutorial_kizunamap_open_end", 1);

					var info = Singleton<MasterDataManager>.Instance.MasterTutorialProgress.Find(gd.UserTutorial.Progress);
					SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene(info.scene_name);
				}
			);
		}



		/// <summary>
		/// Waits for an overlay touch and consumes it, then yields one more frame before the caller
		/// shows the next message.
		/// </summary>
		private IEnumerator WaitTouchCoroutine()
		{
			while (!_isTouch)
			{
				yield return null;
			}

			_isTouch = false;

			yield return null;
		}

		/// <summary>
		/// Touch callback from the overlay. It is ignored while the overlay is disabled, so taps
		/// made during the guidance phases do not count as advancing a message.
		/// </summary>
		private void EndWaitTouch()
		{
			if (_tutorialCharaView.IsEnable)
			{
				_isTouch = true;
			}
		}

		/// <summary>
		/// Disables the overlay and waits until that takes effect, then unlocks the costume button
		/// and shows the pointer icon. It polls each frame until costume mode reaches character
		/// selection.
		/// </summary>
		private IEnumerator WaitSelectAllavoMapCostume()
		{
			_tutorialCharaView.Disable();
			while (_tutorialCharaView.IsEnable)
			{
				yield return null;
			}

			_allavoMapTopView.SetInteractableAllavoMapCostumeButton(true);

			var pos = new Vector3(0f, 180f, 0f);
			_tutorialCharaView.SetSupportIconRotate(new Vector3(0f, 0f, -50f));
			_tutorialCharaView.ShowSupportIcon(pos, 1f, true);

			while (true)
			{
				if (_currentAllavoMapSceneState == AllavoMapSceneState.AllavoMapCostume
				    && _currentAllavoMapCostumeState == AllavoMapCostumeState.SelectChara)
				{
					break;
				}
				
				yield return null;
			}

			_tutorialCharaView.HideSupportIcon();
		}

		/// <summary>
		/// Works in two phases. First it points at character item 1 until the costume list opens,
		/// then at the CostumeId_YaibaUniform item until the costume map view is active and built.
		/// The icon sits 2 units to the right of the item, re-read every frame.
		/// </summary>
		private IEnumerator WaitSelectCostume()
		{
			_tutorialCharaView.Disable();
			while (_tutorialCharaView.IsEnable)
			{
				yield return null;
			}

			_charaList.SetInteractableCharaListItem(1, true);
			var charaListItemView = _charaList.GetCharaListItemView(1);

			_tutorialCharaView.SetSupportIconRotate(new Vector3(0f, 0f, 180f));
			while (true)
			{
				if (_costumeList.gameObject.activeSelf)
				{
					break;
				}
				var wpos = charaListItemView.transform.position;
				wpos.x += 2f;
				_tutorialCharaView.ShowSupportIcon(wpos, 1f, false);
				yield return null;
			}

			// Fetched only after the costume list is active, because CreateCostumeList fills it
			// when the costume step is entered.
			var costumeListItemView = _costumeList.GetCostumeListItemView(CostumeId_YaibaUniform);

			_tutorialCharaView.SetSupportIconRotate(new Vector3(0f, 0f, 180f));
			while (true)
			{
				if (_allavoMapCostumeView.isActiveAndEnabled
					&& _allavoMapCostumeView.IsCreated())
				{
					break;
				}
				var wpos = costumeListItemView.transform.position;
				wpos.x += 2f;
				_tutorialCharaView.ShowSupportIcon(wpos, 1f, false);
				yield return null;
			}

			_tutorialCharaView.HideSupportIcon();
		}

		/// <summary>
		/// Unlocks the tutorial node buttons and points up-left of the root node until
		/// CheckSelectNode(0, 0) reports that it was tapped.
		/// </summary>
		private IEnumerator WaitSelectNode()
		{
			_tutorialCharaView.Disable();
			while (_tutorialCharaView.IsEnable)
			{
				yield return null;
			}

			_allavoMapCostumeView.TutorialNodeButtonInteractable();

			while (true)
			{
				if (_allavoMapCostumeView.isActiveAndEnabled)
				{
					if (_allavoMapCostumeView.CheckSelectNode(0, 0))
					{
						break;
					}
				}
				// The icon is offset 1.25 units left and up from the root node and repositioned
				// every frame.
				var buttonPos = _allavoMapCostumeView.GetRootNodeButtonPosition();
				buttonPos.x -= 1.25f;
				buttonPos.y += 1.25f;
				_tutorialCharaView.SetSupportIconRotate(new Vector3(0f, 0f, -50f));
				_tutorialCharaView.ShowSupportIcon(buttonPos, 1f, false);
				yield return null;
			}

			_tutorialCharaView.HideSupportIcon();
		}

		/// <summary>
		/// Locks the detail view's close button and enables only the menu button, then waits until
		/// the global menu is open.
		/// </summary>
		private IEnumerator WaitSelectGlobalMenu()
		{
			_tutorialCharaView.Disable();
			while (_tutorialCharaView.IsEnable)
			{
				yield return null;
			}

			_allavoMapCostumeView.SetDetailViewCloseButtonInteractable(false);
			_globalMenuView.MenuButton.interactable = true;

			//ボタンの左下あたりの位置
			var pos = _globalMenuView.MenuButton.transform.localPosition;
			// These offsets apply to localPosition, unlike the world-position offsets used by the
			// other pointer loops.
			pos.x -= 50f;
			pos.y -= 50f;
			_tutorialCharaView.SetSupportIconRotate(new Vector3(0f, 0f, 45f));

			_tutorialCharaView.ShowSupportIcon(pos, 1f, true);

			while (true)
			{
				if (_globalMenuView.IsOpenGlobalMenu())
				{
					break;
				}
				yield return null;
			}

			_tutorialCharaView.HideSupportIcon();
		}

		/// <summary>
		/// Has the menu apply its tutorial button settings, then points 2 units above the practice
		/// button each frame until that button is clicked.
		/// </summary>
		private IEnumerator WaitSelectPracticeButton()
		{
			_globalMenuView.SetAllavoMapTutorialButtonSetting();

			while (true)
			{
				if (_globalMenuView.IsClickPracticeButton)
				{
					break;
				}
				var pos = _globalMenuView.PracticeButton.transform.position;
				pos.y += 2f;
				_tutorialCharaView.SetSupportIconRotate(new Vector3(0f, 0f, -90f));
				_tutorialCharaView.ShowSupportIcon(pos, 1f, false);
				yield return null;
			}

			_tutorialCharaView.HideSupportIcon();
		}



		/// <summary>
		/// Same two-phase guidance as WaitSelectCostume, used by UpdateTutorialCoroutine2.
		/// </summary>
		private IEnumerator WaitSelectCostume2()
		{
			_tutorialCharaView.Disable();
			while (_tutorialCharaView.IsEnable)
			{
				yield return null;
			}

			_charaList.SetInteractableCharaListItem(1, true);
			var charaListItemView = _charaList.GetCharaListItemView(1);

			_tutorialCharaView.SetSupportIconRotate(new Vector3(0f, 0f, 180f));
			while (true)
			{
				if (_costumeList.gameObject.activeSelf)
				{
					break;
				}
				var wpos = charaListItemView.transform.position;
				wpos.x += 2f;
				_tutorialCharaView.ShowSupportIcon(wpos, 1f, false);
				yield return null;
			}

			var costumeListItemView = _costumeList.GetCostumeListItemView(CostumeId_YaibaUniform);

			_tutorialCharaView.SetSupportIconRotate(new Vector3(0f, 0f, 180f));
			while (true)
			{
				if (_allavoMapCostumeView.isActiveAndEnabled
					&& _allavoMapCostumeView.IsCreated())
				{
					break;
				}
				var wpos = costumeListItemView.transform.position;
				wpos.x += 2f;
				_tutorialCharaView.ShowSupportIcon(wpos, 1f, false);
				yield return null;
			}

			_tutorialCharaView.HideSupportIcon();
		}

		/// <summary>
		/// Has three waits: the root node is tapped, then the detail view closes, then the result
		/// popup closes. The detail view's close button is disabled, so it closes only when the
		/// unlock callback calls CloseDetailView.
		/// </summary>
		private IEnumerator WaitOpenAllavoMap()
		{
			_tutorialCharaView.Disable();
			while (_tutorialCharaView.IsEnable)
			{
				yield return null;
			}

			_allavoMapCostumeView.TutorialNodeButtonInteractable();

			while (true)
			{
				if (_allavoMapCostumeView.isActiveAndEnabled)
				{
					if (_allavoMapCostumeView.CheckSelectNode(0, 0))
					{
						break;
					}
				}
				var buttonPos = _allavoMapCostumeView.GetRootNodeButtonPosition();
				buttonPos.x -= 1.25f;
				buttonPos.y += 1.25f;
				_tutorialCharaView.SetSupportIconRotate(new Vector3(0f, 0f, -50f));
				_tutorialCharaView.ShowSupportIcon(buttonPos, 1f, false);
				yield return null;
			}

			_allavoMapCostumeView.TutorialNodeButtonInteractable2();
			_allavoMapCostumeView.SetDetailViewCloseButtonInteractable(false);

			while (true)
			{
				if (!_allavoMapCostumeView.IsDetailViewActive())
				{
					break;
				}

				// The icon follows the unlock button in the detail view with the same up-left
				// offset used for the root node.
				var unlockButtonPos = _allavoMapCostumeView.GetDetailViewUnlockButtonPosition();
				unlockButtonPos.x -= 1.25f;
				unlockButtonPos.y += 1.25f;
				_tutorialCharaView.SetSupportIconRotate(new Vector3(0f, 0f, -50f));
				_tutorialCharaView.ShowSupportIcon(unlockButtonPos, 1f, false);
				yield return null;
			}
			
			_tutorialCharaView.HideSupportIcon();

			// Waits for the unlock popup to close. When a scenario was released, only its Yes
			// button is visible at this step, and that button loads another scene.
			while (_popUpWindow.gameObject.activeSelf)
			{
				yield return null;
			}
		}

		#region メッセージインデックス処理

		/// <summary>
		/// Looks up the master message for the current progress and the running index, then
		/// increments the index. For example, an index of 1 returns message 1 and leaves the index
		/// at 2.
		/// </summary>
		private string GetNextMessage()
		{
			var gd = GlobalData.Instance;
			var userTutorial = gd.UserTutorial;
			var message = Singleton<MasterDataManager>.Instance.MasterTutorialMessage.FindMessage(userTutorial.Progress, _tutorialProgressMessageIndex++);
			return message;
		}

		#endregion

		#endregion

		#endregion
	}
}

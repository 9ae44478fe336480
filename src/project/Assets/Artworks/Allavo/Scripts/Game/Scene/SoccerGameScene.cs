/*
 * Runs a four-phase soccer mini-game (dribble, pass, shoot, defense) as a coroutine-driven state
 * machine around a shared SoccerGameData. Start shows the loading screen, loads the background,
 * the BGM, the skill cut-ins and one additive waza scene per character, and calls the start API
 * that fills the per-phase data. After all of that has loaded, it calls UpdateGame, which
 * dispatches on the current game type to a coroutine that fades the previous field out and the
 * next one in. That coroutine then waits for a tap and starts the phase's view. SaveGameData
 * stores the updated data, sends the save request, shows the phase result and calls UpdateGame
 * again, until the RESULT type sends the end API and loads the result scene.
 */
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using AssetBundles;
using Allavo;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.SoccerGame;
using Allavo.Infrastructure.WebAPI.SoccerGame;
using Allavo.Scene;
using Allavo.View.Common;
using Allavo.View.SoccerGame;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.Scene
{
	public class SoccerGameScene : SceneBase
	{
		// ゲームエリアの限界リミット
		const int AREA_LIMIT_X = 960;

		/// <summary>
		/// Number of frames, not seconds, that a result overlay stays up in ShowResult, so its real
		/// duration depends on the frame rate.
		/// </summary>
		const int SHOW_RESULT_COUNT = 30;
		// スキル演出待機時間
		const float CUT_IN_WAIT = 1.5f;

		// 背景画像適用
		const int _bgId = 60_000;


		// ゲームタイプ
		[SerializeField]
		private SoccerGameType _phase = SoccerGameType.NONE;

		// スクリーン座標
		[SerializeField]
		private Camera _mainCamera = null;

		/// <summary>
		/// Receives the sprite from the background load started in Start, which sets the flag Start
		/// waits on.
		/// </summary>
		[SerializeField]
		private Image _ImageBackGround;

		/// <summary>
		/// Activated only while StartSkillCutIn runs; its skill data is loaded in Start from the
		/// start API response.
		/// </summary>
		[SerializeField]
		private SoccerGameSkillCutInGroupController _skillCutInController = null;

		/// <summary>
		/// One view per phase; UpdateGame activates the one for the current type, and
		/// AddGameFieldAlpha deactivates the previous one once its fade-out reaches zero.
		/// </summary>
		[SerializeField]
		private DribbleGameView _dribbleView = null;
		[SerializeField]
		private PassGameView _passView = null;
		[SerializeField]
		private ShootGameView _shootView = null;
		[SerializeField]
		private DefenseGameView _defenseView = null;

		/// <summary>
		/// Result overlays, shown by ShowResult and all hidden together by SetResultObjectActive.
		/// </summary>
		[SerializeField]
		private GameObject _clearObject = null;
		[SerializeField]
		private GameObject _failedObject = null;
		[SerializeField]
		private GameObject _defenseTransObject = null;
		[SerializeField]
		private GameObject _passTransObject = null;
		[SerializeField]
		private GameObject _shootClearObject = null;

		/// <summary>
		/// Tap prompts, one per phase; each phase coroutine shows its prompt, waits for
		/// _isStartTouch and hides it again.
		/// </summary>
		[SerializeField]
		private GameObject _dribbleTouchObject = null;
		[SerializeField]
		private GameObject _passTouchObject = null;
		[SerializeField]
		private GameObject _shootTouchObject = null;
		[SerializeField]
		private GameObject _defenseTouchObject = null;

		[SerializeField]
		private DescriptionTextView _descriptionTextView = null;

		// サッカー技
		private Dictionary<int, SoccerWazaScene> _soccerWazaDictionary = null;

		// 技ロードカウント
		int _wazaLoadCount = 0;

		// 技シーン読み込み中
		bool _isWazaLoading = false;

		// スキルデータ
		List<SoccerGameSkillCharaDataResponse> _skillDataList = null;
		
		// 必須データ
		DribbleData _dribbleData = null;
		/// <summary>
		/// Built from the start API response; Start and the phase coroutines read these, so they
		/// must not run before SoccerGameStartAPI has completed.
		/// </summary>
		PassData _passData = null;
		ShootData _shootData = null;
		DefenseData _defenseData = null;
		SoccerGameData _gameData = null;

		/// <summary>
		/// Set by OnTouch and cleared by the phase coroutine that consumed it, so one tap starts
		/// only one phase.
		/// </summary>
		bool _isStartTouch = false;

		/// <summary>
		/// Start
		/// </summary>
		private IEnumerator Start()
		{
			// Shown with zero duration so the screen is covered at once while everything below
			// loads.
			SingletonMonoBehaviour<Allavo.View.Common.Loading>.Instance.Show(0F);

			yield return base.Initialize();

			PlayerPrefs.SetInt("MINI_GAME_SOCCER_RESULT_ID", 1);

			// Set by the background load callback; Start polls it before starting the game.
			bool isLoadBg = false;
			StartCoroutine(SingletonMonoBehaviour<Allavo.Core.BgAssetManager>.Instance.LoadAsset(_bgId, (asset) =>
			{
				_ImageBackGround.sprite = asset;
				isLoadBg = true;
			}));

			Singleton<AudioManager>.Instance.StopAllBGM();
			StartCoroutine(SingletonMonoBehaviour<CriAudioAssetManager>.Instance.LoadBGM(9, false, null));

			// Hide every view, overlay and tap prompt first; each phase coroutine later activates
			// only what it needs.
			SetViewsActive(false);
			SetResultObjectActive(false);

			_dribbleTouchObject.SetActive(false);
			_passTouchObject.SetActive(false);
			_shootTouchObject.SetActive(false);
			_defenseTouchObject.SetActive(false);

			_descriptionTextView.Init();
			if (_descriptionTextView.gameObject.activeSelf == false) _descriptionTextView.gameObject.SetActive(true);

			_soccerWazaDictionary = new Dictionary<int, SoccerWazaScene>();

			// ゲームデータ
			_gameData = new SoccerGameData();

			// An inspector value other than NONE sets the play type and shoot character id here,
			// before the start request runs.
			if (_phase != SoccerGameType.NONE)
			{
				// 再生開始時スキップとしてフェーズを変える
				_gameData.SetPlayGameType(_phase);
				_gameData.SetShootCharaId(4);
			}

			// Waits until the start API reports completion; the loops below dereference the phase
			// data its callback creates.
			yield return SoccerGameStartAPI();

			_gameData.SetDribbleCharaId(_dribbleData.FirstCharaId);

			// 技読み込み
			// ドリブル
			for (int i = 0; i < _dribbleData.CharaDataList.Count; i++)
			{
				// CreateWazaScene ignores ids of zero or less and otherwise raises _wazaLoadCount,
				// which LoadWazaScene lowers when its scene is registered.
				CreateWazaScene(_dribbleData.CharaDataList[i].WazaId, _dribbleData.CharaDataList[i].DribbleCharaId);
			}
			// パス
			for (int i = 0; i < _passData.CharacterDataList.Count; i++)
			{
				CreateWazaScene(_passData.CharacterDataList[i].WazaId, _passData.CharacterDataList[i].CharaId);
			}
			// シュート
			for (int i = 0; i < _shootData.ShootCharaList.Count; i++)
			{
				CreateWazaScene(_shootData.ShootCharaList[i].WazaId, _shootData.ShootCharaList[i].ShootCharaId);
			}
			// ディフェンス
			CreateWazaScene(_defenseData.WazaId, _defenseData.DefenseCharaId);

			// Each wait below must pass before UpdateGame, since the first phase can use a waza
			// scene, the BGM or the background at once.
			yield return StartCoroutine(_skillCutInController.LoadSkillData(_skillDataList));

			while (SingletonMonoBehaviour<CriAudioAssetManager>.Instance.IsLoaded() == false) yield return null;
			while (isLoadBg == false) yield return null;
			while (_wazaLoadCount > 0) yield return null;

			// UpdateGame starts the first phase coroutine, which runs up to its first yield before
			// the BGM plays and the loading screen starts its 0.5 fade-out.
			UpdateGame();

			Singleton<Amazing.Audio.AudioManager>.Instance.PlayBGM(9);

			SingletonMonoBehaviour<View.Common.Loading>.Instance.Hide(0.5f);
		}


		/// <summary>
		/// タップ時に呼ばれる
		/// </summary>
		public void OnTouch()
		{
			_isStartTouch = true;
			Singleton<AudioManager>.Instance.PlaySE(3);
		}

		/// <summary>
		/// サッカー漫画でのアクション
		/// </summary>
		/// <param name="wazaId"></param>
		/// <param name="callStart"></param>
		/// <param name="callEnd"></param>
		public void StartSoccerMangaWaza(int wazaId, System.Action callStart, System.Action callEnd)
		{
			if (_soccerWazaDictionary.ContainsKey(wazaId) == false)
			{
				// With no loaded scene for this id (a non-positive id, or a load that never
				// registered), both callbacks run at once in order so the caller's flow still
				// advances.
				callStart.Invoke();
				callEnd.Invoke();
				return;
			}

			_soccerWazaDictionary[wazaId].startSoccerMangaWaza(callStart, callEnd, 3f);
		}

		public SoccerGameData GetGameData()
		{
			return _gameData;
		}

		public void SaveGameData(SoccerGameData gameData, bool isNotNextGame = false)
		{
			// Replaces the shared data in every case; with isNotNextGame true nothing else
			// happens, and the caller keeps the current phase.
			_gameData = gameData;

			if (isNotNextGame) return;

			// The save request is sent without waiting for its response, and the next phase starts
			// regardless of its outcome.
			SoccerGameSaveAPI();

			StartCoroutine(NextGame());
		}

		/// <summary>
		/// NextGame
		/// </summary>
		private IEnumerator NextGame()
		{
			_descriptionTextView.Init();

			yield return ShowResult();

			// Runs only after the result overlay has finished, so the next field fades in after
			// the overlay is hidden.
			UpdateGame();
		}


		/// <summary>
		/// 次のゲームを開始する
		/// </summary>
		private void UpdateGame()
		{
			// Besides Start, only NextGame and StartSkillCutIn call this, so each phase change
			// passes through here; any type not listed does nothing and the game stops advancing.
			switch (_gameData.GameType)
			{
				// スキル
				case SoccerGameType.NONE:
					StartCoroutine(StartSkillCutIn());
					break;
				// ドリブルフェーズ
				case SoccerGameType.DRIBBLE_PHASE:
					StartCoroutine(ChangeDribble());
					break;
				// パスフェーズ
				case SoccerGameType.PASS_PHASE:
					StartCoroutine(ChangePass());
					break;
				// シュートフェーズ
				case SoccerGameType.SHOOT_PHASE:
					StartCoroutine(ChangeShoot());
					break;
				// ディフェンスフェーズ
				case SoccerGameType.DEFENSE_PHASE:
					StartCoroutine(ChangeDefense());
					break;
				// ゲーム結果
				case SoccerGameType.RESULT:
					StartCoroutine(ChangeResult());
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// 結果表示
		/// </summary>
		/// <returns></returns>
		private IEnumerator ShowResult()
		{
			// The outcome is read for the phase just played (BeforeGameType); -1 skips the overlay
			// and the wait entirely.
			int result = _gameData.GetGameResult(_gameData.BeforeGameType);
			if (result == -1) yield break;

			int count = SHOW_RESULT_COUNT;

			// 成功
			if (result == 1)
			{
				// A successful shoot uses its own overlay and waits 40 frames instead of 30, and
				// no sound is played here.
				if (_gameData.BeforeGameType == SoccerGameType.SHOOT_PHASE)
				{
					_shootClearObject.SetActive(true);
					count = 40;
				}
				else
				{
					_clearObject.SetActive(true);
					Singleton<AudioManager>.Instance.PlaySE(70);
				}
			}
			else if (result == 0)
			{
				// On a miss, the overlay is chosen by the phase about to start: a pass transition,
				// a defense transition or the generic failure overlay.
				if (_gameData.GameType == SoccerGameType.PASS_PHASE)
				{
					_passTransObject.SetActive(true);
				}
				else if (_gameData.GameType == SoccerGameType.DEFENSE_PHASE)
				{
					_defenseTransObject.SetActive(true);
				}
				else
				{
					_failedObject.SetActive(true);
				}
				Singleton<AudioManager>.Instance.PlaySE(71);
			}

			// Any result other than 1 or 0 shows no overlay but still waits the full 30 frames.
			while (count > 0)
			{
				count--;
				yield return null;
			}

			SetResultObjectActive(false);
		}

		/// <summary>
		/// Toggles only the overlays whose state differs from the target value.
		/// </summary>
		private void SetResultObjectActive(bool isActive)
		{
			if (_clearObject.activeSelf != isActive) _clearObject.SetActive(isActive);
			if (_failedObject.activeSelf != isActive) _failedObject.SetActive(isActive);
			if (_passTransObject.activeSelf != isActive) _passTransObject.SetActive(isActive);
			if (_defenseTransObject.activeSelf != isActive) _defenseTransObject.SetActive(isActive);
			if (_shootClearObject.activeSelf != isActive) _shootClearObject.SetActive(isActive);
		}

		/// <summary>
		/// スキルカットイン開始
		/// </summary>
		private IEnumerator StartSkillCutIn()
		{
			if (_skillCutInController.gameObject.activeSelf == false) _skillCutInController.gameObject.SetActive(true);

			// Waits for the loading screen to finish the fade-in started in Start, so the cut-in
			// is visible when it plays.
			while (SingletonMonoBehaviour<Loading>.Instance.IsFadeInEnd == false)
				yield return null;

			// スキルカットイン開始
			if (0 < _skillDataList.Count)
			{
				var addCutInWait = _skillCutInController.StartCutInSkill();

				// The wait is the fixed delay plus the extra time the controller returns, e.g. 1.5
				// + 0.5 = 2.0 when it returns 0.5.
				yield return _skillCutInController.WaitCutInCoroutine(CUT_IN_WAIT + addCutInWait);
			}

			// The dribble phase always follows the cut-in, whether or not any skill was shown.
			_gameData.SetPlayGameType(SoccerGameType.DRIBBLE_PHASE);
			UpdateGame();

			// UpdateGame has already started ChangeDribble, which ran up to its first yield before
			// the controller is hidden here.
			if (_skillCutInController.gameObject.activeSelf) _skillCutInController.gameObject.SetActive(false);
		}

		/// <summary>
		/// ドリブル変更時
		/// </summary>
		/// <returns></returns>
		private IEnumerator ChangeDribble()
		{
			// The same sequence is used in every phase: activate the view, set alpha 0, initialize
			// and wait IsReady, fade, show the prompt, wait for a tap, start the game.
			if (_dribbleView.gameObject.activeSelf == false) _dribbleView.gameObject.SetActive(true);

			// フィールドを透明にしておく
			_dribbleView.SetCanvasGroupAlpha(0);
			
			// 初期化
			_dribbleView.Initialize(this, _dribbleData);

			while (_dribbleView.IsReady == false) yield return null;

			// ドリブル開始時以外は暗転効果を入れる
			if (_gameData.BeforeGameType != SoccerGameType.DRIBBLE_PHASE)
				yield return ChangeGameField();

			// The fade is skipped only when the previous type was also dribble; in every other
			// case the previous field fades out first.
			_descriptionTextView.SetTextDribbleActive(true);

			_dribbleTouchObject.SetActive(true);
			while (_isStartTouch == false) yield return null;
			_dribbleTouchObject.SetActive(false);
			_isStartTouch = false;

			// ゲーム開始
			_dribbleView.StartGame();
		}

		/// <summary>
		/// パス変更時
		/// </summary>
		/// <returns></returns>
		private IEnumerator ChangePass()
		{
			if (_passView.gameObject.activeSelf == false) _passView.gameObject.SetActive(true);

			// フィールドを透明にしておく
			_passView.SetCanvasGroupAlpha(0);
			
			// 初期化
			_passView.Initialize(this, _passData);

			while (_passView.IsReady == false) yield return null;

			// Unlike dribble, this phase always runs the fade.
			yield return ChangeGameField();

			_descriptionTextView.SetTextPassActive(true);

			_passTouchObject.SetActive(true);
			while (_isStartTouch == false) yield return null;
			_passTouchObject.SetActive(false);
			_isStartTouch = false;

			// ゲーム開始
			_passView.StartGame();
		}

		/// <summary>
		/// シュート変更時
		/// </summary>
		/// <returns></returns>
		private IEnumerator ChangeShoot()
		{
			if (_shootView.gameObject.activeSelf == false) _shootView.gameObject.SetActive(true);

			// フィールドを透明にしておく
			_shootView.SetCanvasGroupAlpha(0);

			// Picks the character whose id matches the one stored in the game data; with
			// duplicates the last match wins, and with none null is passed to Initialize.
			ShootCharaData shootChara = null;
			for (int i = 0; i < _shootData.ShootCharaList.Count; i++)
			{
				if (_shootData.ShootCharaList[i].ShootCharaId == _gameData.ShootCharaId)
					shootChara = _shootData.ShootCharaList[i];
			}

			// 初期化
			_shootView.Initialize(this, _shootData, shootChara);

			while (_shootView.IsReady == false) yield return null;

			yield return ChangeGameField();

			_descriptionTextView.SetTextShootActive(true);

			_shootTouchObject.SetActive(true);
			while (_isStartTouch == false) yield return null;
			_shootTouchObject.SetActive(false);
			_isStartTouch = false;

			// ゲーム開始
			_shootView.StartGame();
		}

		/// <summary>
		/// ディフェンス変更時
		/// </summary>
		/// <returns></returns>
		private IEnumerator ChangeDefense()
		{
			if (_defenseView.gameObject.activeSelf == false) _defenseView.gameObject.SetActive(true);

			// フィールドを透明にしておく
			_defenseView.SetCanvasGroupAlpha(0);

			// 初期化
			_defenseView.Initialize(this, _defenseData);

			while (_defenseView.IsReady == false) yield return null;

			yield return ChangeGameField();

			_descriptionTextView.SetTextDefenseActive(true);

			_defenseTouchObject.SetActive(true);
			while (_isStartTouch == false) yield return null;
			_defenseTouchObject.SetActive(false);
			_isStartTouch = false;

			// ゲーム開始
			_defenseView.StartGame();
		}

		/// <summary>
		/// ゲーム結果
		/// </summary>
		private IEnumerator ChangeResult()
		{
			// 画面暗転
			SingletonMonoBehaviour<Allavo.View.Common.Loading>.Instance.Show(0F);

			// A result flag left set by an earlier end request is reset so the poll below waits
			// for this request.
			var globalResultData = Singleton<GlobalSoccerGameEnd>.CreateInstance();
			if (globalResultData.IsEndAPI)
			{
				globalResultData.Reset();
			}

			// リザルトAPI
			var scoreId = 1;
			var offenseScore = _gameData.GetOffenseScore();
			var defenseScore = _gameData.GetDefenseScore();
			var itemList = _gameData.ItemStringData;
			globalResultData.RequestSoccerGameEndAPI(scoreId, offenseScore, defenseScore, itemList);

			// 通信待ち
			while (globalResultData.IsEndAPI == false)
			{
				yield return null;

			}

			// Loaded only after the end API has reported completion, with the loading screen still
			// covering the screen.
			SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("SoccerGameResult", false);
		}

		/// <summary>
		/// ゲーム場が暗転して戻る
		/// </summary>
		private IEnumerator ChangeGameField()
		{
			bool isNowGameFade = false;
			bool isBeforeGameFade = false;

			// At 0.1 per frame a full fade takes about ten frames each way, e.g. 1.0 → 0.9 → … →
			// 0.0.
			float addAlpha = 0.1f;

			// The previous field fades out completely before the new one fades in; when the
			// previous type is not a field phase, the fade-out ends on the first frame.
			while (isBeforeGameFade == false)
			{
				AddGameFieldAlpha(_gameData.BeforeGameType, true, 0, -addAlpha, ref isBeforeGameFade);
				yield return null;
			}

			while (isNowGameFade == false)
			{
				AddGameFieldAlpha(_gameData.GameType, false, 1, addAlpha, ref isNowGameFade);
				yield return null;
			}
		}

		/// <summary>
		/// Alphaを足す
		/// </summary>
		/// <param name="gameType"></param>
		/// <param name="isFadeOut"></param>
		/// <param name="targetAlpha"></param>
		/// <param name="addAlpha"></param>
		/// <param name="isChange"></param>
		private void AddGameFieldAlpha(SoccerGameType gameType, bool isFadeOut, float targetAlpha, float addAlpha, ref bool isChange)
		{
			// Steps the given phase's canvas alpha by addAlpha and sets isChange once it reaches
			// or passes targetAlpha. Example: fading out from 0.15 gives 0.05, then -0.05, which
			// is snapped to 0.
			float alpha = 0;

			switch (gameType)
			{
				// ドリブルフェーズ
				case SoccerGameType.DRIBBLE_PHASE:
					alpha = _dribbleView.GetCanvasGroupAlpha();
					alpha += addAlpha;
					// The comparison direction depends on isFadeOut, so a step that overshoots in
					// either direction is clamped to the target.
					if ((isFadeOut && targetAlpha >= alpha) || (!isFadeOut && targetAlpha <= alpha))
					{
						alpha = targetAlpha;
						isChange = true;
					}
					_dribbleView.SetCanvasGroupAlpha(alpha);
					break;
				// パスフェーズ
				case SoccerGameType.PASS_PHASE:
					alpha = _passView.GetCanvasGroupAlpha();
					alpha += addAlpha;
					if ((isFadeOut && targetAlpha >= alpha) || (!isFadeOut && targetAlpha <= alpha))
					{
						alpha = targetAlpha;
						isChange = true;
					}
					_passView.SetCanvasGroupAlpha(alpha);
					break;
				// シュートフェーズ
				case SoccerGameType.SHOOT_PHASE:
					alpha = _shootView.GetCanvasGroupAlpha();
					alpha += addAlpha;
					if ((isFadeOut && targetAlpha >= alpha) || (!isFadeOut && targetAlpha <= alpha))
					{
						alpha = targetAlpha;
						isChange = true;
					}
					_shootView.SetCanvasGroupAlpha(alpha);
					break;
				// ディフェンスフェーズ
				case SoccerGameType.DEFENSE_PHASE:
					alpha = _defenseView.GetCanvasGroupAlpha();
					alpha += addAlpha;
					if ((isFadeOut && targetAlpha >= alpha) || (!isFadeOut && targetAlpha <= alpha))
					{
						alpha = targetAlpha;
						isChange = true;
					}
					_defenseView.SetCanvasGroupAlpha(alpha);
					break;
				default:
					// Types without a field view finish at once, so the fade loops in
					// ChangeGameField cannot wait forever on them.
					isChange = true;
					break;
			}

			if (isChange)
			{
				// The view is deactivated only when its fade-out finishes; a completed fade-in
				// leaves the view active.
				if (isFadeOut)
				{
					switch (gameType)
					{
						// ドリブルフェーズ
						case SoccerGameType.DRIBBLE_PHASE:
							_dribbleView.gameObject.SetActive(false);
							break;
						// パスフェーズ
						case SoccerGameType.PASS_PHASE:
							_passView.gameObject.SetActive(false);
							break;
						// シュートフェーズ
						case SoccerGameType.SHOOT_PHASE:
							_shootView.gameObject.SetActive(false);
							break;
						// ディフェンスフェーズ
						case SoccerGameType.DEFENSE_PHASE:
							_defenseView.gameObject.SetActive(false);
							break;
					}
				}
			}
		}

		/// <summary>
		/// ゲーム木が切り替わるように横に動くアニメーション
		/// </summary>
		/// <returns></returns>
		private IEnumerator MoveGameField()
		{
			// Slides the current field toward the origin and the previous one toward
			// -AREA_LIMIT_X, stopping when both flags are set.
			bool isNowGameMove = false;
			bool isBeforGameMove = false;

			Vector3 targetVector = Vector3.zero;
			Vector3 targetBeforVector = Vector3.left * AREA_LIMIT_X;
			Vector3 addVector = Vector3.left * 50F;
			// The step shrinks each frame, e.g. 50 to the left on the first frame and 48.935 on
			// the second, so the slide slows down.
			Vector3 gainVector = Vector3.left * 1.065F;

			while (isNowGameMove == false || isBeforGameMove == false)
			{
				AddGameFieldVector(_gameData.GameType, targetVector, addVector, ref isNowGameMove);
				AddGameFieldVector(_gameData.BeforeGameType, targetBeforVector, addVector, ref isBeforGameMove);
				yield return null;

				// 動くのを減速していく
				addVector -= gainVector;
			}
		}

		/// <summary>
		/// フィールドの場所を足す
		/// </summary>
		/// <param name="gameType"></param>
		/// <param name="targetVector"></param>
		/// <param name="addVector"></param>
		/// <param name="isMove"></param>
		private void AddGameFieldVector(SoccerGameType gameType, Vector3 targetVector, Vector3 addVector, ref bool isMove)
		{
			// The snap threshold is derived from this frame's step vector and a zero vector, so it
			// follows the current step size.
			float distance = MathUtility.getDistance2D(addVector, addVector - addVector);

			switch (gameType)
			{
				//ドリブルフェーズ
				case SoccerGameType.DRIBBLE_PHASE:
					// The step is applied first, and the view is snapped to the target once the
					// new position is within the threshold.
					_dribbleView.transform.localPosition += addVector;
					if (MathUtility.checkRangeDistance2D(targetVector, _dribbleView.transform.localPosition, distance))
					{
						_dribbleView.transform.localPosition = targetVector;
						isMove = true;
					}
					break;
				// パスフェーズ
				case SoccerGameType.PASS_PHASE:
					_passView.transform.localPosition += addVector;
					if (MathUtility.checkRangeDistance2D(targetVector, _passView.transform.localPosition, distance))
					{
						_passView.transform.localPosition = targetVector;
						isMove = true;
					}
					break;
				// シュートフェーズ
				case SoccerGameType.SHOOT_PHASE:
					_shootView.transform.localPosition += addVector;
					if (MathUtility.checkRangeDistance2D(targetVector, _shootView.transform.localPosition, distance))
					{
						_shootView.transform.localPosition = targetVector;
						isMove = true;
					}
					break;
				// ディフェンスフェーズ
				case SoccerGameType.DEFENSE_PHASE:
					_defenseView.transform.localPosition += addVector;
					if (MathUtility.checkRangeDistance2D(targetVector, _defenseView.transform.localPosition, distance))
					{
						_defenseView.transform.localPosition = targetVector;
						isMove = true;
					}
					break;
				default:
					// Types without a field view report completion at once, so the loop in
					// MoveGameField can still end.
					isMove = true;
					break;
			}
		}

		private void SetViewsActive(bool isActive)
		{
			// Toggles only the views whose state differs from the target value.
			if (_dribbleView.gameObject.activeSelf != isActive) _dribbleView.gameObject.SetActive(isActive);
			if (_passView.gameObject.activeSelf != isActive) _passView.gameObject.SetActive(isActive);
			if (_defenseView.gameObject.activeSelf != isActive) _defenseView.gameObject.SetActive(isActive);
			if (_shootView.gameObject.activeSelf != isActive) _shootView.gameObject.SetActive(isActive);
		}

		private void CreateWazaScene(int wazaId, int charaId)
		{
			// Waza ids of zero or less are skipped without touching the load counter, so Start
			// does not wait on them.
			if (wazaId <= 0) return;

			_wazaLoadCount++;

			// The costume of the acting character is looked up here and passed on for the waza
			// scene's setup.
			Chara chara = GlobalData.Instance.CharaList.GetChara(charaId);
			StartCoroutine(LoadWazaScene(wazaId, chara.CostumeId));
		}

		private IEnumerator LoadWazaScene(int wazaId, int costumeId)
		{
			// Asset bundle names are built from the id zero-filled to width 8 by fillZero, with a
			// "soccer-manga-" prefix for the bundle.
			string wazaAssetBundleName = "waza_" + StringUtility.fillZero(wazaId, 8);

			while (_isWazaLoading) yield return null;
			// Only one waza load runs at a time, because every loaded scene carries an object
			// named "SoccerWazaScene" and the Find below must return the one just loaded.
			_isWazaLoading = true;

			yield return LoadAssetLevelAsync("soccer-manga-" + wazaAssetBundleName, wazaAssetBundleName, true);

			//技シーンロード待つ
			GameObject wazaGameObject = GameObject.Find("SoccerWazaScene");
			// Polls every 0.1 s until the additively loaded scene's object appears.
			while (wazaGameObject == null)
			{
				yield return new WaitForSeconds(0.1f);
				wazaGameObject = GameObject.Find("SoccerWazaScene");
			}

			//name更新
			string objectName = string.Format("SoccerWazaScene_{0}", wazaId);
			// The rename keeps later loads' Find calls from returning this object again.
			wazaGameObject.name = objectName;

			//管理して出現したら動くように
			_soccerWazaDictionary[wazaId] = wazaGameObject.GetComponent<SoccerWazaScene>();
			_soccerWazaDictionary[wazaId].Setup(_mainCamera, costumeId);

			// Clearing the flag lets the next queued load proceed, and lowering the count lets
			// Start continue once it reaches zero.
			_isWazaLoading = false;
			_wazaLoadCount--;
		}

		private IEnumerator LoadAssetLevelAsync(string assetBundleName, string assetName, bool isAdditive)
		{
			MangaAssetBundleLoadOperation request = MangaAssetBundleManager.LoadLevelAsync(assetBundleName, assetName, isAdditive);
			// With no request, or when the request reports an error, a retry alert is shown whose
			// retry coroutine is a fresh call to this same method.
			if (request == null)
			{
				IEnumerator retryCallBack = LoadAssetLevelAsync(assetBundleName, assetName, isAdditive);
				yield return StartCoroutine(ErrorAlertViewController.ShowCoroutine(retryCallBack, 10000016, null));
				yield break;
			}
			yield return StartCoroutine(request);

			// エラーの場合はリトライアラートを表示する
			if (request.IsError())
			{
				IEnumerator retryCallBack = LoadAssetLevelAsync(assetBundleName, assetName, isAdditive);
				yield return StartCoroutine(request.ShowErrorAlert(retryCallBack));
			}
		}

		/// <summary>
		/// サッカー対抗戦開始API
		/// </summary>
		/// <returns></returns>
		private IEnumerator SoccerGameStartAPI()
		{
			var api = new SoccerGameStartAPI();
			var request = new SoccerGameStartAPIRequest();
			// Scene arguments default to 0 when absent.
			request.teamId = SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneArg<int>(SceneArg.SoccerGame_TeamId, 0);
			request.encounterManId = SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneArg<int>(SceneArg.SoccerGame_EncounterManId, 0);
			request.costCp = SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneArg<int>(SceneArg.SoccerGame_Cost, 0);
			// The callback replaces the play type with the server's start game and builds all four
			// phase data objects from the response.
			api.Request(request, (response) =>
			{
				// 必要なデータなど
				_gameData.SetPlayGameType((SoccerGameType)response.startGame);

				// スキルデータ
				_skillDataList = response.skillDataList;

				// ドリブルデータ
				_dribbleData = new DribbleData(response.dribbleData);

				// パスデータ
				_passData = new PassData(response.passData);

				// シュートデータ
				_shootData = new ShootData(response.shootData);

				// ディフェンスデータ
				_defenseData = new DefenseData(response.defenseData);

				// 敵に応じたドリブルの座標を取得する
				MasterSoccerGameDribblePositionRecord dribblePositionRecord = Singleton<MasterDataManager>.Instance.MasterSoccerGameDribblePosition.Find(response.enemyTeamId);
				_dribbleData.SetMasterDribblePosition(dribblePositionRecord);

				// 敵に応じたパスの座標を取得する
				MasterSoccerGamePassPositionRecord passPositionRecord = Singleton<MasterDataManager>.Instance.MasterSoccerPassPosition.Find(response.enemyTeamId);
				_passData.SetMasterPassPosition(passPositionRecord);

				// 敵に応じたディフェンスの座標を取得する
				MasterSoccerGameDefenseBallPositionRecord defensePositionRecord = Singleton<MasterDataManager>.Instance.MasterSoccerGameDefenseBallPosition.Find(response.enemyTeamId);
				_defenseData.SetMasterDefense(defensePositionRecord);

				// The encounter used for this game is removed from the global encounter list once
				// the game has started.
				GlobalData.Instance.EncounterList.Reject(request.encounterManId);
			});
			while (api.IsCompleted == false) yield return null;
		}

		/// <summary>
		/// サッカーフェーズ結果API
		/// </summary>
		private void SoccerGameSaveAPI()
		{
			var api = new SoccerGameSaveAPI();
			var request = new SoccerGameSaveAPIRequest();
			// Sends the stored results of all four phases, not only the one just finished.
			request.dribbleResult = _gameData.GetGameResult(SoccerGameType.DRIBBLE_PHASE);
			request.passResult = _gameData.GetGameResult(SoccerGameType.PASS_PHASE);
			request.shootResult = _gameData.GetGameResult(SoccerGameType.SHOOT_PHASE);
			request.defenceResult = _gameData.GetGameResult(SoccerGameType.DEFENSE_PHASE);
			// The response is ignored, so this request does not change the game flow.
			api.Request(request, (response) =>
			{
			});
		}
	}
}

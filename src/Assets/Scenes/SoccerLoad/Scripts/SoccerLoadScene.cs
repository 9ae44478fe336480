/*
 * Shows a waiting screen before a soccer manga plays. It shuffles the user's characters, reads
 * text tables and sprites from local files, requests the match result, and additively loads the
 * manga scene and an optional waza scene from asset bundles, with fkds chatter and a clock filling
 * the wait. Start launches two chains: initializeSoccerManga waits for the API and then loads
 * bundles, while waitAllDataLoadEnd waits for local files and then starts chatter, clock and
 * WaitSoccerDataAllLoadEnd. The flags _isNextSceneLoadEnd, _isFkdsCancel and
 * _isSoccerDataAllLoadEnd coordinate them. cutSoccer waits for everything, swaps to the soccer
 * scene and starts the manga.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Allavo.Core;
using Allavo.Domain.Core;
using Amazing;
using Allavo.View;
using Allavo.View.SoccerLoad;
using Allavo.View.Common;
using Allavo.Domain.Soccer;
using Allavo.Domain.Chara;
using System.Linq;
using Allavo.Domain.Tutorial;
using Allavo.Data.Master;
using Allavo.View.Tutorial;
using Allavo.Infrastructure.WebAPI.Tutorial;
using System.Runtime.InteropServices;
using UnityEngine.SceneManagement;
using AssetBundles;

namespace Allavo.Scene
{
	public class SoccerLoadScene : SceneBase
	{
		/// <summary>
		/// Values returned by GetNowStoryTargetTeamType; only the rival value changes anything
		/// here, swapping the BGM cue in Start.
		/// </summary>
		private const int TARGET_TYPE_MOB = 1;
		private const int TARGET_TYPE_RIVAL = 2;

		[SerializeField] GameObject _viewLoad = null;
		[SerializeField] Image _bgImage = null;
		[SerializeField] Image _soccerCutImage = null;
		[SerializeField] SoccerLoadFkdsController _fkdsController = null;
		[SerializeField] InfoMessageView _infoMessageView = null;
		[SerializeField] public Camera _mainCamera = null;
		[SerializeField] Button _exitButton = null;
		[SerializeField] Button _restartButton = null;
        [SerializeField] Button _mangaButton = null;

        [SerializeField] CanvasGroup _clockGroup = null;
		[SerializeField] Transform _clockNeedle = null;
		[SerializeField] Text _clockTimeText = null;
		[SerializeField] Text _clockTimeStateText = null;
		[SerializeField] Image _clockImage = null;
		[SerializeField] Image _clockNeedleImage = null;
		

		/// <summary>
		/// Filled by onEndLoadFkdsSprite, with slot 0 for fkds01.png and slot 1 for fkds02.png;
		/// handed to the controller in waitAllDataLoadEnd and then released.
		/// </summary>
		Sprite[] _fkdsSpriteArray = new Sprite[2];

		/// <summary>
		/// Character ids in shuffled order, cut to the controller's FkdsNum; every fkds coroutine
		/// walks this list by index.
		/// </summary>
		List<int>					_memberList;

		MasterSoccerLoadTextStart	_startTextData;
		MasterSoccerLoadTextPlaying	_playingTextData;
		MasterSoccerLoadTextEnd		_endTextData;

		/// <summary>
		/// Set on a timer five seconds after the start chatter; fkdsViewPlaying checks it before
		/// each line and switches to the end chatter once it is true.
		/// </summary>
		bool						_isNextSceneLoadEnd = false;

		/// <summary>
		/// Taken from the manga response; it names the scene to load and, lowercased, forms its
		/// bundle name.
		/// </summary>
		string						_playSoccerMangaSceneName = string.Empty;

		/// <summary>
		/// Chosen in Start before LoadBGM; OnSceneEnd fades and stops this same cue, so it must not
		/// change after loading.
		/// </summary>
		int							_bgmType = (int)CueSheetData.TYPE.BGM_SCENE_SOCCERLOAD;

		// ●データ《プロパティ》
		LocalFileManager _localFileManager = null;
		SoccerScene _soccerScene = null;
		SoccerManga _soccerManga = null;
		SoccerWazaScene _soccerWazaScene = null;
		/// <summary>
		/// Set by WaitSoccerDataAllLoadEnd; cutSoccer blocks on it before it touches _soccerScene.
		/// </summary>
		bool _isSoccerDataAllLoadEnd = false;
		/// <summary>
		/// Set at the top of cutSoccer; it stops the playing loop and the end chatter, keeps the
		/// manga button hidden, and makes OnButtonManga ignore further taps.
		/// </summary>
		bool _isFkdsCancel = false;
		/// <summary>
		/// Sent as progress in ResultTutorialSoccer; replaced only when InitializetTutorial finds
		/// the user at SOCCER_BEFORE.
		/// </summary>
		int _progress = (int)TUTORIAL_PROGRESS_ID.SOCCER;


        /// <summary>
        /// The shared loading indicator; null means none is shown, so ShowDataLoad and HideDataLoad
        /// can each be called twice harmlessly.
        /// </summary>
        private DataLoadingViewController _dataLoadingViewController;

        // ●メソッド（Unity）
        private IEnumerator Start ()
		{
			// Initialize must finish before global character data is read.
			yield return StartCoroutine (Initialize ());

			List<Chara> charas = GlobalData.Instance.CharaList.GetCharas ();
			int num = charas.Count;
			int[] idArray = new int[num];
			for (int i = 0; i < num; i++) {
				idArray [i] = charas [i].CharaId;
			}

			// ランダムピックアップ
			int[] ary = idArray.OrderBy (i => Guid.NewGuid ()).ToArray ();
			_memberList = new List<int> (ary);

			int fkdsNum = _fkdsController.FkdsNum;
			// Keeps the first fkdsNum shuffled ids; with 10 characters and FkdsNum 6, the 4
			// entries from index 6 onward are removed.
			if (_memberList.Count > fkdsNum) {
				int count = _memberList.Count - fkdsNum;
				_memberList.RemoveRange (fkdsNum, count);
			}

			PlayerPrefs.DeleteKey ("SoccerMangaTextTargetCommon");
			PlayerPrefs.DeleteKey ("SoccerMangaTextVariationMain");
			PlayerPrefs.DeleteKey ("SoccerMangaTextVariationOther");
			PlayerPrefs.DeleteKey ("SoccerMangaTextTargetCommon");

			// ●テキストのロード
			ThreadManager.CleanThread ();
			_localFileManager = Singleton<LocalFileManager>.CreateInstance ();

			// The flag is set before each batch; only the cut sprite below is queued with it true,
			// and the later waits poll LoadingNum and BackGroundLoadingNum separately.
			_localFileManager.isBackground = false;
			_localFileManager.readAsyncFileString ("LocalData/Download/master/m_soccer_load_text_start.tsv", 
				this, 
				onEndLoadStartText);

			_localFileManager.readAsyncFileString ("LocalData/Download/master/m_soccer_load_text_playing.tsv",
				this, 
				onEndLoadPrayingText);

			_localFileManager.readAsyncFileString ("LocalData/Download/master/m_soccer_load_text_end.tsv", 
				this,
				onEndLoadEndText);


			_localFileManager.isBackground = false;
			// Both files share one callback, which tells them apart by file name.
			_localFileManager.readAsyncFileSprite ("LocalData/Download/image/soccer_load/fkds01.png", this, onEndLoadFkdsSprite);
			_localFileManager.readAsyncFileSprite ("LocalData/Download/image/soccer_load/fkds02.png", this, onEndLoadFkdsSprite);

			_localFileManager.isBackground = false;
			_localFileManager.readAsyncFileSprite ("LocalData/Download/image/soccer_load/ui_soccerload_tokei.png", this, onEndLoadClockSprite);
			_localFileManager.readAsyncFileSprite ("LocalData/Download/image/soccer_load/ui_soccerload_hari.png", this, onEndLoadClockSprite);

			// 背景のロード
			int bgId = BgAssetManager.Instance.GetBgId (BgBaseId.SoccerLoad, BgTimeZoneId.Noon);
			// Yielding here holds the rest of Start until the background sprite has been applied.
			yield return BgAssetManager.Instance.LoadAsset (bgId, (Sprite sprite) => {
				_bgImage.sprite = sprite;
				_bgImage.gameObject.SetActive (true);
			});

			// サッカーのカット
			_localFileManager.isBackground = true;
			// The cut image is only needed by cutSoccer, which is reached after
			// BackGroundLoadingNum drops to zero.
			_localFileManager.readAsyncFileSprite ("LocalData/Download/image/soccer_load/soccer_cut.png", this, onEndLoadCutSprite);


			GlobalSoccerEnd globalResultData = Singleton <GlobalSoccerEnd>.CreateInstance ();

			// If IsEndAPI is already true, it is cleared so the wait in initializeSoccerManga
			// covers this new request.
			if (globalResultData.IsEndAPI == true) {
				globalResultData.Reset ();
			}

			// The strategy chosen by the previous scene is read once and removed; NORMAL is used
			// when none was passed.
			int strategy = AllavoSceneManager.Instance.GetSceneArgAndDelete<int> (SceneArg.SoccerLoad_Strategy, (int)STRATEGY_ID.NORMAL);
			globalResultData.RequestSoccerEndAPI (strategy);

			InitializetTutorial();

			int targetTeamType = GlobalData.Instance.StoryUser.GetNowStoryTargetTeamType();
			if (targetTeamType == TARGET_TYPE_RIVAL)
			{
				_bgmType = (int)CueSheetData.TYPE.BGM_SCENE_SOCCERLOAD_RIVAL;
			}

			yield return CriAudioAssetManager.Instance.LoadBGM(_bgmType, false);

			// These two chains run independently and meet again through _soccerScene and the
			// flags.
			StartCoroutine(initializeSoccerManga());
			StartCoroutine(waitAllDataLoadEnd());
		}

		public override void OnSceneEnd()
		{
			base.OnSceneEnd();

			Singleton<Amazing.Audio.AudioManager>.Instance.SetFadeOutBGM(_bgmType, 1000);
			Singleton<Amazing.Audio.AudioManager>.Instance.StopBGM(_bgmType);
		}

		IEnumerator initializeSoccerManga()
		{
			// APIのレスポンスを待つ.
			int timeout = 12000 ;	// 12000ｆ待つ

			// The budget counts frames, not seconds: 12000 frames is about 200 seconds at 60 fps.
			// When it runs out, the Clubroom scene is loaded.
			while( GlobalSoccerEnd.Instance.IsEndAPI == false )
			{
				timeout-- ;

				if(timeout <= 0)
				{
					SceneManager.LoadScene("Clubroom");
				}

				yield return null ;
			}

			// Built only once the API response exists, so the coroutines check _soccerManga for
			// null to tell whether the result has arrived.
			_soccerManga = new SoccerManga(GlobalSoccerEnd.Instance.SoccerResultData.SoccerMangaResponse);

			_playSoccerMangaSceneName = _soccerManga.MangaSceneName;

			StartCoroutine(loadAssetBundleScene());
		}

		IEnumerator loadAssetBundleScene()
		{
			ShowDataLoad();

			// マンガシーンの読み込み.
			yield return LoadAssetLevelAsync("soccer-manga-" + _playSoccerMangaSceneName.ToLower(), _playSoccerMangaSceneName, true);

			// 必殺技のシーンを読み込む.
			if (_soccerManga.WazaId > 0)
			{
				// The waza bundle and its scene share one name: "waza_" plus the id formatted by
				// fillZero(8).
				string wazaAssetBundleName = "waza_" + _soccerManga.WazaId.fillZero(8);
				yield return LoadAssetLevelAsync("soccer-manga-" + wazaAssetBundleName, wazaAssetBundleName, true);
			}

			// The additively loaded manga scene must hold an object named "SoccerScene", since
			// Find returns null otherwise.
			_soccerScene = GameObject.Find("SoccerScene").GetComponent<SoccerScene>();

			// loadMangaImageTable runs as its own coroutine, so completion is detected by polling
			// IsLoadEnd.
			StartCoroutine( _soccerScene.loadMangaImageTable( _soccerManga ) );
			while( _soccerScene.IsLoadEnd == false)
			{
				yield return null;
			}

			// ロードインジケータを非表示
			HideDataLoad();
		}

		IEnumerator waitAllDataLoadEnd()
		{
			// ローカルファイルのロードが終了するまで待つ
			int timeOut = 1200;
			while (true)
			{
				// Zero means every foreground read has finished and its callback has filled the
				// text tables and sprites.
				if (_localFileManager.LoadingNum == 0)
				{
					break;
				}
				// The 1200-frame limit only triggers a single thread debug dump; the wait itself
				// goes on with no limit.
				if (timeOut > 0)
				{
					timeOut--;
					if (timeOut <= 0)
					{
						ThreadManager.ShowActiveThreadDebugLog ();
					}
				}
				yield return null;
			}

			// Needs both fkds sprites loaded; the array is released after the controller takes
			// them.
			_fkdsController.Init (_fkdsSpriteArray);
			_fkdsSpriteArray = null;


			float speed = 0.5f;
			
			Loading.Instance.Hide (speed);

            StartCoroutine(fkdsViewStart());

			Singleton<Amazing.Audio.AudioManager>.Instance.PlayBGM(_bgmType);

			// The clock appears one second after the chatter and music start.
			yield return new WaitForSeconds(1.0f);

			// 時計表示
			StartCoroutine(ShowClock());

			// ロード終了を待つ
			StartCoroutine( WaitSoccerDataAllLoadEnd());
		}

		// サッカーマンガの読み込みを待つ
		IEnumerator WaitSoccerDataAllLoadEnd()
		{
			while (true)
			{
				// _soccerScene stays null until loadAssetBundleScene finds it, so the null check
				// must come first.
				if( _soccerScene != null &&
					_soccerScene.IsLoadEnd == true &&
					LocalFileManager.Instance.BackGroundLoadingNum == 0)
				{
					break;
				}

				yield return null;
			}

			// If cutSoccer has already begun, the manga button stays hidden.
			if( _isFkdsCancel == false )
			{
				_mangaButton.gameObject.SetActive(true);
			}

			_isSoccerDataAllLoadEnd = true;
		}

		//サッカー前のご近所ファンズを表示
		IEnumerator fkdsViewStart()
		{
			// Passed by ref so the controller advances it as it fills view slots.
			int fkdsViewIndex	= 0;
			int len				= _memberList.Count;
			for( int a = 0; a < len; a++)
			{
				if (_memberList[a] != -1)
				{
					// Members already on screen, for instance placed as a reply partner, are
					// skipped.
					if (_fkdsController.IsFkdsViewList(_memberList[a]))
					{
						continue;
					}

					MasterSoccerLoadTextRecord[] list = _startTextData.ChoiceRandom(_memberList[a], 1);
					_fkdsController.SetupFkdsViewList(list[0], ref fkdsViewIndex, true);

					// A connection record is a follow-up line; ChangeFkdsViewList tries to fit it
					// into an existing view, and only if that fails is it added as a new view and
					// cleared.
					if( _startTextData.IsConectionRecord == true )
					{
						MasterSoccerLoadTextRecord recordDate = _startTextData.ConectionRecord;

						if( _fkdsController.ChangeFkdsViewList(recordDate) == false )
						{
							_fkdsController.SetupFkdsViewList(_startTextData.ConectionRecord, ref fkdsViewIndex, true);

							_startTextData.resetConectionRecord();
						}
					}
				}
			}

			// テキスト片流し見せておく
			for (int i = 0; i < 25; i ++)
			{
				yield return null;
			}
			
			_infoMessageView.DisplaySoccerStart();
			
			for( int i = 0; i < 20; i ++)
			{
				yield return null;
			}

			// The playing chatter and the clock start together.
			StartCoroutine(fkdsViewPlaying());
			StartCoroutine(UpdateClock());

			yield return new WaitForSeconds(5.0f);

			//ストーリー終了のアナウンスが出たら
			//とはいかず、試合をやりきったら
			//fkdsViewEnd();が呼ばれる

			//サッカー読込み終了
			_isNextSceneLoadEnd = true;
		}
		
		// サッカー中のご近所ファンズを表示
		IEnumerator fkdsViewPlaying()
		{
			int								fkdsViewIndex	= 0;
			int								len				= _memberList.Count;

			while( true )
			{
				// Cycles through the members until either cancellation or the end flag stops it.
				for( int i = 0; i < len; i++)
				{
					if(_isFkdsCancel == true )
					{
						//タップでもうここで終了
						yield break;
					}
					
					// _soccerManga is non-null only after the API response, so the end chatter
					// never starts before the result exists.
					if(_isNextSceneLoadEnd == true && _soccerManga != null)
					{
						// マンガのロードが終わってたら

						// INFOメッセージを結果に切り替える
						_infoMessageView.DisplaySoccerResult();

						StartCoroutine(fkdsViewEnd());

						Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE((int)CueSheetData.TYPE.CSE_UI_2INFO);

						yield break;
					}
					
					MasterSoccerLoadTextRecord[] 	choiceData	= _playingTextData.ChoiceRandom(_memberList[i], 1);
					_fkdsController.SetupFkdsViewList(choiceData[0], ref fkdsViewIndex, false);

					if( _playingTextData.IsConectionRecord == true )
					{
						MasterSoccerLoadTextRecord conectionData = _playingTextData.ConectionRecord;				

						// The follow-up is shown only when its speaker is in _memberList;
						// otherwise the record is left set.
						if( _memberList.Contains(conectionData.CharaId) == true )
						{
							yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.3f));

							_fkdsController.SetupFkdsViewList(
								_playingTextData.ConectionRecord, ref fkdsViewIndex, false);
							
							_playingTextData.resetConectionRecord();
						}
					}

					// A random pause of 0.1 to 0.5 seconds between lines.
					float waitSec = UnityEngine.Random.Range(0.1f, 0.5f);
					yield return new WaitForSeconds(waitSec);
				}
			}
		}
		
		// サッカー後のご近所ファンズを表示
		IEnumerator fkdsViewEnd()
		{
			//演出を少し休ませて
			for( int i = 0; i < 40; i ++)
			{
				yield return null;
			}

			int								fkdsViewIndex = 0;
			int								len = _memberList.Count;
			for( int a = 0; a < len; a++)
			{
				if (_memberList[a] != -1)
				{
					MasterSoccerLoadTextRecord[]	data	= _endTextData.ChoiceRandom(_memberList[a], 1);
					_fkdsController.SetupFkdsViewList(data[0], ref fkdsViewIndex, true);

					if( _endTextData.IsConectionRecord == true )
					{
						MasterSoccerLoadTextRecord recordDate = _endTextData.ConectionRecord;	
							
						if( _fkdsController.ChangeFkdsViewList(recordDate) == false )
						{
							_fkdsController.SetupFkdsViewList(_endTextData.ConectionRecord, ref fkdsViewIndex, true);
								
							_endTextData.resetConectionRecord();
						}
					}
				}
			}

			// Cancellation is checked only after all end lines are placed.
			if ( _isFkdsCancel == true )
			{
				//タップでもうここで終了
				yield break;
			}
			
			// 結果表示が出たからご近所終了アナウンス出して...ちょっと放置

			for( int i = 0; i < 20; i ++)
			{
				yield return null;
			}
			
			// Waits for background reads such as the cut sprite, logging active threads every
			// frame meanwhile.
			while (LocalFileManager.Instance.BackGroundLoadingNum > 0) {
				ThreadManager.ShowActiveThreadDebugLog ();
				yield return null;
			}

			if ( _isFkdsCancel == false )
			{
				StartCoroutine(cutSoccer());
			}
		}

		IEnumerator ShowClock()
		{
			Transform	tr = _clockGroup.transform;
			// Width grows by a step multiplied by 1.87 each frame: 0.27, 0.307, 0.377, 0.508,
			// 0.753, then clamps to 1.0 on the sixth frame, while alpha reaches 1 after five
			// frames.
			Vector3		scale = new Vector3(0.25f, 1.0f, 1.0f);
			float		addScale = 0.02f;

			_clockGroup.alpha = 0.0f;

			for( int i = 0; i < 15; i ++)
			{
				scale.x += addScale;
				addScale *= 1.87f;
				if( scale.x > 1.0f )
				{
					scale.x = 1.0f;
				}

				tr.localScale = scale;

				_clockGroup.alpha += 0.2f;

				yield return null;
			}
		}

		IEnumerator HideClock()
		{
			Transform	tr = _clockGroup.transform;
			// Width shrinks by the same growing step: 0.98, 0.943, 0.873, 0.742, 0.497, 0.040,
			// then clamps to 0 on the seventh frame, when alpha has also dropped to zero.
			Vector3		scale = new Vector3(1.0f, 1.0f, 1.0f);
			float		addScale = 0.02f;

			_clockGroup.alpha = 1.0f;

			for( int i = 0; i < 15; i ++)
			{
				scale.x -= addScale;
				addScale *= 1.87f;
				if( scale.x < 0.0f )
				{
					scale.x = 0;
				}
				
				tr.localScale = scale;
				
				_clockGroup.alpha -= 0.15f;
				
				yield return null;
			}
		}

		IEnumerator UpdateClock()
		{
			// The needle turns 3.5 degrees per frame, so each half takes 60 frames to reach -210
			// degrees.
			Quaternion	rotate		= _clockNeedle.localRotation;
			Vector3		euler		= rotate.eulerAngles;
			float		dir			= 0;
			int			gameTime	= 45;

			while( dir > -210 )
			{
				dir -= 3.5f;
				if( euler.z < -210 )
				{
					euler.z = -210;
				}

				euler.z = dir;

				rotate.eulerAngles = euler;
				_clockNeedle.localRotation = rotate;

				yield return null;
			}

			_infoMessageView.DisplayHalfTime();

			yield return HideClock();

			// Between halves the clock hides, resets the needle to zero, sets the state text to
			// "後半" and the time text to gameTime, then shows again.
			_clockTimeStateText.text = "後半";

			dir = 0;
			euler.z = dir;
			rotate.eulerAngles = euler;
			_clockNeedle.localRotation = rotate;

			yield return ShowClock();
			
			_clockTimeText.text = string.Empty + gameTime;

			while( dir > -210 )
			{
				dir -= 3.5f;
				if( euler.z < -210 )
				{
					euler.z = -210;
				}

				euler.z = dir;

				rotate.eulerAngles = euler;
				_clockNeedle.localRotation = rotate;

				yield return null;
			}

			yield return new WaitForSeconds(1.0f);

			StartCoroutine(HideClock());
		}

		IEnumerator cutSoccer()
		{
			// Set first so the chatter loops stop and OnButtonManga cannot start a second run.
			_isFkdsCancel = true;

			Transform tr = _soccerCutImage.transform;
			Vector3 pos = tr.localPosition;
			// The cut slides in with a step starting at -27 and multiplied by 1.58 each frame,
			// clamped at 0; the loop ends once y is 10 or less.
			float addY = -27;
			while (pos.y > 10)
			{
				pos.y += addY;
				addY *= 1.58f;
				if (pos.y < 0)
				{
					pos.y = 0;
				}
				
				tr.localPosition = pos;
				
				yield return null;
			}
			
			tr.localPosition = Vector3.zero;
		
			while (_isSoccerDataAllLoadEnd == false) {
				yield return null;
			}
			
			if (_dataLoadingViewController != null) {
				_dataLoadingViewController.Hide ();
				_dataLoadingViewController = null;
			}

			//サッカーの必殺技シーンを準備
			if ( _soccerManga.WazaId > 0 && _soccerWazaScene == null)
			{
				#region 必殺技の髪型切り替え用のタッチを実装する前のprefabに対応

				SoccerManga.SoccerMangAffiliationByPlayer 	affiliationUserData 	= _soccerManga.AffiliationUserData;
				// The costume comes from the first character of the attack-type player.
				SoccerManga.SoccerMangaPlayer 				soccerMangaPlayer 		= affiliationUserData.relationByDic[ (int)SoccerManga.SoccerMangaPlayer.PlayerType.Attack];

				int charaId = soccerMangaPlayer.charaIdList[0];
				Chara 	chara = GlobalData.Instance.CharaList.GetChara(charaId);
				int		costumeId = chara.Costume.CostumeId;

				GameObject wazaGameObject = GameObject.Find("SoccerWazaScene");
				// Polls every 0.1 seconds until the additively loaded waza scene's object exists.
				while( wazaGameObject == null )
				{
					yield return new WaitForSeconds(0.1f);

					wazaGameObject = GameObject.Find("SoccerWazaScene");
				}

				_soccerWazaScene = wazaGameObject.GetComponent<SoccerWazaScene>() ;
				_soccerWazaScene.Setup( _mainCamera, costumeId);

				#endregion

			}
			else if(_soccerWazaScene != null)
			{
				_soccerWazaScene.Init();
			}

			_fkdsController.SetDisabled ();
			_mangaButton.gameObject.SetActive(false);

			// ●サッカーシーンの表示
			_soccerScene.gameObject.SetActive(false);
			_soccerScene.setActiveView(false);

			yield return null;

			_soccerScene.gameObject.SetActive(true);
			_soccerScene.settingMainCamera( _mainCamera );
			_soccerScene.setActiveView(true);

			_viewLoad.SetActive (false);
			yield return new WaitForSeconds (0.8f);

			// The cut slides out upward, with a step starting at 180 and multiplied by 1.71 each
			// frame, clamped at 1000.
			addY = 180;
			while (pos.y < 1000)
			{
				pos.y += addY;
				addY *= 1.71f;
				if (pos.y > 1000)
				{
					pos.y = 1000;
				}
				
				tr.localPosition = pos;
				
				yield return null;
			}
		
			// SoccerMangaAnimEnd reveals the restart button; the two lambdas hide and show the
			// exit button.
			_soccerScene.startSoccerManga( _soccerWazaScene,
				SoccerMangaAnimEnd,
				() =>
				{
					_exitButton.gameObject.SetActive(false);
				},
				()  =>
				{
					_exitButton.gameObject.SetActive(true);
				}
			);
			_exitButton.gameObject.SetActive(true);
		}	

		// テキストのロードが終わった
		void onEndLoadStartText (ThreadTask task)
		{
			// commonParam carries the file's text, which is parsed into the start table.
			string str = task.commonParam as string;
			_startTextData = new MasterSoccerLoadTextStart (str);
		}

		void onEndLoadPrayingText (ThreadTask task)
		{
			string str = task.commonParam as string;
			_playingTextData = new MasterSoccerLoadTextPlaying (str);
		}

		void onEndLoadEndText (ThreadTask task)
		{
			string str = task.commonParam as string;
			_endTextData = new MasterSoccerLoadTextEnd (str);
		}

		// Fkdsのスプライトのロード
		void onEndLoadFkdsSprite (ThreadTask task)
		{
			// threadData3 carries the bare file name, compared without its folder.
			string fileName = task.threadData3 as string;
			if (fileName == "fkds01.png")
			{
				_fkdsSpriteArray[0] = task.commonParam as Sprite;
			}
			else
			if (fileName == "fkds02.png")
			{
				_fkdsSpriteArray[1] = task.commonParam as Sprite;
			}
		}

		void onEndLoadClockSprite(ThreadTask task)
		{
			string	fileName = task.threadData3 as string;
			if( fileName == "ui_soccerload_tokei.png" )
			{
				_clockImage.sprite = task.commonParam as Sprite;
			}
			else
			if( fileName == "ui_soccerload_hari.png" )
			{
				_clockNeedleImage.sprite = task.commonParam as Sprite;
			}
		}

		void onEndLoadCutSprite(ThreadTask task)
		{
			_soccerCutImage.sprite = task.commonParam as Sprite;
		}

		// 終了ボタン
		public void onButtonChangeSceneClubroom ()
		{
            // サッカー結果に戻ってきた場合はタイトルに戻してあげる
            if (GlobalSoccerEnd.Instance.IsEndAPI == false)
            {
                AllavoSceneManager.Instance.LoadScene("Title", false);
            }

            if (IsTutorial())
            {
                ResultTutorialSoccer();
            }
            else
            {
                // サッカー結果に進む
                AllavoSceneManager.Instance.LoadScene("SoccerResult", false);
            }
			
		}


        #region 再生ボタンイベント

        public void OnButtonRestart()
        {
            // Restart hides both buttons and reruns cutSoccer, which then only reinitializes the
            // existing waza scene.
            _exitButton.gameObject.SetActive(false);
            _restartButton.gameObject.SetActive(false);

            StartCoroutine(cutSoccer());
		}

        public void OnButtonManga()
        {
            // Prevents a second cutSoccer while one has already run.
            if (_isFkdsCancel == false)
            {
                StartCoroutine(cutSoccer());
            }
        }

        #endregion

        private void SoccerMangaAnimEnd()
		{
			_restartButton.gameObject.SetActive(true);
		}

		IEnumerator LoadAssetLevelAsync(string assetBundleName, string assetName, bool isAdditive)
		{
			// Load level from assetBundle.
			MangaAssetBundleLoadOperation request = MangaAssetBundleManager.LoadLevelAsync(
				assetBundleName, 
				assetName, 
				isAdditive);

			// A null request shows a network error alert, passing a fresh copy of this same load
			// as the retry.
			if (request == null)
			{
				IEnumerator retryCallBack = LoadAssetLevelAsync(assetBundleName, assetName, isAdditive);

				yield return StartCoroutine( 
					ErrorAlertViewController.ShowCoroutine(
						retryCallBack, 
						ErrorAlertViewController.ERROR_TYPE.NET_ERROR));

				yield break;
			}

			yield return StartCoroutine(request);

			// The same retry pattern applies when the finished operation reports an error.
			if (request.IsError())
			{
				IEnumerator retryCallBack = LoadAssetLevelAsync(assetBundleName, assetName, isAdditive);
				yield return StartCoroutine(request.ShowErrorAlert(retryCallBack));
			}
		}


        private void ShowDataLoad() { 
            if (_dataLoadingViewController == null) {
                _dataLoadingViewController = DataLoadingViewController.Show ();
            }
        }

        private void HideDataLoad() {
            if (_dataLoadingViewController != null) {
                _dataLoadingViewController.Hide ();
                _dataLoadingViewController = null;
            }
        }

		bool _tutorialInitialized = false;

		/// <summary>
		/// Tutorial mode is turned on only at SOCCER_BEFORE; IsTutorial then reports it and the
		/// exit button routes through ResultTutorialSoccer.
		/// </summary>
		public void InitializetTutorial()
		{
			UserTutorial userTutorial = GlobalData.Instance.UserTutorial;
			if (userTutorial == null) {
				return;
			}

			// サッカー前以外は処理を飛ばす
			if(userTutorial.Progress != (int)TUTORIAL_PROGRESS_ID.SOCCER_BEFORE)
			{
				return;
			}

			_progress = userTutorial.Progress;

			if(!_tutorialInitialized)
			{
				 _tutorialInitialized = true;
			}
		}

		public bool IsTutorial()
		{
			return _tutorialInitialized;
		}

		// チュートリアルの進行を更新する
		public void ResultTutorialSoccer()
		{
			if (!IsTutorial())
			{
				return;
			}

			// Sends the stored progress; the response updates the user's tutorial state, records
			// an event, and loads the scene that the master record names for the new progress.
			TutorialUpdateAPIRequest request = new TutorialUpdateAPIRequest ();

			request.progress = _progress;

			TutorialUpdateAPI api = new TutorialUpdateAPI ();
			api.Request (request, (TutorialUpdateAPIResponse response) => {

				GlobalData data = GlobalData.Instance;

				data.UpdateUserTutorial(response.tutorial);

				//アドバタイズ
				AdvertiseTapjoy.GetInstance().TrackEvent( AdvertiseTapjoy.CATEGORY_ALLAVO , "tutorial_soccer", 1);

				// 最新のシーンを取得
				MasterTutorialProgressRecord masterTutorialProgressRecord = MasterDataManager.Instance.MasterTutorialProgress.Find (data.UserTutorial.Progress);
				
				// 最新のシーンに遷移
				AllavoSceneManager.Instance.LoadScene (masterTutorialProgressRecord.scene_name);
			});
		}
	}
}

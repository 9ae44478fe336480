/*
 * Routes every scene change through one singleton. LoadScene may replace the requested scene name
 * based on tutorial progress or the login-bonus time, shows the loading overlay, and starts a
 * coroutine. That coroutine asks the registered active scene to finish, preloads the target scene
 * with activation held back, and then activates it. Only one load coroutine is kept, and a new
 * request stops the running one first. A string-keyed dictionary carries values that one scene
 * hands to the next.
 */
using System.Collections;
using System.Collections.Generic;
using Allavo.Domain.Core;
using UnityEngine;

using Amazing;
using Amazing.Unity;
using Allavo.View.Common;

namespace Allavo.Core {
	internal class AllavoSceneManager : SingletonMonoBehaviour<AllavoSceneManager>
	{
		/// <summary>
		/// Set by SetActiveScene. LoadSceneCroutine calls this scene's end hooks and waits on them
		/// before it loads the next scene.
		/// </summary>
		private Scene.SceneBase _activeScene = null;

		/// <summary>念のためにひとつ前のシーン名を保持しておく</summary>
		private string _prevSceneName = null;

		/// <summary>シーン切り替え用にクルーチンを保持しておく</summary>
		private IEnumerator _sceneLoadCoroutine = null;

		/// <summary>読み込み中の非同期シーンロードを保持しておく</summary>
		private AsyncOperation _sceneLoadAsync = null;

		/// <summary>シーン間でパラメータを受け渡す場合に使用する辞書</summary>
		private Dictionary<string, System.Object> _sceneArgs = new Dictionary<string, System.Object>();

		/// <summary>
		/// シーンをロードし切り替える
		/// </summary>
		public void LoadScene(string sceneName, bool forceSceneLoad = false)
		{	
			// forceSceneLoad skips every redirect below, so the requested name is loaded as given,
			// and the base end hooks are used instead of the normal ones.
			if (!forceSceneLoad) {
				bool isTutorial = false;
				var tutorial = GlobalData.Instance.UserTutorial;
				// Any progress value other than 99 counts as an unfinished tutorial, and the
				// login-bonus redirect further down is then skipped.
				if (tutorial != null && tutorial.Progress != 99) {
					isTutorial = true;
					Allavo.Domain.Tutorial.TutorialProgress end = Allavo.Domain.Tutorial.TutorialProgress.AllavoMapOpenEnd;
					// The step that marks the map opening depends on the map variant:
					// AllavoMapOpen on the new map, AllavoMapOpenEnd otherwise.
					if (GlobalData.Instance.IsNewAllavoMap() == true) {
						end = Allavo.Domain.Tutorial.TutorialProgress.AllavoMapOpen;
					}
					// At that step the requested scene is kept. The one exception is the old map,
					// where an unread adventure is inserted first, with AllavoMap set as the scene
					// that follows it.
					if (tutorial.Progress == (int)end) {
						if(sceneName == "Adv"){
						}
						else if(GlobalData.Instance.IsNewAllavoMap() == false){
							// 新絆マップではない場合は初回アドベンチャー。
							int advID = 100010200;
							if(GlobalData.Instance.ScenarioList.IsRead(advID) == false){
								Allavo.Domain.Scenario.Adv workAdv = GlobalData.Instance.Adv;
								workAdv.Reset();
								workAdv.SetAdvId(advID);
								workAdv.SetNextSceneName("AllavoMap");
								sceneName = "Adv";
							}
						}
					}else{
						// At any other tutorial step the requested name is ignored and the
						// tutorial master row picks the scene. When that scene is Adv, the row's
						// param is parsed as the adventure id and Clubroom is set to follow.
						var progress = MasterDataManager.Instance.MasterTutorialProgress.Find(tutorial.Progress);
						if(progress.scene_name == "Adv"){
							int advID = int.Parse(progress.param);
							Allavo.Domain.Scenario.Adv workAdv = GlobalData.Instance.Adv;
							workAdv.Reset();
							workAdv.SetAdvId(advID);
							workAdv.SetNextSceneName("Clubroom");
						}
						sceneName = progress.scene_name;
					}
				}
				if (isTutorial == false) {
					switch (sceneName) {
					case "Clubroom":
						// When the time utility reports a match for the next login-bonus time
						// against the current time, a request for Clubroom becomes LoginBonus
						// instead.
						System.DateTime nowAdvBonusDateTime = Amazing.TimeUtil.GetNowDateTime().DateTime;
						System.DateTime loginBonusDateTime = Amazing.TimeUtil.ToDateTimeOffset(GlobalData.Instance.LoginBonusNextTime).DateTime;
						if (Amazing.TimeUtil.IsTimeOfBetween(loginBonusDateTime.ToString(), null, nowAdvBonusDateTime.ToString())) {
							sceneName = "LoginBonus";
						}
						break;
					}
					// Refreshed on every load that is neither forced nor in the tutorial, whatever
					// scene was chosen.
					GlobalData.Instance.GlobalMenu.UpdateDailyChallenge();
				}
			}
			SingletonMonoBehaviour<Loading>.Instance.Show(0.5f);
			
			// もし読み込み中だった場合は強制停止してから再起動
			if (_sceneLoadCoroutine != null) {
				StopCoroutine(_sceneLoadCoroutine);
				_sceneLoadCoroutine = null;
				if (_sceneLoadAsync != null) {
					_sceneLoadAsync.allowSceneActivation = true;
					_sceneLoadAsync = null;
				}
			}
			_sceneLoadCoroutine = LoadSceneCroutine(sceneName, forceSceneLoad);
			StartCoroutine(_sceneLoadCoroutine);

		}

		/// <summary>
		/// Its steps run in a fixed order: wait for the fade, end the current scene, load the
		/// target, then activate it.
		/// </summary>
		protected IEnumerator LoadSceneCroutine(string sceneName, bool forceSceneLoad) {
			
			// Waits until the overlay shown by LoadScene has finished fading before ending the
			// current scene.
			while (SingletonMonoBehaviour<Loading>.Instance.IsFade()) {
				yield return 0;
			}
			
			// 遷移前シーンの終了待ち
			if (forceSceneLoad) {
				_activeScene.OnBaseSceneEnd();
				while (_activeScene.IsEndBaseSceneOK() == false) {
					yield return 0;
				}
			} else {
				_activeScene.OnSceneEnd();
				while (_activeScene.IsEndSceneOK() == false) {
					yield return 0;
				}
			}
			
			// 次のシーンの開始待ち
			var async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
			// Holding activation keeps Unity's progress at 0.9 until it is released, so the loop
			// waits for 0.9 rather than 1.0. The operation is stored so that LoadScene can release
			// it if this load is interrupted.
			async.allowSceneActivation = false;
			_sceneLoadAsync = async;
			while (async.progress < 0.9f) {
				yield return new WaitForEndOfFrame();
			}
			// After this pause the old scene is still the active one, so the name read next is the
			// scene being left.
			yield return new WaitForSeconds(0.1f);

			// 一つ前のシーン名を保存しておく
			_prevSceneName = GetSceneName();
			
			// シーン遷移
			async.allowSceneActivation = true;
			_sceneLoadAsync = null;
			
			// Clearing this marks that no load is running, so the next LoadScene skips the stop
			// step.
			_sceneLoadCoroutine = null;
		}

		/// <summary>
		/// アクティブなシーンのシーン名を取得します。
		/// </summary>
		/// <returns>The active name.</returns>
		public string GetSceneName() {
			return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		}

		/// <summary>
		/// 一つ前のシーン名を取得します
		/// </summary>
		/// <returns>The previous name.</returns>
		public string GetPrevSceneName(string defaultSceneName = null) {
			// Before any switch has happened, the default is stored, or the current scene name
			// when no default is given, and it is returned from then on.
			if (_prevSceneName == null) {
				_prevSceneName = (defaultSceneName != null ? defaultSceneName : GetSceneName());
			}
			return _prevSceneName;
		}

		/// <summary>
		/// Must be called before LoadScene, because the load coroutine calls end hooks on this
		/// scene.
		/// </summary>
		public void SetActiveScene(Scene.SceneBase scene) {
			_activeScene = scene;
		}


		/* シーン間でパラメータを受け渡す場合に使用する関数 */

		/// <summary>
		/// シーン間でパラメータを受け渡すパラメータを追加する
		/// </summary>
		public void AddSceneArg<T>(string key, T value)
		{
			// Overwrites any value already stored under the key.
			_sceneArgs[key] = value;
		}

		/// <summary>
		/// 指定したキーは存在しているか
		/// </summary>
		public bool IsSceneArg( string key )
		{
			return (_sceneArgs.ContainsKey( key ) );
		}

		/// <summary>
		/// シーン間でパラメータを受け渡すパラメータを取得する
		/// </summary>
		public T GetSceneArg<T>(string key, T defaultValue = default(T))
		{
			// The stored value is cast to T, so the caller must ask for the type it was added
			// with. A missing key returns defaultValue.
			if (_sceneArgs.ContainsKey(key)) {
				return (T)_sceneArgs[key];
			}
			return defaultValue;
		}
		
		/// <summary>
		/// シーン間でパラメータを受け渡すパラメータを取得する（取得できたら辞書から削除する）
		/// </summary>
		public T GetSceneArgAndDelete<T>(string key, T defaultvalue = default(T))
		{
			// The key is removed whether or not it existed, so each stored value is read at most
			// once.
			var result = GetSceneArg<T>(key, defaultvalue);
			_sceneArgs.Remove(key);

			return result;
		}
	}
}

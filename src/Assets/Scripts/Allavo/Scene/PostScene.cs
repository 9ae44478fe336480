/*
 * Runs the post screen, where rewards earned in the game are held until the player claims them. It
 * lists the held posts and lets the player receive one or all of them through the receive APIs.
 * The returned rewards are then applied to GlobalData and the list is refreshed. Start sets up the
 * menu, the footer, the posts, the background and the views while the loading overlay is up. Both
 * receive coroutines wait on their API callback, which starts ReceivePost. ReceivePost then shows
 * its popups in sequence: the result window, the not-received notice and the map auto-open window.
 * _postDictionary maps post numbers to posts and must hold every post the server can report as
 * received.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazing.Unity;
using Amazing.Audio;
using Allavo.View.Common;
using Allavo.Infrastructure.WebAPI.Item;
using Allavo.Infrastructure.WebAPI.Costume;
using Allavo.Infrastructure.WebAPI.Skill;
using Allavo.Infrastructure.WebAPI.Core;
using Allavo.Infrastructure.WebAPI.Post;
using Allavo.Domain.Core;
using Allavo.Domain.Post;
using Allavo.View.Post;
using Allavo.View.Gadget;
using Allavo.Core;
using Allavo.Domain.Item;
using Allavo.Infrastructure.WebAPI.Room;
using Allavo.View.AllavoMap;
using Allavo.Infrastructure.WebAPI.AllavoMap;
using Allavo.Infrastructure.WebAPI.Scenario;
using Allavo.Infrastructure.WebAPI.Voice;

namespace Allavo.Scene
{
	public class PostScene : SceneBase
	{
		//References------------------------------------//
        [SerializeField]
        Canvas _canvas;
        [SerializeField]
        Transform _globalMenuParent;
        /// <summary>
        /// Created from the GlobalMenu prefab in Resources during Start, only when it is not
        /// already set.
        /// </summary>
        GlobalMenuView _globalMenuView;
        [SerializeField]
        BgBaseId _bgId = BgBaseId.Classroom;
		[SerializeField]
		Image _bgImage;
		[SerializeField]
		Button _receiveAllButton;
		[SerializeField]
		Text _numText;
		[SerializeField]
		Text _numAddText;
		[SerializeField]
		PostListView _postListView;
		[SerializeField]
		PostReceiveLogListView _postReceiveLogListView;
		[SerializeField]
		PopUpWindow _confirmPopUpWindow;
		[SerializeField]
		PopUpWindow _noReceivePopUpWindow;
		[SerializeField]
		ResultGetObjectPopUpWindowView _resultGetObjectPopUpWindow;
		[SerializeField]
		GameObject _allavoMapAutoOpenPopUpWindowPrefab;
		/// <summary>
		/// Created under the canvas on first need and reused afterwards, with CleanUp clearing its
		/// previous contents.
		/// </summary>
		AllavoMapAutoOpenPopUpWindow _allavoMapAutoOpenPopUpWindow;
		/// <summary>
		/// Set by SetAllavoMapNotice after each receive; ReceivePost reads it to decide whether to
		/// show the auto-open window.
		/// </summary>
		bool _isAllavoMapAutoOpen;
		[SerializeField]
		FooterInfoBar _footerInfoBar;

		//Buffers---------------------------------------//
		Dictionary<int, Post> _postDictionary = new Dictionary<int, Post>();
		/// <summary>
		/// Returns the live dictionary itself, so callers see posts that are added or replaced
		/// later.
		/// </summary>
		public Dictionary<int, Post> PostDictionary
		{
			get { return this._postDictionary; }
		}
		
		//Methods.--------------------------------------//
        IEnumerator Start()
        {
			//Show loading.
			SingletonMonoBehaviour<Loading>.Instance.Show(0);

			if (this._globalMenuView == null)
            {
                GameObject globalMenuPrefab = Resources.Load<GameObject>("Prefabs/Common/GlobalMenu");
                this._globalMenuView = Amazing.UIUtil.Instantiate<GlobalMenuView>(globalMenuPrefab, this._globalMenuParent, false);
                this._globalMenuView.Initialize();
            }

            yield return Initialize();

			this._footerInfoBar.Initialize(Amazing.Unity.SingletonMonoBehaviour<Allavo.Core.AllavoSceneManager>.Instance.GetSceneName());
            
            //Set FooterText.
			string footerText = string.Format("ゲーム内で獲得したアイテムやSスターなどが一時的に保管されています。保管期限は{0}日で、期限を過ぎたアイテムは削除されます。また保管数の上限は最大{1}で、{1}を超えると期限内であっても獲得日時の古いものから削除されます。", Post.POST_EXPIRED_DAY, Post.POST_MAX);
			// The footer text takes the expiry days and the post cap from Post constants; the cap
			// is used twice through the repeated {1} placeholder.
			this._footerInfoBar.SetInfoText(footerText);

			//bgm.
			bool changeBGM = false;
            // The theme is loaded only when it is not already playing. changeBGM records this so
            // the switch happens once, at the end of Start.
            if (!AudioManager.Instance.IsPlayingBGM(BGM.MAIN_THEME))
            {
				changeBGM = true;
                StartCoroutine(SingletonMonoBehaviour<CriAudioAssetManager>.Instance.LoadBGM(BGM.MAIN_THEME, false));
            }

			//Load posts.
			yield return GlobalData.Instance.PostList.CoroutinePostLoadAPI();
			List<Post> posts = GlobalData.Instance.PostList.GetPosts();
			int postNum = posts.Count;
			for (int iii = 0; iii < postNum; iii++) {
				// Post numbers must be unique here, because Dictionary.Add throws
				// ArgumentException on a repeated key; CreatePostList later writes the same posts
				// again with the indexer, which overwrites.
				this._postDictionary.Add(posts[iii].No, posts[iii]);
			}

			//Load asset.
			yield return StartCoroutine((LoadAsset()));
			
			//Receive all.
			this._receiveAllButton.onClick.AddListener(() =>
			{
				// The listener is added once, in Start, after the posts and assets have loaded.
				OnClickReceiveAllButton();
			});
			
			//Init.
			this._postListView.InitView(this);
			
			//Create post list.
			CreatePostList();
			
			//Receive log list view.
			this._postReceiveLogListView.Initialize();
			
			//Confirm receive window.
			this._confirmPopUpWindow.Initialize();
			
			//Result get object pop up.
			this._resultGetObjectPopUpWindow.Init();
			
			// Waits for the loads started in this scene before switching tracks, so playback does
			// not start on an unloaded BGM.
			if (changeBGM)
			{
	            while (!SingletonMonoBehaviour<CriAudioAssetManager>.Instance.IsLoaded())
	            {
	                yield return null;
	            }
				AudioManager.Instance.StopAllBGM();
				AudioManager.Instance.PlayBGM(BGM.MAIN_THEME);
			}
            
			//Hide loading.
			SingletonMonoBehaviour<Loading>.Instance.Hide(0.5f);
        }
		
        public override void OnSceneEnd()
        {
            base.OnSceneEnd();
            // After the base cleanup, releases the shared ObjectSprite singleton when the scene
            // ends.
            Amazing.Singleton<Allavo.Domain.Core.ObjectSprite>.Instance.DestroyInstance();
        }
		
		#region Load Asset.
		/// <summary>
		/// Loads the asset.
		/// </summary>
		/// <returns>The asset.</returns>
		IEnumerator LoadAsset()
		{
			int bgId = SingletonMonoBehaviour<BgAssetManager>.Instance.GetBgId(_bgId);
			yield return SingletonMonoBehaviour<BgAssetManager>.Instance.LoadAsset(
				bgId,
				(Sprite asset) => { this._bgImage.sprite = asset; }
			);
		}
		#endregion
		
		#region Request Post Receive API
		/// <summary>
		/// Requests the post receive API.
		/// </summary>
		/// <returns>The post receive API.</returns>
		/// <param name="no">No.</param>
		IEnumerator CoroutineRequestPostReceiveAPI(int no)
		{
			// The response callback clears this flag and the loop below polls it each frame.
			// StartCoroutine runs ReceivePost up to its first yield at once, so the GlobalData
			// updates finish before the flag is cleared, while the popups keep running as a
			// separate coroutine.
			bool isRequesting = true;
			
			//Request.
			PostReceiveAPIRequest requestParam = new PostReceiveAPIRequest();
			// Only the number of the one post chosen in the confirm window is sent.
			requestParam.no = no;
			PostReceiveAPI api = new PostReceiveAPI();
			api.Request(
				requestParam,
				(PostReceiveAPIResponse response) =>
				{
					//Update post history.
					foreach (PostHistoryResponse postHistoryResponse  in response.addPostHistoryResponses) {
						GlobalData.Instance.PostHistoryList.UpdatePostHistory(postHistoryResponse);
					}
					
					//Receive.
					StartCoroutine(this.ReceivePost(
					response.receivedNos,
					response.notReceivedNos,
					response.addPostResponses,
					response.itemResponses,
					response.costumeResponses,
					response.skillResponses,
					response.updateSStar,
					response.sstarResponse,
					response.userMP,
					response.recoveryItemResponses,
					response.keyItemResponses,
					response.updateExchangePoint,
					response.roomItemResponses,
					response.allavoMapCharas,
					response.allavoMapCostumes,
					response.scenarios,
					response.voiceIds));
					
					isRequesting = false;
				}
			);
			
			while (isRequesting) {
				yield return 0;
			}
		}
		
		#endregion

		#region Request Post Receive All API
		/// <summary>
		/// Requests the post receive All API.
		/// </summary>
		/// <returns>The request post receive API.</returns>
		IEnumerator CoroutineRequestPostReceiveAllAPI()
		{
			// Same flag-and-poll wait as the single receive; the request carries no post numbers,
			// and the response decides which posts were received.
			bool isRequesting = true;
			
			//Request.
			PostReceiveAllAPIRequest requestParam = new PostReceiveAllAPIRequest();
			PostReceiveAllAPI api = new PostReceiveAllAPI();
			api.Request(
				requestParam,
				(PostReceiveAllAPIResponse response) =>
				{
					//Update post history.
					foreach (PostHistoryResponse postHistoryResponse  in response.addPostHistoryResponses) {
						GlobalData.Instance.PostHistoryList.UpdatePostHistory(postHistoryResponse);
					}
					
					//Receive.
					StartCoroutine(this.ReceivePost(
					response.receivedNos,
					response.notReceivedNos,
					response.addPostResponses,
					response.itemResponses,
					response.costumeResponses,
					response.skillResponses,
					response.updateSStar,
					response.sstarResponse,
					response.userMP,
					response.recoveryItemResponses,
					response.keyItemResponses,
					response.updateExchangePoint,
					response.roomItemResponses,
					response.allavoMapCharas,
					response.allavoMapCostumes,
					response.scenarios,
					response.voiceIds));
					
					isRequesting = false;
				}
			);
			
			while (isRequesting) {
				yield return 0;
			}
		}

		/// <summary>
		/// Receives the post.
		/// </summary>
		/// <returns>The post.</returns>
		/// <param name="receivedPostNos">Received post nos.</param>
		/// <param name="notReceivedNos">Not received nos.</param>
		/// <param name="addPostResponses">Add post responses.</param>
		/// <param name="itemResponses">Item responses.</param>
		/// <param name="costumeResponses">Costume responses.</param>
		/// <param name="skillResponses">Skill responses.</param>
		/// <param name="updateSStar">Update S star.</param>
		/// <param name="sstarResponse">Sstar response.</param>
		/// <param name="userMP">User M.</param>
		/// <param name="recoveryItemResponses">Recovery item responses.</param>
		/// <param name="keyItemResponses">Key item responses.</param>
		/// <param name="updateExchangePoint">Update exchange point.</param>
		/// <param name="roomItemResponses">Room item responses.</param>
		/// <param name="allavoMapCharaResponses">Allavo map character responses.</param>
		/// <param name="allavoMapCostumeResponses">Allavo map costume responses.</param>
		/// <param name="scenarioResponses">Scenario responses.</param>
		/// <param name="voiceIdPresponses">Voice idpresponses.</param>
		IEnumerator ReceivePost(int[] receivedPostNos
			, int[] notReceivedNos
			, string[] addPostResponses
			, ItemResponse[] itemResponses
			, string[] costumeResponses
			, string[] skillResponses
			, int updateSStar
			, SStarResponse sstarResponse
			, int userMP
			, RecoveryItemResponse[] recoveryItemResponses
			, KeyItemResponse[] keyItemResponses
			, int updateExchangePoint
			, RoomItemResponse[] roomItemResponses
			, AllavoMapCharaResponse[] allavoMapCharaResponses
			, AllavoMapCostumeResponse[] allavoMapCostumeResponses
			, string[] scenarioResponses
			, int[] voiceIdPresponses)
		{
			//Show get object result window.
			this._resultGetObjectPopUpWindow.ClearnUp();
			// Each received number must already be in _postDictionary. Its type, id and count are
			// added to the result window before the post is removed from GlobalData's list.
			foreach (int postNo in receivedPostNos)
			{
				Post post = this._postDictionary[postNo];
				
				//Append.
				this._resultGetObjectPopUpWindow.Add(
					post.ObjectType,
					post.ObjectId,
					post.ObjectNum
				);
				
				//Remove from list.
				GlobalData.Instance.PostList.RemovePost(postNo);
			}
			
			//Update items.
			GlobalData.Instance.ItemList.UpdateItems(itemResponses);
			//Update costumes.
			GlobalData.Instance.CostumeList.UpdateCostumes(costumeResponses);
			//Update skills.
			GlobalData.Instance.SkillList.UpdateSkills(skillResponses);
			//Update sstar.
			if (updateSStar != (int)UpdateSStar.NONE &&
			    sstarResponse != null) {
				// Applied only when the update flag is not NONE and a response object was sent;
				// both are checked.
				GlobalData.Instance.UpdateSStar(sstarResponse);
			}
			//Update mp.
			if (userMP != -1) {
				// -1 means MP is unchanged. Any other value, 0 included, is written to the user.
				GlobalData.Instance.User.SetMP(userMP);
			}
			//Recovery items.
			GlobalData.Instance.RecoveryItemList.UpdateItems(recoveryItemResponses);
			//Key items.
			GlobalData.Instance.KeyItemList.UpdateItems(keyItemResponses);
			//Update exchange point.
			if (updateExchangePoint != -1) {
				// -1 means the exchange point is unchanged; any other value is stored.
				GlobalData.Instance.UpdateExchangePoint(updateExchangePoint);
			}
			//Room items.
			GlobalData.Instance.RoomItemList.UpdateRoomItems(roomItemResponses);
			//AllavoMap character list.
			GlobalData.Instance.AllavoMapCharaList.UpdateAllavoMapCharas(allavoMapCharaResponses);
			//AllavoMap costume list.
			GlobalData.Instance.AllavoMapCostumeList.UpdateAllavoMapCostumes(allavoMapCostumeResponses);
			//scenario list.
			GlobalData.Instance.ScenarioList.UpdateScenarios(scenarioResponses);
			//voice list.
			GlobalData.Instance.VoiceList.UpdateVoiceIds(voiceIdPresponses);

			//Remove view.
			this._postListView.DeletePosts(receivedPostNos);
			
			//Add view.
			foreach (string addPostJsonResponse in addPostResponses)
			{
				//Update post.
				GlobalData.Instance.PostList.UpdatePost(addPostJsonResponse);
				//Create post.
				Post post = new Post(addPostJsonResponse);
				//Add post.
				this._postListView.AddPost(post);
				// New posts go into GlobalData's list, the view and this dictionary, so a later
				// receive can find them in the received-number loop above.
				this._postDictionary[post.No] = post;
			}

			//Update.
			UpdatePostList();
			
			//Click ok.
			_confirmPopUpWindow.UpdatePopUp(false);
			
			//Result get object pop up.
			_resultGetObjectPopUpWindow.SetData(this, "以下のものを受け取りました");
			// The result window is shown after the confirm window closes; the loop below waits
			// until the result window's GameObject is deactivated.
			_resultGetObjectPopUpWindow.UpdatePopUp(true);
			
			AudioManager.Instance.PlaySE(SE.ITEM_GET);
			
			//Wait
			while (_resultGetObjectPopUpWindow.gameObject.activeSelf)
			{
				yield return 0;
			}
			
			//Not received objects.
			if (notReceivedNos.Length > 0)
			{
				// Cleared by the close button callback; the loop below holds the coroutine until
				// then, so this notice always closes before the map check.
				bool wait = true;
				
				//Set.
				this._noReceivePopUpWindow.SetButtonOne(true);
				this._noReceivePopUpWindow.SetWindowText("受け取れなかったものがありました", 20);
				this._noReceivePopUpWindow.SetCloseButtonText("閉じる", 20);
				this._noReceivePopUpWindow.SetCloseOnClickCallback(() =>
				{
					this._noReceivePopUpWindow.UpdatePopUp(false);
					// Closes the notice and releases the waiting loop in the same click.
					wait = false;
				});

				//Show.
				this._noReceivePopUpWindow.UpdatePopUp(true);
				while (wait)
				{
					yield return 0;
				}
			}
			
			//Check allavoMap.
			SetAllavoMapNotice(allavoMapCharaResponses, allavoMapCostumeResponses);
			// Shown only when this receive returned new map characters or costumes; the coroutine
			// ends once IsShow turns false.
			if (this._isAllavoMapAutoOpen) {
				this._allavoMapAutoOpenPopUpWindow.Show();
				while (this._allavoMapAutoOpenPopUpWindow.IsShow) {
					yield return null;
				}
			}
		}
		#endregion
		#region methods for post list.
		/// <summary>
		/// Creates the post list.
		/// </summary>
		void CreatePostList()
		{
			// Runs once from Start. Each post is added to the view, and its dictionary entry is
			// overwritten with the same object.
			List<Post> posts = GlobalData.Instance.PostList.GetPosts();
			
			int num = posts.Count;
			for (int iii = 0; iii < num; iii++) {
				Post post = posts[iii];
				
				//Add view.
				this._postListView.AddPost(post);
				this._postDictionary[post.No] = post;
			}
			
			//Init.
			this._postListView.PostScrollManager.SetScrollPos(0);
			// The scroll is reset to the top before scrolling starts, then the shared refresh
			// sorts the list and sets the counters.
			this._postListView.PostScrollManager.StartScroll();

			//Update.
			UpdatePostList();
		}
		
		/// <summary>
		/// Updates the post list.
		/// </summary>
		void UpdatePostList()
		{
			//Sort.
			this._postListView.Sort();
			//Update view all.
			this._postListView.UpdateViewAll();
			
			//Post num.
			int postNum = this._postListView.GetPostNum();
			int postAddNum = this._postListView.GetPostAddNum();
			// The receive-all button is visible only when at least one post can be received. The
			// count label reads, for example, "12 / cap", with the cap from Post.POST_MAX.
			int receivePostNum = this._postListView.GetReceivePostNum();
			
			//Receive all button.
			this._receiveAllButton.gameObject.SetActive((receivePostNum > 0));
			//Post num.
			this._numText.text = string.Format("{0} / {1}", postNum, Post.POST_MAX);
			//post add num.
			this._numAddText.gameObject.SetActive(false);
			// The added-count label is hidden first and shown only for a positive count; for
			// example, 3 becomes "+3".
			if (postAddNum > 0)
			{
				this._numAddText.gameObject.SetActive(true);
				this._numAddText.text = string.Format("+{0}", postAddNum);
			}
		}
		#endregion
		
		//Show confirm receive window.
		public void ShowConfirmReceiveWindow(Post post)
		{
			// The question names the object with its count, using the post's type, id and number.
			string objectNameText = RewardObject.getObjectNameText(post.ObjectType, post.ObjectId, post.ObjectNum);
			string windowText = string.Format("{0}を\n受け取りますか？", objectNameText);
					
			//Set.
			this._confirmPopUpWindow.SetButtonOne(false);
			this._confirmPopUpWindow.SetWindowText(windowText, 20);
			this._confirmPopUpWindow.SetTrueButtonText("受け取る", 20);
			// The same window serves single and bulk receive, so both callbacks are replaced on
			// every call. On the accept path the window is closed later by ReceivePost, not here.
			this._confirmPopUpWindow.SetTrueOnClickCallback(() =>
			{
				//Receive.
				StartCoroutine(this.CoroutineRequestPostReceiveAPI(post.No));
			});
			this._confirmPopUpWindow.SetFalseButtonText("やめる", 20);
			this._confirmPopUpWindow.SetFalseOnClickCallback(() =>
			{
				//Close.
				this._confirmPopUpWindow.UpdatePopUp(false);
			});
			
			//Open.
			this._confirmPopUpWindow.UpdatePopUp(true);
		}

		//Show confirm receive all window.
		public void ShowConfirmReceiveAllWindow()
		{
			// The format string has no placeholders, so the text is used unchanged.
			string windowText = string.Format("まとめて受け取りますか？");
					
			//Set.
			this._confirmPopUpWindow.SetButtonOne(false);
			this._confirmPopUpWindow.SetWindowText(windowText, 20);
			this._confirmPopUpWindow.SetTrueButtonText("受け取る", 20);
			// Accepting starts the bulk request; the window stays open until ReceivePost closes
			// it.
			this._confirmPopUpWindow.SetTrueOnClickCallback(() =>
			{
				//Receive.
				StartCoroutine(this.CoroutineRequestPostReceiveAllAPI());
			});
			this._confirmPopUpWindow.SetFalseButtonText("やめる", 20);
			this._confirmPopUpWindow.SetFalseOnClickCallback(() =>
			{
				//Close.
				this._confirmPopUpWindow.UpdatePopUp(false);
			});
			
			//Open.
			this._confirmPopUpWindow.UpdatePopUp(true);
		}

		//Click back button.
		public void OnClickBackButton()
		{
			AudioManager.Instance.PlaySE(SE.BACK_BUTTON);
			AllavoSceneManager allavoSceneManager = SingletonMonoBehaviour<AllavoSceneManager>.Instance;
			// Always returns to the clubroom, whatever scene came before.
			allavoSceneManager.LoadScene(SceneName.Clubroom);
		}

		//Click receive all button.
		public void OnClickReceiveAllButton()
		{
			AudioManager.Instance.PlaySE(SE.CLICK_BUTTON);
			
			ShowConfirmReceiveAllWindow();
		}

		//Click receive log button.
		public void OnClickReceiveLogButton()
		{
			AudioManager.Instance.PlaySE(SE.CLICK_BUTTON);
			
			this._postReceiveLogListView.Open();
		}
		
		//Internal methods.-----------------------------//
		/// <summary>
		/// determin whether it is show notice for allavoMap.
		/// </summary>
		/// <param name="charaResponses">Chara responses.</param>
		/// <param name="costumeResponses">Costume responses.</param>
		void SetAllavoMapNotice(AllavoMapCharaResponse[] charaResponses, AllavoMapCostumeResponse[] costumeResponses)
		{
			// Reset on every call, so a receive without map rewards does not reuse an earlier
			// true.
			this._isAllavoMapAutoOpen = false;
			if (charaResponses.Length > 0 ||
			    costumeResponses.Length > 0) {
				
				this._isAllavoMapAutoOpen = true;
				
				if (this._allavoMapAutoOpenPopUpWindow == null) {
					// Built on the first receive that brings map rewards; on later ones the
					// existing window is cleared and refilled instead.
					this._allavoMapAutoOpenPopUpWindow = Amazing.UIUtil.Instantiate<AllavoMapAutoOpenPopUpWindow>(this._allavoMapAutoOpenPopUpWindowPrefab, this._canvas.transform, false);
					this._allavoMapAutoOpenPopUpWindow.Init();
				}
				else {
					this._allavoMapAutoOpenPopUpWindow.CleanUp();
				}
				
				//Chara.
				this._allavoMapAutoOpenPopUpWindow.CreateAllavoMapChara(charaResponses);
				//Costume.
				this._allavoMapAutoOpenPopUpWindow.CreateAllavoMapCostume(costumeResponses);
			}
		}
	}
}

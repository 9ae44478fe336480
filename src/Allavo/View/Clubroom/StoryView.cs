using System.Collections;
using Amazing;
using Amazing.Audio;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Soccer;
using Allavo.Domain.Story;
using Allavo.Scene;
using Allavo.View.Common;
using UnityEngine;

namespace Allavo.View.Clubroom
{
	/// <summary>
	/// クラブルーム上左端・ストーリーのView (次に進むメインストーリーと、報酬獲得の情報バー)
	/// </summary>
	public class StoryView : MonoBehaviour
	{
		[SerializeField]
		private Transform _globalMenuParent;

		[SerializeField]
		private StorySelectView _storySelectView;

		[SerializeField]
		private BandInfoBar _bandInfoBar;

		private ClubroomScene _scene;

		private MasterStoryRecord _masterStory;

		private MasterStoryEpisodeRecord _masterEpisode;

		public Transform GlobalMenuParent { get { return _globalMenuParent; } }

		public bool IsBandInfoBar { get { return _bandInfoBar.IsShowBand(); } }

		public void Initialize(ClubroomScene scene)
		{
			_scene = scene;
			StoryUser storyUser = GlobalData.Instance.StoryUser;
			MasterDataManager master = Singleton<MasterDataManager>.Instance;

			_masterStory = master.MasterStory.GetRecordList().Find(r => r.StoryId == storyUser.NowStoryId);
			_storySelectView.SetActive(_masterStory != null);
			if (_masterStory != null)
			{
				_masterEpisode = master.MasterStoryEpisode.Find(_masterStory.PartId, _masterStory.ChapterId, _masterStory.EpisodeId);
				_storySelectView.SetText(
					string.Format("第{0}章 第{1}話", _masterStory.ChapterId, _masterStory.EpisodeId),
					_masterEpisode == null ? string.Empty : _masterEpisode.Title,
					_masterStory.ConsumeCp.ToString());
				_storySelectView.SetActiveNew(storyUser.NewStoryFlag);
				_storySelectView.SetSoccerIconActive(_masterStory.TargetTeamId > 0);
				_storySelectView.SetSymbolCharaActive(_masterEpisode != null && _masterEpisode.SymbolCharacterId > 0);
				_storySelectView.SetButtonCallBack(OnClickStoryButton);
				storyUser.SetNewStoryFlag(false);
			}

			// ストーリーで報酬を獲得していたら情報バーで知らせる
			if (storyUser.GetRewardFlag)
			{
				_bandInfoBar.SetInfoText(storyUser.AddRewardItemName + " を入手しました");
				_bandInfoBar.ShowBandInfoBar();
				storyUser.SetGetRewardFlag(false);
				storyUser.SetAddRewardItemName(string.Empty);
			}
		}

		/// <summary>
		/// エピソードのシンボルキャラ
		/// </summary>
		public IEnumerator LoadAsset()
		{
			if (_masterEpisode == null || _masterEpisode.SymbolCharacterId <= 0)
			{
				yield break;
			}
			Sprite sprite = null;
			GameAssetManager.Instance.LoadCharaIconImage(_masterEpisode.SymbolCharacterId, asset => sprite = asset);
			while (sprite == null)
			{
				yield return null;
			}
			_storySelectView.SetSymbolCharaSprite(sprite);
		}

		private void OnClickStoryButton()
		{
			AudioManager.Instance.PlaySE(1);
			Loading.Instance.Show(0.0f);
			SoccerStart soccerStart = new SoccerStart();
			soccerStart.SetCPRecoveryCallback(() =>
			{
				var cpRecovery = new CPRecoveryPopupWindowView(_scene);
				cpRecovery.SetParent(_scene.Canvas.transform);
				cpRecovery.Show(true);
			});
			soccerStart.RequestSoccerStartAPI();
		}
	}
}

/*
 * Shows one reward entry. Name and count are set at once. The icon stays transparent until the
 * asset coroutine's callback assigns the sprite and makes it opaque, so nothing shows while the
 * icon loads.
 */
using UnityEngine;
using UnityEngine.UI;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Team;
using Allavo.Data.Master;
using Allavo.View.Common;

namespace Allavo.View.SoccerGame {
	public class SoccerGameConfirmReward : ViewMonoBehaviour {
		#region Field
		[SerializeField]
		private Image			_IconImage;
		[SerializeField]
		private Text			_rewardNameText;
		[SerializeField]
		private Text			_rewardNumText;
		#endregion

		#region Method
		public void Initialize (RewardObject reward) {
			string name = reward.GetObjectName();
			string num = reward.GetObjectNum();
			_rewardNameText.text = name;
			_rewardNumText.text = num;

			_IconImage.color = Color.clear;
			StartCoroutine(reward.LoadAsset(delegate(UnityEngine.Sprite asset) {
				_IconImage.sprite = asset;
				_IconImage.color = Color.white;
			}, false));
		}

		#endregion
	}
}

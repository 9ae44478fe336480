/*
 * Writes the user's rank and unallocated strategy points into their texts, and shows the badge
 * only when points remain: 0 hides it, 3 shows it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Common
{
	/// <summary>
	/// ユーザーランク表示 (ランクと、振り分けていないストラテジーポイント)
	/// </summary>
	public class UserRankView : MonoBehaviour
	{
		[SerializeField]
		private Text _rankText;

		[SerializeField]
		private Text _strategyText;

		// 振り分けていないポイントがあるときのバッジ
		[SerializeField]
		private GameObject _strategyBadgeObject;

		public void UpdateUserRankText(int rank)
		{
			_rankText.text = rank.ToString();
		}

		public void UpdateStrategy(int strategyPoint)
		{
			_strategyText.text = strategyPoint.ToString();
			_strategyBadgeObject.SetActive(strategyPoint > 0);
		}
	}
}

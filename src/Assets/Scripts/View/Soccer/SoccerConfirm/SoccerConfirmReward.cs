/*
 * Shows one reward entry: name and count text come from the RewardObject, and the icon is loaded
 * by a coroutine running on this component.
 */
using UnityEngine;
using UnityEngine.UI;
using Amazing.Unity;
using Allavo.Domain.Team;
using Allavo.Domain.Chara;
using Allavo.Core;
using Allavo.Domain.Core;

namespace Allavo.View.Soccer
{
    /// <summary>
    /// サッカー前の確認ポップアップ内の報酬情報.
    /// </summary>
    public class SoccerConfirmReward : ViewMonoBehaviour
    {
        [SerializeField] private Image _IconImage;
        [SerializeField] private Text _rewardNameText;
        [SerializeField] private Text _rewardNumText;

        /// <summary>
        /// 初期化処理.
        /// </summary>
        public  void Initialize(RewardObject reward)
        {
           
            string name = reward.GetObjectName();
            string num = reward.GetObjectNum();

            // テキストを報酬数テキストをセットする
            _rewardNameText.text = name;
            _rewardNumText.text = num;

            // The image stays transparent until the sprite arrives so that an empty or stale
            // sprite is not shown; the load callback turns it white to reveal the icon.
            _IconImage.color = Color.clear;
            // アセット画像を読み込みセットする
            StartCoroutine(reward.LoadAsset((asset) =>
            {
                _IconImage.sprite = asset;
                _IconImage.color = Color.white;

            }, false));
        }
    }
}

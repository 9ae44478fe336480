/*
 * Shows one character's four totals (shoot, dribble, pass, defense), looked up by id in the global
 * character list, and opens a separate status window from the detail button. The button handler
 * plays the confirm sound and then activates the window object. This class only opens that window
 * and never hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using Allavo.Domain.Core;
using Allavo.Domain.Chara;
using Allavo.Data.Master;
using Amazing;
using Amazing.Audio;

namespace Allavo.View.ClubMember
{
    internal class ClubMemberStatusView : MonoBehaviour
    {
		[SerializeField]
		private GameObject _statusWindowObj;

		#region ステータス表示関係

		/// <summary>
		/// 攻撃力テキスト
		/// </summary>
		[SerializeField]
        UnityEngine.UI.Text _shootText;

		/// <summary>
		/// ドリブルテキスト
		/// </summary>
		[SerializeField]
        UnityEngine.UI.Text _dribbleText;

		/// <summary>
		/// パステキスト
		/// </summary>
		[SerializeField]
        UnityEngine.UI.Text _passText;

		/// <summary>
		/// 守備力テキスト
		/// </summary>
		[SerializeField]
        UnityEngine.UI.Text _defenseText;

		#endregion

        /// <summary>
        /// 表示更新
        /// </summary>
        public void UpdateView(int charaId)
        {
            // The character is fetched again on every call, so the texts show the list's values as
            // they are at that moment.
            Domain.Chara.Chara chara = GlobalData.Instance.CharaList.GetChara(charaId);
            _shootText.text = chara.Shoot.ToString();
            _dribbleText.text = chara.Dribble.ToString();
            _passText.text = chara.Pass.ToString();
            _defenseText.text = chara.Defense.ToString();
        }

		public void OnClickStatusDetailButton()
		{
			AudioManager.Instance.PlaySE( (int)AudioInfo.SE.OK );

			ShowStatusWindow();
		}

		public void ShowStatusWindow()
		{
			_statusWindowObj.SetActive( true );
		}
    }
}

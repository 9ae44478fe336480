/*
 * Shows a kizuna value in a partner list row. The value is either a character's costume kizuna or
 * the kizuna between two characters, with any added amount on a second line. The four-argument
 * overload hands off to the three-argument one when the target id is -1. Passing isAnimation as
 * false forces the canvas group's alpha to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using Allavo.Domain.Core;
using Allavo.Data.Master;
using Amazing;

namespace Allavo.View.ClubMember
{
    /// <summary>
    /// パートナー選択リスト用のキズナViewクラス
    /// </summary>
    public class PartnerStatusAllavoView : MonoBehaviour
    {
        [SerializeField]
        private Text _titleText;
        [SerializeField]
        private string _defaultTitleStr = string.Empty;      // サッカー部

        [SerializeField]
        private Text _valueText;

        private CanvasGroup _group;

        private Domain.Chara.Chara _chara;

		/// <summary>
		/// 表示更新
		/// </summary>
		/// <param name="charaId">キャラID</param>
		/// <param name="addAllavo">キズナ加算値</param>
		/// <param name="isAnimation">アニメーションを行うならtrue</param>
        public void UpdateView( int charaId, int addAllavo, bool isAnimation = true )
        {
			// An id of 0 or below leaves every text unchanged.
			if( charaId <= 0 ) return;

            if( !isAnimation )
            {
                // The canvas group is looked up once and cached; if there is none, the alpha step
                // is skipped.
                if (_group == null) _group = this.GetComponent<CanvasGroup>();
				if ( _group != null ) _group.alpha = 1.0f;
            }

			_chara = GlobalData.Instance.CharaList.GetChara( charaId );
			
			if ( _titleText != null )
			{
                MasterCostumeRecord costumeRecord = MasterDataManager.Instance.MasterCostume.Find( _chara.Costume.CostumeId );
                // The title is the default string, a line break, and then the costume name in
                // parentheses.
                _titleText.text = _defaultTitleStr + "\n(" + costumeRecord.name + ")";
            }
			
            if (addAllavo == 0)
            {
			    _valueText.text = _chara.Costume.Allavo + string.Empty;
            }
			else
			{
				// For example, kizuna 40 with an add of 5 shows "40" and "(+5)" on the next line;
				// an add of zero shows only the value.
				_valueText.text = _chara.Costume.Allavo + "\n(+" + addAllavo + ")";
			}
            
        }
		public void UpdateView( int charaId, int targetId, int addAllavo, bool isAnimation = true )
		{
			if( targetId == -1 ) {
				// This call leaves out isAnimation, so the default true applies and alpha is not
				// forced on this path.
				UpdateView( charaId, addAllavo );
				return;
			}
			
			if( !isAnimation )
			{
				if (_group == null) _group = this.GetComponent<CanvasGroup>();
				if ( _group != null ) _group.alpha = 1.0f;
			}
			
			// The pair value comes from the global kizuna list in the order (charaId, targetId);
			// the title text is not touched on this path.
			int allavoValue = GlobalData.Instance.CharaAllavoList.GetAllavo( charaId, targetId );

			if (addAllavo == 0)
			{
				_valueText.text = allavoValue + string.Empty;
			}
			else
			{
				_valueText.text = allavoValue + "\n(+" + addAllavo + ")";
			}
		}
	}
}

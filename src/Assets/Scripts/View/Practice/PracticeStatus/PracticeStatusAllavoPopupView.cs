/*
 * Builds a one-line message from a practice result and shows it on a band info bar. The opening
 * phrase depends on how many people took part, and the gained amount is appended after it. The bar
 * is created from a prefab on first use and reused afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Practice;
using Allavo.View.Common;

namespace Allavo.View.Practice
{
	/// <summary>
	/// 練習ステータスキズナ描画.
	/// </summary>
	class PracticeStatusAllavoPopupView : MonoBehaviour {
		/// <summary>情報バープレハブ.</summary>
		[SerializeField] private GameObject _bandInfoBarPrefab;
		/// <summary>情報バー.</summary>
		private BandInfoBar _bandInfoBar;

		/// <summary>表示更新.</summary>
		public void UpdateView(PracticeExecute practiceExecute, List<int> charaIdList)
		{
			// 情報バー
			string infoString = "";
			// There are three cases by NumberPeople: exactly 1, exactly 2, and anything else,
			// including 0 or more than 2, which takes the last phrase.
			if (practiceExecute.NumberPeople == 1) {
				infoString += "監督とのキズナが";
			} else if (practiceExecute.NumberPeople == 2) {
				infoString += "ふたりのキズナが";
			} else {
				infoString += "それぞれのキズナが";
			}
			
			infoString = infoString + practiceExecute.AddAllavo.ToString() + "深まりました";
			this.StartCoroutine(this.InstantiatebandInfoBar(infoString));
		}
		
		/// <summary>情報バーの生成.</summary>
		private IEnumerator InstantiatebandInfoBar(string infoMessage)
		{
			// The bar is instantiated once and cached, so later calls only replace its text. After
			// creation one frame passes before the text is set and the bar is shown.
			if (this._bandInfoBar == null) {
				GameObject infoBarObj = Instantiate(this._bandInfoBarPrefab);
				infoBarObj.transform.SetParent(this.transform);
				RectTransform rectTransform = infoBarObj.GetComponent<RectTransform>();
				rectTransform.localScale = Vector3.one;
				rectTransform.sizeDelta = new Vector2(1024f, 1024f);
				this._bandInfoBar = infoBarObj.GetComponent<BandInfoBar>();
				yield return null;
			}
			
			// 情報バー描画
			this._bandInfoBar.SetInfoText(infoMessage);
			this._bandInfoBar.ShowBandInfoBar();
			this.gameObject.SetActive(true);
		}
	}
}

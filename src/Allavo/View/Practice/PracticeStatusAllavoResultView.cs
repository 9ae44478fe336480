/*
 * Fills the bond result panel: as many character slots as both the id list and _charaViews allow,
 * then the bond value slots chosen by that count. Display shows the first charaNum character views
 * and asks GetAllavo for each value slot. A slot whose value is -1 is hidden, and every shown slot
 * carries the same "+N" gain when it is positive. One character's value comes from the global
 * character list; pair values come from the pair bond list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Allavo.Domain.Core;

namespace Allavo.View.Practice
{
	/// <summary>
	/// キズナ結果の表示. ひとりなら監督とのキズナ、ふたり以上ならそれぞれの組のキズナ.
	/// </summary>
	public class PracticeStatusAllavoResultView : MonoBehaviour {
		/// <summary>キャラ表示（最大3人）.</summary>
		[SerializeField] private PracticeStatusAllavoResultCharaView[] _charaViews;
		/// <summary>キズナ値（ひとり:監督と / ふたり:1-2 / 3人:1-2, 2-3, 1-3）.</summary>
		[SerializeField] private Text[] _allavoTexts;
		/// <summary>
		/// Read by the same index as _allavoTexts, so it must be at least as long.
		/// </summary>
		[SerializeField] private Text[] _addAllavoTexts;

		/// <summary>練習の結果. 加算値を添えて表示.</summary>
		public void Display(List<int> charaIdList, int addAllavo)
		{
			// Extra ids beyond the number of character slots are ignored.
			int charaNum = Mathf.Min(charaIdList.Count, this._charaViews.Length);
			for (int i = 0; i < this._charaViews.Length; i++) {
				bool isActive = i < charaNum;
				this._charaViews[i].gameObject.SetActive(isActive);
				if (isActive) {
					this._charaViews[i].Display(charaIdList[i]);
				}
			}
			for (int i = 0; i < this._allavoTexts.Length; i++) {
				int allavo = this.GetAllavo(charaIdList, charaNum, i);
				this._allavoTexts[i].gameObject.SetActive(allavo >= 0);
				this._addAllavoTexts[i].gameObject.SetActive(allavo >= 0);
				this._allavoTexts[i].text = allavo.ToString();
				this._addAllavoTexts[i].text = addAllavo > 0 ? "+" + addAllavo : string.Empty;
			}
			this.gameObject.SetActive(true);
		}

		/// <summary>試合に出たキャラのキズナ.</summary>
		public void DisplaySoccerResult(List<int> charaIdList)
		{
			// Passes a gain of 0, so no "+N" is shown for match results.
			this.Display(charaIdList, 0);
		}

		public void Hide()
		{
			this.gameObject.SetActive(false);
		}

		/// <summary>表示欄ごとのキズナ値. 表示しない欄は-1.</summary>
		private int GetAllavo(List<int> charaIdList, int charaNum, int index)
		{
			GlobalData globalData = GlobalData.Instance;
			if (charaNum == 1) {
				return index == 0 ? globalData.CharaList.GetChara(charaIdList[0]).Costume.Allavo : -1;
			}
			if (charaNum == 2) {
				return index == 0 ? globalData.CharaAllavoList.GetAllavo(charaIdList[0], charaIdList[1]) : -1;
			}
			// With three or more characters, only the first three are paired. Slot 0 pairs
			// characters 0 and 1, slot 1 pairs 1 and 2, and slot 2 pairs 0 and 2.
			if (charaNum >= 3 && index < 3) {
				int first = index == 2 ? 0 : index;
				int second = index == 2 ? 2 : index + 1;
				return globalData.CharaAllavoList.GetAllavo(charaIdList[first], charaIdList[second]);
			}
			// Also reached with no characters, or for slots past what the count uses, which hides
			// them.
			return -1;
		}
	}
}

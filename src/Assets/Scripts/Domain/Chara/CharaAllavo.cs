/*
 * Holds per-pair allavo values between two characters and turns them into a stat bonus. Each
 * CharaAllavo is one ordered (charaId, targetCharaId) pair with its value. The list replaces a
 * pair in place when an update for the same ordered pair arrives, and appends it otherwise. Pair
 * lookups put the smaller id first, so pairs are expected to be stored that way.
 */
using UnityEngine;
using System.Collections.Generic;
using Amazing;

using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Chara;

namespace Allavo.Domain.Chara {
	public class CharaAllavo {

		private CharaAllavoResponse _charaAllavo;

		public CharaAllavo (CharaAllavoResponse charaAllavo) {
			_charaAllavo = charaAllavo;
		}

		public int CharaId {
			get { return _charaAllavo.charaId; }
		}

		public int TargetCharaId {
			get { return _charaAllavo.targetCharaId; }
		}

		public int Allavo {
			get { return _charaAllavo.allavo; }
		}

		/// <summary>
		/// Order-sensitive: (5, 12) does not match a record stored as (12, 5).
		/// </summary>
		public bool IsMatch(int charaId ,int targetCharaId){
			return (this.CharaId == charaId && this.TargetCharaId == targetCharaId);
		}
	}

	public class CharaAllavoList {

		/// <summary>
		/// Divisor for the bonus: every 10 allavo points give 1 stat point.
		/// </summary>
		private const int _normParamaterUp = 10;
		private const int _upParamater = 1;
		private List<CharaAllavo> _charaAllavoList = new List<CharaAllavo> ();

		public CharaAllavoList (CharaAllavoResponse[] charaKizunas) {

			_charaAllavoList = new List<CharaAllavo> ();
			for (int i = 0; i < charaKizunas.Length; i++) {
				_charaAllavoList.Add (new CharaAllavo (charaKizunas [i]));
			}
		}

		/// <summary>
		/// Matches on the exact ordered pair from the response, then replaces that entry or appends
		/// a new one.
		/// </summary>
		public void UpdateCharaAllavo (CharaAllavoResponse charaAllavoResponse) {

			var charaAllavo = new CharaAllavo (charaAllavoResponse);

			for (int i = 0; i < _charaAllavoList.Count; i++) {

				if (_charaAllavoList [i].IsMatch (charaAllavoResponse.charaId, charaAllavoResponse.targetCharaId)) {
					_charaAllavoList [i] = charaAllavo;
					return;
				}
			}		
			_charaAllavoList.Add (charaAllavo);

		}

		public void UpdateCharaKizunas (List<CharaAllavoResponse> charaAllavoResponses ) {
			for (int i = 0; i < charaAllavoResponses.Count; i++) {
				UpdateCharaAllavo (charaAllavoResponses [i]);
			}
		}

		/// <summary>
		/// Swaps so the smaller id comes first; for example, GetAllavo(12, 5) searches for (5, 12).
		/// Returns 0 when no such pair is stored.
		/// </summary>
		public int GetAllavo (int charaId ,int targetId) {
			if (charaId > targetId) {
				int tmp = charaId;
				charaId = targetId;
				targetId = tmp;
			}
			for (int i = 0; i < _charaAllavoList.Count; i++) {

				if (_charaAllavoList [i].IsMatch (charaId, targetId)) {
					return _charaAllavoList [i].Allavo;
				}
			}	
			return 0;
		}

		/**
		 * @breif キャラの絆ボーナスを合計する
		 */
		public int GetCharaStatusUpValue (int charaId) {

			int value = 0;
			// Counts every pair in which the character appears on either side. Each pair is
			// converted by integer division by 10 before the float cast, so allavo 57 and 34 give
			// 5 + 3 = 8, not 9.
			for (int i = 0; i < _charaAllavoList.Count; i++) {
				if (_charaAllavoList [i].CharaId == charaId || _charaAllavoList [i].TargetCharaId == charaId) {
					value += GetStatusUpValue (_charaAllavoList [i].Allavo);
				}
			}

			return value;
		}

		/**
		 * @breif 絆からボーナス値を算出する
		 */
		private int GetStatusUpValue(int allavo) {
			
			// 1%Up(10パラメータUp)算出式  小数点以下切り捨て(パラメータは整数値だから)
			int value = Mathf.FloorToInt ((float)(allavo / _normParamaterUp));

			return value;

		}
	
	}
}

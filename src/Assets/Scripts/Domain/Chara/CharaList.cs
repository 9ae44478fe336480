/*
 * Keeps the player's characters as a list of Chara objects and mirrors their ids into PlayerPrefs.
 * An update replaces the entry with the same id in place; a new character is appended, the list is
 * re-sorted by ascending id and the saved id list is rewritten. The other update methods find the
 * character by id and ask it to re-read its costume, map or item status from global data.
 */
using Amazing;
using Allavo.Domain.Core;
using Allavo.Data.Master;
using Allavo.Infrastructure.WebAPI.Chara;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.Domain.Chara {
	public class CharaList {
		
		private List<Chara> _charas = new List<Chara> ();

		/// <summary>
		/// Keeps the response order; sorting happens only when UpdateChara appends.
		/// </summary>
		public CharaList (CharaResponse[] charas) {

			_charas = new List<Chara> ();

			for(int i = 0 ; i < charas.Length ; i++){
				Chara chara = new Chara (charas[i]);
				_charas.Add (chara);
			}

			SetCharaListPlayerPrefs ();
		}

		public void UpdateChara (CharaResponse chara) {

			var _chara = new Chara (chara);
			for (int i = 0; i < _charas.Count; i++) {

				// A replacement keeps the position and the set of ids unchanged, so neither the
				// sort nor the PlayerPrefs write is needed.
				if (_charas [i].CharaId == chara.charaId) {
					_charas [i] = _chara;
					return;
				}
			}
			_charas.Add (_chara);
			_charas.Sort (delegate(Chara a, Chara b) {
				return a.CharaId - b.CharaId;
			});

			// 所持キャラ確認用
			SetCharaListPlayerPrefs();
		}

		public void UpdateCharas (CharaResponse[] charas) {

			// A null array is ignored; an empty one changes nothing.
			if (charas == null) {
				return;
			}

			int count = charas.Length;

			for (int i = 0; i < count; i++) {
				UpdateChara (charas [i]);
			}
		}

		public void UpdateCostume (int costumeId) {

			// The owning character id is the costume id divided by 10000; for example, 1230405
			// belongs to character 123.
			var costumeIdDeconstruction = new CostumeId (costumeId);

			for (int i = 0; i < _charas.Count; i++) {

				if (_charas [i].CharaId == costumeIdDeconstruction.CharaId) {

					// Only the costume the character currently wears is refreshed; any other
					// costume id is ignored, and the search stops at the owning character either
					// way.
					if (_charas [i].CostumeId == costumeId) {
						_charas [i].UpdateCostume (costumeId);
					}

					return;
				}
			}
		}

		public void UpdateAllavoMapCharaStatus (int charaId) {

			for (int i = 0; i < _charas.Count; i++) {

				if (_charas [i].CharaId == charaId) {

					_charas [i].UpdateAllavoMapCharaStatus ();
					return;
				}
			}
		}

		public void UpdateItemStatus (int charaId) {

			for (int i = 0; i < _charas.Count; i++) {

				if (_charas [i].CharaId == charaId) {

					_charas [i].UpdateItemStatus ();
					return;
				}
			}
		}

		/// <summary>
		/// Returns the internal list, so changes made by callers affect this object.
		/// </summary>
		public List<Chara> GetCharas () {
			return _charas;
		}

		public Chara GetChara (int id) {
			for (int i = 0; i < _charas.Count; i++) {

				if (_charas [i].CharaId == id) {
					return _charas [i];
				}
			}
			return null;
		}

		/**
		 * 所持キャラ確認用
		 * PlayerPrefsにcharaId一覧を保存しておけば、UnityEditorでプレイヤー情報なしでダイアログを作れる
		 */
		private void SetCharaListPlayerPrefs() {

			// Writes the ids joined by commas under POSSESSION_CHARA_LIST, for example "1,2,5"; an
			// empty list writes an empty string.
			string[] charaIdStrings = new string[_charas.Count];
			for (int i = 0; i < _charas.Count; i++) {
				charaIdStrings [i] = _charas [i].CharaId.ToString ();
			}
	
			string charaIds = string.Join (",",charaIdStrings);

			if (PlayerPrefs.HasKey ("POSSESSION_CHARA_LIST")) {
				PlayerPrefs.DeleteKey ("POSSESSION_CHARA_LIST");
			}

			PlayerPrefs.SetString ("POSSESSION_CHARA_LIST", charaIds);	

		}

		public bool IsChara(int charaId) {

			for (int i = 0; i < _charas.Count; i++) {
				if (_charas [i].CharaId == charaId) {
					return true;
				}
			}
			return false;
		}
	}
		
}

/*
 * Describes one manga cut-in scene. The scene is built either from a server SoccerMangaResponse
 * or, with the no-argument constructor, as a locally generated punching scene with random
 * characters. Both constructors end by calling parseResponseData. It groups character ids by
 * affiliation and then by relation, so accessors can find who stands in each role. MangaSceneName
 * joins the type name with the failure flag, kind and variation to form the scene name to load.
 * The nested classes hold that two-level grouping.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Soccer;
using Allavo.Domain.Soccer;
using Allavo.View.Soccer;

namespace Allavo.Domain.Soccer {
	public class SoccerManga {
		private SoccerMangaResponse _soccerManga;
		/// <summary>
		/// Maps affiliation to its relation dictionary, and each relation to a list of character
		/// ids. It is filled only by parseResponseData, which both constructors call.
		/// </summary>
		private Dictionary<int, SoccerMangAffiliationByPlayer> _affiliationByDic;

		public SoccerManga(SoccerMangaResponse soccerManga) {
            _soccerManga = soccerManga;
			parseResponseData();
        }

		/// <summary>終了時のマンガ使用者作成用コンストラクタ</summary>
		public SoccerManga() {
			// The generated scene is fixed: punching type, success, kind 1, no variation, white
			// ground, line placement and no waza.
			SoccerMangaResponse sm = new SoccerMangaResponse();
			sm.mangaType = (int)SoccerMangaImage.MangaType.PUNCHING;
			sm.isFailed = 0;
			sm.kind = 1;			// 1固定
			sm.variation = 0;		// 差分が無い場合は0

			sm.groundType = (int)SoccerMangaImage.Ground.WHITE;		// 白固定
			sm.placeType = (int)SoccerMangaImage.Place.ON_LINE;	// 縦ラインに置く前提(数値自由）

			sm.wazaId = 0;
			sm.charaDataList = new List<SoccerMangaPlayerResponse>();

			// 人側のキャラ
			int[] tekichara = { 1,2,3,4,5,6,7,8,9,10 };   //モブキャラ
			// 味方キャラ
			int[] humanchara = { 1,2,3,4,5,6,7,8,9,10 };
			// 敵側のモブキャラ
			int[] mobchara = { 10000, 10012 };	//モブキャラ向き

			// ランダム配置
			int randomChara = UnityEngine.Random.Range(0, 10);
			// Random.Range with int bounds excludes the maximum, so both picks fall in 0 to 9 and
			// index the ten-entry arrays.
			int randomFriend = UnityEngine.Random.Range(0, 10);
			// 0 or 1, choosing one of the two mob ids.
			int lookRate = UnityEngine.Random.Range(0, 2);

			// 【重複回避】
			// 人と味方が同じキャラをしないようにする
			if (randomChara == randomFriend) {
				// Equal picks move the friend to the next index, wrapping past the end. For
				// example, both 4 gives friend index 5, and both 9 gives 0. Both arrays hold the
				// same ids, so this keeps the friend and the human different characters.
				randomFriend = randomChara + 1;
				if (randomFriend >= humanchara.Length) {
					randomFriend = 0;
				}
			}

			// キャラクター情報.
			for (int index = 0; index < (int)SoccerMangaImage.CharacterPlace.MAX_NUM; index++) {
				// One entry is added for each place index below MAX_NUM. An index that matches no
				// case still adds an entry with default field values.
				SoccerMangaPlayerResponse charData = new SoccerMangaPlayerResponse();
				// 味方キャラ、敵（男、女）の決定
				switch (index) {
				case (int)SoccerMangaImage.CharacterPlace.FRIEND:
					// The friend and the human are both placed under the USER affiliation, split
					// by relation.
					charData.charaId = humanchara[randomFriend];
					charData.affiliation = (int)SoccerMangaImage.Affiliation.USER;
					charData.relation = (int)SoccerMangaImage.PlayerType.FRIEND;
					break;
				case (int)SoccerMangaImage.CharacterPlace.HUMAN:
					charData.charaId = tekichara[randomChara];
					charData.affiliation = (int)SoccerMangaImage.Affiliation.USER;
					charData.relation = (int)SoccerMangaImage.PlayerType.HUMAN;
					break;
				case (int)SoccerMangaImage.CharacterPlace.ENEMY_MALE:
					// 敵側はモブキャラ
					charData.charaId = mobchara[lookRate];
					charData.affiliation = (int)SoccerMangaImage.Affiliation.ENEMY;
					charData.relation = (int)SoccerMangaImage.PlayerType.ENEMY_MALE;
					break;
				case (int)SoccerMangaImage.CharacterPlace.ENEMY_FEMALE:
					// 敵側はモブキャラ
					charData.charaId = mobchara[lookRate];
					charData.affiliation = (int)SoccerMangaImage.Affiliation.ENEMY;
					charData.relation = (int)SoccerMangaImage.PlayerType.ENEMY_MALE;
					break;
				}
				sm.charaDataList.Add(charData);
			}
			_soccerManga = sm;
			parseResponseData();
		}

        /// <summary> マンガデータ取得(エッジ付ズレ防止対策) </summary>
        /// 黒すじが入ってるバージョンがあるのでJson通りにつなげられない
        public string MangaSceneName {
            get {
                string sceneName = MangaSceneTypeName;
                // For example, PUNCHING with isFailed 0, kind 1 and variation 0 gives
                // "Punching_010".
                sceneName += "_" + _soccerManga.isFailed;
                sceneName += "" + _soccerManga.kind;
				sceneName += "" + _soccerManga.variation;
                return sceneName;
            }
        }

        public string MangaSceneTypeName {
            get {
                // A mangaType not listed here leaves an empty name, so MangaSceneName then begins
                // with "_".
                string sceneName = string.Empty;
                switch (_soccerManga.mangaType) {
                    case (int)SoccerMangaImage.MangaType.TYPE_PASS:
                        sceneName = "Pass";
                        break;
                    case (int)SoccerMangaImage.MangaType.TYPE_SHOOT:
                        sceneName = "Shoot";
                        break;
                    case (int)SoccerMangaImage.MangaType.TYPE_DRIBBLE:
                        sceneName = "Dribble";
                        break;
                    case (int)SoccerMangaImage.MangaType.CATCH:
                        sceneName = "Catch";
                        break;
                    case (int)SoccerMangaImage.MangaType.PUNCHING:
                        sceneName = "Punching";
                        break;
                    case (int)SoccerMangaImage.MangaType.DRIBBLE_CUT:
                        sceneName = "Dribblecut";
                        break;
                    case (int)SoccerMangaImage.MangaType.PASS_CUT:
                        sceneName = "Passcut";
                        break;
                }
                return sceneName;
            }
        }

		public int GroundType { get { return _soccerManga.groundType; } }		// 地面情報
        public int PlaceType { get { return _soccerManga.placeType; } }		// 設置情報
		public int WazaId { get { return _soccerManga.wazaId; } }              // 使用技ID

		/// <summary>
		/// These lookups throw KeyNotFoundException when no character in the list had that
		/// affiliation.
		/// </summary>
		public SoccerMangAffiliationByPlayer AffiliationNoneData { get { return _affiliationByDic[(int)SoccerMangaImage.Affiliation.NONE]; } }
		public SoccerMangAffiliationByPlayer AffiliationUserData { get { return _affiliationByDic[(int)SoccerMangaImage.Affiliation.USER]; } }
		public SoccerMangAffiliationByPlayer AffiliationEnemyData { get { return _affiliationByDic[(int)SoccerMangaImage.Affiliation.ENEMY]; } }

        public int IsFailed { get { return _soccerManga.isFailed; } }         // 技成功or失敗

        public Dictionary<int, SoccerMangaPlayer> getAffiliationByPlayerList(SoccerMangaImage.Affiliation affiliation) {
            // Returns the relation dictionary for that affiliation. It throws under the same
            // condition as the properties above.
            return _affiliationByDic[(int)affiliation].relationByDic;
        }

        #region private
        /// <summary> ResponseData作成 </summary>
        void parseResponseData() {
			// The dictionary is rebuilt from scratch each time this runs.
			_affiliationByDic = new Dictionary<int, SoccerMangAffiliationByPlayer>();

            //キャラはDictionaryで保持しているので(配置データをDictionaryに落とし込む)
            for (int dataCount = _soccerManga.charaDataList.Count, count = 0; count < dataCount; count++) {
                int affiliation = _soccerManga.charaDataList[count].affiliation;
                int relation = _soccerManga.charaDataList[count].relation;
				int charaId = _soccerManga.charaDataList[count].charaId;

				// The first character seen with an affiliation creates the affiliation entry
				// together with its first relation list.
				if (!_affiliationByDic.ContainsKey(affiliation)) {	// 所属がなければ追加
					SoccerMangAffiliationByPlayer sm = new SoccerMangAffiliationByPlayer();
					sm.relationByDic = new Dictionary<int, SoccerMangaPlayer>();
					SoccerMangaPlayer smp = new SoccerMangaPlayer();
					smp.charaIdList = new List<int>();
					smp.charaIdList.Add(charaId);
					sm.relationByDic.Add(relation, smp);    // キャラ追加
					_affiliationByDic.Add(affiliation, sm);     // 所属、キャラを追加
				} else {
					if (	//関係が無いかどうか	
						!_affiliationByDic[affiliation].relationByDic.ContainsKey(relation)) {
						SoccerMangaPlayer smp = new SoccerMangaPlayer();
						smp.charaIdList = new List<int>();
						smp.charaIdList.Add(charaId);
						_affiliationByDic[affiliation].relationByDic.Add(relation, smp);
					} else {	// 関係があればそのデータにキャラを追加
						// Characters with the same affiliation and relation are appended in list
						// order. For example, two USER/FRIEND entries with ids 3 and 7 give a
						// single list [3, 7].
						_affiliationByDic[affiliation].relationByDic[relation].charaIdList.Add(charaId);
					}
				}
            }
        }
        #endregion //private

        public class SoccerMangAffiliationByPlayer {
            public Dictionary<int, SoccerMangaPlayer> relationByDic;   //所属
        }

        public class SoccerMangaPlayer {
            /// <summary>
            /// Attack takes its value from RelationType.Main.
            /// </summary>
            public enum PlayerType { Attack = SoccerMangaImage.RelationType.Main }	//攻撃するキャラの続柄
            public List<int> charaIdList;   //配置キャラ群
        }

    }
}

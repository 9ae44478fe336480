/*
 * Preloads character icon images for every character in every team. PreLoadAsset first collects
 * unique character IDs from each team's starting and bench lists. It then requests an icon for
 * each positive ID and yields once per frame until every request has called back.
 */
using System.Collections;
using System.Collections.Generic;

using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Team;
using Amazing.Unity;

using UnityEngine;

namespace Allavo.View.Chara
{
	/// <summary>
	/// チームアセット事前読み込みのクラスです.
	/// </summary>
	public class TeamAssetPreLoad
	{
		//===================================================
		//!	Private
		//===================================================
		Dictionary<string, Sprite> _assetDictionary = new Dictionary<string, Sprite>();
		
		public TeamAssetPreLoad() {
		}

		public Dictionary<string, Sprite> GetAssetDictionary() {
			return _assetDictionary;
		}

		/// <summary>
		/// 非同期を使って、アセットを事前読み込みする.
		/// </summary>
		/// <returns>事前読み込みのコルーチン.</returns>
		public IEnumerator PreLoadAsset() {
			// One list is shared across all teams, so a character in several teams is requested
			// once.
			List<int>	charaIdList = new List<int>();
			List< Team > teams = GlobalData.Instance.TeamList.GetTeams();
			for( int i = 0; i < teams.Count; i++ ) {
				GetTeamInCharaId( teams[ i ], ref charaIdList );
			}

			int loadCounter		= 0;
			int loadedCounter	= 0;
			for( int i = 0; i < charaIdList.Count; i++ ) {
				// IDs of zero or less are skipped and not counted, so they are never waited for.
				if( charaIdList[i] <= 0 ) {
					continue;
				}

				loadCounter++;
				// The callback only counts completions; the loaded sprite itself is not kept here.
				GameAssetManager.Instance.LoadCharaIconImage(charaIdList[i], (Sprite asset) => {
					loadedCounter++;
				});
			}
			
			// Ends only when every requested load has called back.
			while( loadCounter > loadedCounter ) {
				yield return null;
			}
		}
		
		/// <summary>
		/// 事前読み込みするキャラIDを取得する
		/// </summary>
		/// <param name="team">チーム.</param>
		/// <param name="charaIdList">事前読み込みの対象のキャラIDが格納されたリスト.</param>
		private void GetTeamInCharaId( Team team, ref List<int> charaIdList ) {
			// Starting members are added before bench members, and duplicates already in the list
			// are skipped.
			List< int > memberIdList = team.MemberCharaIdList;
			List< int > benchIdList = team.BenchCharaIdList;
			
			//先発
			for( int i = 0; i < memberIdList.Count; i++ ) {
				int	memberId = memberIdList[ i ];
				if( false == charaIdList.Contains( memberId ) ) {
					charaIdList.Add( memberId );
				}
			}
			//控え
			for( int i = 0; i < benchIdList.Count; i++ ) {
				int	memberId = benchIdList[ i ];
				if( false == charaIdList.Contains( memberId ) ) {
					charaIdList.Add( memberId );
				}
			}
		}
	}
}

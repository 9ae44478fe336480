/*
 * Read-only wrapper over one help-defender response. Each property returns one response field
 * unchanged, and the response is fixed at construction.
 */
using Allavo.Infrastructure.WebAPI.SoccerGame;

namespace Allavo.Domain.SoccerGame {
	/// <summary>
	/// ディフェンスのヘルプデータ.
	/// </summary>
	public class DefenseHelpCharaData {
		public DefenseHelpCharaData(SoccerGameDefenseHelpResponse help) {
			_defenseHelp = help;
		}

		#region 機能
		public int HelpCharaId { get { return _defenseHelp.helpCharaId; } }			// ヘルプキャラID
		public int HelpDefenseStatus { get { return _defenseHelp.helpDefenseStatus; } }	// ヘルプキャラ防御ステータス
		public int HelpWazaId { get { return _defenseHelp.helpWazaId; } }					// 使用技
		/// <summary>
		/// This is a percentage, passed through without any scaling.
		/// </summary>
		public int HelpZoneScaleUpRate { get { return _defenseHelp.helpZoneScaleUpRate; } }	// 能力補正値%
		#endregion

		private SoccerGameDefenseHelpResponse _defenseHelp;
	}
}

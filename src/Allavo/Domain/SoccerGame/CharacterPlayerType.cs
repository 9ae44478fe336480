namespace Allavo.Domain.SoccerGame {
	/// <summary>
	/// ミニゲームのアイコンの種類.
	/// </summary>
	public enum CharacterPlayerType {
		Enemy,
		Item,
		Player,
	}
}

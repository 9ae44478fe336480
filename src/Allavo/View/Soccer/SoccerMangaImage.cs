/*
 * Marks a UI Image in a soccer manga panel with the kind of picture it shows, and works out the
 * numeric image ID for it. The public fields set in the inspector choose where the ID comes from.
 * For characters, getImageId takes the player list of the chosen side, picks the relation slot,
 * and then takes a 1-based entry from its character ID list. For ground and venue it copies the
 * manga's types. getImageId also rebinds _myImage to the Image on the same GameObject, and the
 * result stays readable through ImageId.
 */
using UnityEngine;
using Amazing;
using Allavo.Domain.Team;
using Allavo.Domain.Core;



namespace Allavo.View.Soccer
{
    /// <summary>
    /// ソシャゲサッカー用イメージコンテンツ.[Image]は切替不可
    /// </summary>
    public class SoccerMangaImage : MonoBehaviour
    {
        //切替タイプ
        public SwitchType switchingImageType;
		//陣営
		public Affiliation affiliation;
		//タイプ番号
		public int characterTypeIndex;
		//続柄
		public RelationType relationType;

        //参照イメージ
        [SerializeField]
        private UnityEngine.UI.Image _myImage;
        //画像ID
        private int _imageId;
		// 差し替え画像のパス
		private string _changeImagePath = string.Empty;


		/// <summary>
		/// 切替タイプ列挙
		/// </summary>
		public enum SwitchType
		{
			/// <summary>タイプ無し</summary>
			None = 0,
			/// <summary>キャラクター</summary>
			Character = 1,
			/// <summary>背景</summary>
			Bg = 2,
			/// <summary>エフェクト</summary>
			Effect = 3,
			/// <summary>FKDS</summary>
			Fkds = 4,
			/// <summary>グラウンド</summary>
			Ground = 5,
			/// <summary>会場</summary>
			Place = 6
		}
		/// <summary>
		/// 陣営列挙
		/// </summary>
		public enum Affiliation
		{
			/// <summary>未選択</summary>
			None = 0,
			/// <summary>自陣</summary>
			User = 1,
			/// <summary>敵陣</summary>
			Enemy = 2,
			/// <summary>
			/// The upper-case members are aliases with the same values, so Affiliation.USER ==
			/// Affiliation.User.
			/// </summary>
			NONE = None,
			USER = User,
			ENEMY = Enemy
		}
		/// <summary>
		/// 続柄
		/// </summary>
		public enum RelationType
		{
			/// <summary>指定なし</summary>
			None = 0,
			/// <summary>主人公</summary>
			Main = 1,
			/// <summary>ヒロイン</summary>
			Sub = 2,
			/// <summary>よしき</summary>
			Yoisho = 3,
			/// <summary>相手キャラ</summary>
			Enemy = 4
		}
		/// <summary>
		/// 漫画種別（SoccerMangaResponse.mangaType）
		/// </summary>
		public enum MangaType
		{
			/// <summary>
			/// Numbering starts at 1, so the later members run from 2 to 7 (TYPE_SHOOT is 2,
			/// PASS_CUT is 7).
			/// </summary>
			TYPE_PASS = 1,
			TYPE_SHOOT,
			TYPE_DRIBBLE,
			CATCH,
			PUNCHING,
			DRIBBLE_CUT,
			PASS_CUT
		}
		/// <summary>
		/// 地面（groundType、画像ID）
		/// </summary>
		public enum Ground
		{
			WHITE = 1
		}
		/// <summary>
		/// 会場（placeType、画像ID）
		/// </summary>
		public enum Place
		{
			ON_LINE = 1
		}
		/// <summary>
		/// キャラの配置
		/// </summary>
		public enum CharacterPlace
		{
			/// <summary>
			/// Numbering starts at 0, so MAX_NUM equals 4, the count of the placements before it.
			/// </summary>
			FRIEND,
			HUMAN,
			ENEMY_MALE,
			ENEMY_FEMALE,
			MAX_NUM
		}
		/// <summary>
		/// 配置キャラの続柄（SoccerMangaPlayerResponse.relation）
		/// </summary>
		public enum PlayerType
		{
			/// <summary>
			/// The values reuse the RelationType codes: HUMAN is 1, FRIEND is 2 and ENEMY_MALE is
			/// 4.
			/// </summary>
			HUMAN = RelationType.Main,
			FRIEND = RelationType.Sub,
			ENEMY_MALE = RelationType.Enemy
		}

		///<summary>
		///参照イメージゲッター
		///</summary>
		public UnityEngine.UI.Image MyImage
		{
			get { return _myImage; }
		}
		///<summary>
		///差し替え画像パスゲッター
		///</summary>
		public string ChangeImagePath
		{
			get { return _changeImagePath; }
		}
        ///<summary>
        ///画像IDゲッター
        ///</summary>
        public int ImageId
        {
            get { return _imageId; }
        }

        /// <summary>
        /// 参照イメージ登録
        /// </summary>
        /// <param name="entryImage">登録イメージ</param>
        public void entryMyImage(UnityEngine.UI.Image entryImage)
        {
            _myImage = entryImage;
        }
		/// <summary>
		/// 差し替え画像パスをセットする
		/// </summary>
		/// <param name="path">パス</param>
		public void setChangeImagePath(string path)
		{
			_changeImagePath = path;
		}

		/// <summary>
		/// 画像IDセット処理
		/// </summary>
		/// <param name="soccerManga">SoccerMangaObj</param>
		public int getImageId(Domain.Soccer.SoccerManga soccerManga)
        {
			// 仮置き、IDは絶対に1番目に読み込まれるようにしなければいけない
			_imageId = 1;
			// _imageId starts at 1, so Bg, Fkds, Effect and None leave the ID at 1. Only
			// Character, Ground and Place replace it.
			switch(switchingImageType)
			{
				case SwitchType.Character:
					var tempPlayer = soccerManga.getAffiliationByPlayerList(this.affiliation);
					var tempNo = (int)this.relationType;
					// The integer value of relationType indexes the player list directly; for
					// example, Sub (2) reads element 2.
					var tempCharaIdList = tempPlayer[tempNo].charaIdList;
                    // characterTypeIndex is 1-based, so a value of 1 reads the first character ID
                    // and the field must be at least 1.
                    _imageId = tempCharaIdList[this.characterTypeIndex - 1];
                    //GKの場合は画像の特別な参照処理
                    if (affiliation == Affiliation.User)
                    {
                        int teamId = GlobalData.Instance.StoryUser.SelectTeamId;
                        Team team = GlobalData.Instance.TeamList.GetTeamByTeamId(teamId);
                        if (team.IsGK(_imageId))
                        {
                            // For characters getFillZeroDig returns 9, so the offset is 10^8 + 1 =
                            // 100000001, and a keeper ID of 123 becomes 100000124. The offset is
                            // applied only on the user's side, and only when the selected team
                            // reports the ID as a goalkeeper.
                            int imageIdDiff = Mathf.RoundToInt(Mathf.Pow(10, getFillZeroDig() - 1)) + 1;
                            _imageId = _imageId + imageIdDiff;
                        }
                    }
					break;
				//---ここから下は参照順注意
				case SwitchType.Bg:
					break;
				case SwitchType.Ground:
					_imageId = soccerManga.GroundType;
					break;
				case SwitchType.Place:
					_imageId = soccerManga.PlaceType;
					break;
				case SwitchType.Fkds:
					break;
			}

			// Runs for every switch type and replaces any inspector-assigned _myImage with the
			// Image component on this GameObject.
			entryMyImage(GetComponent<UnityEngine.UI.Image>());
			return _imageId;
        }

		/// <summary>
		/// Returns the digit width for each switch type: 9 for Character and 3 for every other
		/// type, including None and Effect, which have no case.
		/// </summary>
		public int getFillZeroDig()
		{
			var dig = 3;
			switch(switchingImageType)
			{
				case SwitchType.Character:
					dig = 9;
					break;
				case SwitchType.Bg:
					break;
				case SwitchType.Ground:
					break;
				case SwitchType.Place:
					break;
				case SwitchType.Fkds:
					break;
			}
			return dig;
		}

        /// <summary>
        /// Sets the ID directly without going through getImageId. A later getImageId call resets
        /// it, to 1 for Fkds.
        /// </summary>
        public void setFkdsImageId(int id)
        {
            _imageId = id;
        }
    }
}

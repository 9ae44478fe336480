/*
 * Fills a profile panel for one character id from master profile data. The description is
 * rewrapped line by line, and the name, kana and voice actor come next. Coded fields such as
 * school, blood type, hand and foot are turned into text by CharaProfile helpers. Then thirteen
 * optional rows are hidden and shown again only when the master returns a non-null string, and all
 * but the color row grow their LayoutElement height through SetAreaHeight. SetShowDetails sets
 * which detail objects are active by their order in _charaDetailObjects.
 */
using UnityEngine;
using Amazing.Unity;
using UnityEngine.UI;
using Allavo.Domain.Core;
using Allavo.Domain.Chara;
namespace Allavo.View.ClubMember
{
	internal class ClubMemberProfileView : MonoBehaviour
	{
		#region field
		[SerializeField]
		private Text _nameText;

		[SerializeField]
		private Text _nameKanaText;

		[SerializeField]
		private Text _voiceActorNameText;

		[SerializeField]
		private Text _descriptionText;

		[SerializeField]
		private Text _schoolText;

		[SerializeField]
		private Text _yearText;

		[SerializeField]
		private Text _heightText;

		[SerializeField]
		private Text _birthdayText;

		[SerializeField]
		private Text _constellationText;

		[SerializeField]
		private Text _bloodTypeText;

		[SerializeField]
		private Text _handText;

		[SerializeField]
		private Text _footText;

		[SerializeField]
		private Text _familyText;

		[SerializeField]
		private Text _hobbyText;

		[SerializeField]
		private Text _favoriteFoodText;

		[SerializeField]
		private Text _unfavoriteFoodText;

		[SerializeField]
		private Text _favoriteSubjectText;

		[SerializeField]
		private Text _unfavoriteSubjectText;

		[SerializeField]
		private Text _committeeText;

		[SerializeField]
		private Text _pocketMoneyUseText;

		[SerializeField]
		private Text _favoriteBookText;

		[SerializeField]
		private Text _favoriteMovieText;

		[SerializeField]
		private Text _favoriteMusicText;

		[SerializeField]
		private Text _favoriteColorText;

		[SerializeField]
		private Text _favoriteSpotText;

		[SerializeField]
		private LayoutElement _familyLayout;

		[SerializeField]
		private LayoutElement _hobbyLayout;

		[SerializeField]
		private LayoutElement _favoriteFoodLayout;

		[SerializeField]
		private LayoutElement _unFavoriteFoodLayout;

		[SerializeField]
		private LayoutElement _favoriteSubjectLayout;

		[SerializeField]
		private LayoutElement _unFavoriteSubjectLayout;

		[SerializeField]
		private LayoutElement _commuitteeLayout;

		[SerializeField]
		private LayoutElement _pocketMoneyUseLayout;

		[SerializeField]
		private LayoutElement _favoriteBookLayout;

		[SerializeField]
		private LayoutElement _favoriteMovieLayout;

		[SerializeField]
		private LayoutElement _favoriteMusicLayout;

		[SerializeField]
		private LayoutElement _favoriteSpotLayout;

		/// <summary>
		/// Ordered list used by SetShowDetails; everything after the object named AreaFoot gets
		/// deactivated.
		/// </summary>
		[SerializeField]
		private GameObject[] _charaDetailObjects;
		#endregion
		public void UpdateView(int charaId)
		{
			var master = Amazing.Singleton<MasterDataManager>.Instance.MasterCharaProfile;
			var descriptionStr = master.GetDescription(charaId);
			// Each line of the description is passed separately to LineBreakString with width 25
			// and rejoined with '\n' only between lines, so "A\nB" becomes wrapped A, a newline,
			// then wrapped B, with no trailing newline.
			var descriptionArray = descriptionStr.Split('\n');
			descriptionStr = string.Empty;
			for (var i = 0; i < descriptionArray.Length; i++)
			{
				var str = Amazing.StringUtility.LineBreakString(descriptionArray[i], 25);
				descriptionStr += str;
				if (i < descriptionArray.Length - 1)
				{
					descriptionStr += "\n";
				}
			}
			this._descriptionText.text = descriptionStr;
			var charaName = master.GetCharaName(charaId);
			this._nameText.text = charaName;
			var charaNameKana = master.GetCharaNameKana(charaId);
			this._nameKanaText.text = charaNameKana;
			var voiceActorName = master.GetVoiceActorName(charaId);
			this._voiceActorNameText.text = voiceActorName;


			// プロフィール
			// 学校
			var charaShool = master.GetCharaSchool(charaId);
			// School, constellation, blood type, hand and foot go through CharaProfile text
			// helpers; year and height only get a unit suffix.
			this._schoolText.text = CharaProfile.GetShoolText(charaShool);
			// 学年
			var charaYear = master.GetCharaYear(charaId);
			// For example, year 2 shows as "2年".
			this._yearText.text = $"{charaYear}年";
			// 身長
			var charaBirthday = master.GetCharaBirthday(charaId);
			this._birthdayText.text = charaBirthday;
			var charaHeight = master.GetCharaHeight(charaId);
			// For example, height 160 shows as "160cm".
			this._heightText.text = $"{charaHeight}cm";
			var constellation = master.GetCharaContellation(charaId);
			this._constellationText.text = CharaProfile.GetConstellationText(constellation);
			var bloodType = master.GetCharaBloodType(charaId);
			this._bloodTypeText.text = CharaProfile.GetBloodTypeText(bloodType);
			var hand = master.GetCharaHand(charaId);
			this._handText.text = CharaProfile.GetHandText(hand);
			var foot = master.GetCharaFoot(charaId);
			this._footText.text = CharaProfile.GetFootText(foot);

			// プロフィール見えるものを切り替え設定
			_familyText.transform.parent.gameObject.SetActive(false);
			// Every optional row's parent starts hidden, together with the line above, so a row
			// with null data stays hidden.
			_hobbyText.transform.parent.gameObject.SetActive(false);
			_favoriteFoodText.transform.parent.gameObject.SetActive(false);
			_unfavoriteFoodText.transform.parent.gameObject.SetActive(false);
			_favoriteSubjectText.transform.parent.gameObject.SetActive(false);
			_unfavoriteSubjectText.transform.parent.gameObject.SetActive(false);
			_committeeText.transform.parent.gameObject.SetActive(false);
			_pocketMoneyUseText.transform.parent.gameObject.SetActive(false);
			_favoriteBookText.transform.parent.gameObject.SetActive(false);
			_favoriteMovieText.transform.parent.gameObject.SetActive(false);
			_favoriteMusicText.transform.parent.gameObject.SetActive(false);
			_favoriteColorText.transform.parent.gameObject.SetActive(false);
			_favoriteSpotText.transform.parent.gameObject.SetActive(false);

			// 家族構成
			var charaFamily = master.GetCharaFamily(charaId);
			// Only null hides a row; an empty string still shows it. The text is set before
			// SetAreaHeight, because the height is computed from the text length.
			if (charaFamily != null)
			{
				this._familyText.text = charaFamily;
				SetAreaHeight(this._familyLayout, this._familyText);
				_familyText.transform.parent.gameObject.SetActive(true);
			}
			// 趣味
			var charaHobby = master.GetCharaHobby(charaId);
			if (charaHobby != null)
			{
				this._hobbyText.text = charaHobby;
				SetAreaHeight(this._hobbyLayout, this._hobbyText);
				_hobbyText.transform.parent.gameObject.SetActive(true);
			}
			// 好きな食べ物
			var charaFavoriteFood = master.GetCharaFavoriteFood(charaId);
			if (charaFavoriteFood != null)
			{
				this._favoriteFoodText.text = charaFavoriteFood;
				SetAreaHeight(this._favoriteFoodLayout, this._favoriteFoodText);
				_favoriteFoodText.transform.parent.gameObject.SetActive(true);
			}
			// 嫌いな食べ物
			var charaUnFavoriteFood = master.GetCharaUnFavoriteFood(charaId);
			if (charaUnFavoriteFood != null)
			{
				this._unfavoriteFoodText.text = charaUnFavoriteFood;
				SetAreaHeight(this._unFavoriteFoodLayout, this._unfavoriteFoodText);
				_unfavoriteFoodText.transform.parent.gameObject.SetActive(true);
			}

			// 好きな教科
			var charaFavoriteSubject = master.GetCharaFavoriteSubject(charaId);
			if (charaFavoriteSubject != null)
			{
				this._favoriteSubjectText.text = charaFavoriteSubject;
				SetAreaHeight(this._favoriteSubjectLayout, this._favoriteSubjectText);
				_favoriteSubjectText.transform.parent.gameObject.SetActive(true);
			}
			// 嫌いな教科
			var charaUnFavoriteSubject = master.GetCharaUnFavoriteSubject(charaId);
			if (charaUnFavoriteSubject != null)
			{
				this._unfavoriteSubjectText.text = charaUnFavoriteSubject;
				SetAreaHeight(this._unFavoriteSubjectLayout, this._unfavoriteSubjectText);
				_unfavoriteSubjectText.transform.parent.gameObject.SetActive(true);
			}
			// 委員会
			var charaCommittee = master.GetCharaCommittee(charaId);
			if (charaCommittee != null)
			{
				this._committeeText.text = charaCommittee;
				SetAreaHeight(this._commuitteeLayout, this._committeeText);
				_committeeText.transform.parent.gameObject.SetActive(true);
			}
			// お小遣いの使い道
			var charaPocketMoneyUse = master.GetCharaPocketMoneyUse(charaId);
			if (charaPocketMoneyUse != null)
			{
				this._pocketMoneyUseText.text = charaPocketMoneyUse;
				SetAreaHeight(this._pocketMoneyUseLayout, this._pocketMoneyUseText);
				_pocketMoneyUseText.transform.parent.gameObject.SetActive(true);
			}
			// 好きな本
			var charaFavoriteBook = master.GetCharaFavoriteBook(charaId);
			if (charaFavoriteBook != null)
			{
				this._favoriteBookText.text = charaFavoriteBook;
				SetAreaHeight(this._favoriteBookLayout, this._favoriteBookText);
				_favoriteBookText.transform.parent.gameObject.SetActive(true);
			}
			// 好きな映画
			var charaFavoriteMovie = master.GetCharaFavoriteMovie(charaId);
			if (charaFavoriteMovie != null)
			{
				this._favoriteMovieText.text = charaFavoriteMovie;
				SetAreaHeight(this._favoriteMovieLayout, this._favoriteMovieText);
				_favoriteMovieText.transform.parent.gameObject.SetActive(true);
			}
			// 好きな音楽
			var charaFavoriteMusic = master.GetCharaFavoriteMusic(charaId);
			if (charaFavoriteMusic != null)
			{
				this._favoriteMusicText.text = charaFavoriteMusic;
				SetAreaHeight(this._favoriteMusicLayout, this._favoriteMusicText);
				_favoriteMusicText.transform.parent.gameObject.SetActive(true);
			}
			// 好きな色
			var charaFavoriteColor = master.GetCharaFavoriteColor(charaId);
			// There is no LayoutElement for the color row, so its height is left as it is.
			if (charaFavoriteColor != null)
			{
				this._favoriteColorText.text = charaFavoriteColor;
				_favoriteColorText.transform.parent.gameObject.SetActive(true);
			}
			// 好きなスポット
			var charaFavoriteSpot = master.GetCharaFavoriteSpot(charaId);
			if (charaFavoriteSpot != null)
			{
				this._favoriteSpotText.text = charaFavoriteSpot;
				SetAreaHeight(this._favoriteSpotLayout, this._favoriteSpotText);
				_favoriteSpotText.transform.parent.gameObject.SetActive(true);
			}
		}

		// 見える項目の順番を強制する（ここでのSetActiveの配置が全てになる）
		private void SetShowDetails()
		{
			// Each object is activated until the one named AreaFoot, that one included, and every
			// object after it is deactivated; if no name matches, all of them are activated.
			var end = false;
			for (int i = 0; i < _charaDetailObjects.Length; i++)
			{
				if (end)
				{
					_charaDetailObjects[i].SetActive(false);
					continue;
				}
				else
				{
					_charaDetailObjects[i].SetActive(true);
				}

				if (_charaDetailObjects[i].name == "AreaFoot")
				{
					// 足の情報が入っているのは、足項目に到達した場合のみ
					end = true;
				}
			}
		}

		private void SetAreaHeight(LayoutElement area, Text areaText)
		{
			// The text is allowed to overflow vertically, anchored top-left, and moved down 2.8
			// units; the position change is added to the current position rather than set.
			areaText.verticalOverflow = VerticalWrapMode.Overflow;
			areaText.alignment = TextAnchor.UpperLeft;
			areaText.transform.localPosition += new Vector3(0, -2.8f, 0);

			// Adds one font size of height for each 20-character row beyond the first: 45
			// characters at font size 24 gives size 1 + 2 = 3 and adds 48, 40 characters gives
			// size 2 and adds 24, 1 to 20 characters adds nothing, and an empty string gives size
			// 0 and takes away one font size.
			var fontSize = areaText.fontSize;
			var textSize = areaText.text.Length;
			var size = 1;
			if ((textSize % 20) == 0)
			{
				size = 0;
			}
			size += textSize / 20;
			var addSize = (size - 1) * fontSize;

			area.preferredHeight += addSize;
		}
	}

}

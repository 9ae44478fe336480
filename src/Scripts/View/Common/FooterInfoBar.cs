/*
 * Scrolls a one-line hint from right to left across a footer bar. Initialize picks the text for a
 * scene name. SetInfoText sizes the text to its preferred width and restarts the scroll at x equal
 * to the bar's width. Update moves the text each frame once Initialize has run and while nothing
 * is loading, starting fast and easing into a constant speed, and wraps it back after it leaves on
 * the left.
 */
using Allavo.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Common
{
	/// <summary>
	/// フッター下部情報バー
	/// </summary>
	public class FooterInfoBar : ViewMonoBehaviour
	{
		/// <summary>
		/// 情報テキスト
		/// </summary>
		[SerializeField]
		private Text _infoText;

		private RectTransform _infoTextRectTransform;

		private float _infoTextLength;
		private bool _initialize = false;

		private int _moveTime = 0;
		private float _startSpeed = 50f;
		
		private void Update()
		{
			if (_initialize == false) {
				return;
			}

			if (Loading.Instance.IsLoading) {
				return;
			}
			Vector2 position = _infoTextRectTransform.anchoredPosition;
			// For the first 60 frames the step shrinks by a factor of 0.82 each frame: 150, 123,
			// about 100.9 and so on, adding up to about 833 px. These steps are per frame and not
			// scaled by deltaTime. After that the text moves 50 px per second.
			if (_moveTime < 60) {
				position.x -= _startSpeed;
				_startSpeed *= 0.82f;
				_moveTime++;
			} else {
				position.x -= Time.deltaTime * 50f;
			}

			// Once x has passed minus the text's full width, the text restarts at x equal to the
			// bar's width.
			if (position.x < -_infoTextLength) {
				position.x = rectTransform.rect.width;
			}
			_infoTextRectTransform.anchoredPosition = position;
		}

		public void Initialize(string scene)
		{
			_infoTextRectTransform = _infoText.GetComponent<RectTransform>();

			string message = string.Empty;
			switch (scene) {
			case "ClubMemberList":
				message = "翼白高校サッカー部に所属している部員の一覧です。";
				break;
			case "Clubmember":
				message = "翼白高校サッカー部に所属している部員の詳細なプロフィールです。";
				break;
			case "Costume":
				message = "部員の服装を、ガチャやイベントで手に入れた衣装に変更出来ます。";
				break;
			case "Practice":
				message = "パラメータとキズナ値を上げる練習を行うことが出来ます。";
				break;
			case "Skill":
				message = "部員のスキルを、別のスキルに変更することが出来ます。";
				break;
			case "SoccerConfirm":
				message = "自分達と敵チームの編成が確認出来ます。また自チームの編成内容を変更することが出来ます。";
				break;
			// Unknown scene names leave the message empty.
			default:
				break;
			}
			SetInfoText(message);
			Vector2 position = _infoTextRectTransform.anchoredPosition;
			position.x = rectTransform.rect.width;
			_infoTextRectTransform.anchoredPosition = position;
			_initialize = true;
			_moveTime = 0;
			_startSpeed = 150f;
		}
		
		/// <summary>
		/// 情報を設定
		/// </summary>
		/// <param name="text"></param>
		public void SetInfoText(string text)
		{
			_infoText.text = text;
			// The cached width sets the wrap point checked in Update.
			_infoTextLength = _infoText.preferredWidth;
			_infoText.rectTransform.sizeDelta = new Vector2(_infoTextLength, _infoText.rectTransform.sizeDelta.y);

			Vector2 position = _infoTextRectTransform.anchoredPosition;
			position.x = rectTransform.rect.width;
			_infoTextRectTransform.anchoredPosition = position;

			_moveTime = 0;
			_startSpeed = 150f;
		}

		/// <summary>
		/// 情報テキストのカラーを設定
		/// </summary>
		/// <param name="color"></param>
		public void SetInfoTextColor(Color color)
		{
			_infoText.color = color;
		}

		/// <summary>
		/// 文章の長さを取得
		/// </summary>
		private int CalculateLengthOfMessage(string message)
		{
			// Sums the advance of each character at the text's font size to estimate the rendered
			// width.
			int totalLength = 0;
			Font font = _infoText.font;
			CharacterInfo characterInfo = new CharacterInfo();

			char[] chars = message.ToCharArray();
			for (int i = 0; i != chars.Length; i++) {
				font.GetCharacterInfo (chars [i], out characterInfo, _infoText.fontSize);
				totalLength += characterInfo.advance;
			}
			return totalLength;
		}
	}
}

/*
 * Shows a one-button popup naming the main story episode to clear, decoding storyId by digit
 * position: 10305 gives part 1, chapter 3, episode 5; ids need at least five digits.
 */
using UnityEngine;
using UnityEngine.UI;
using Allavo.Domain.Core;
using Allavo.View.Gadget;

namespace Allavo.View.EventMap
{
	/// <summary>
	/// マップのポップアップビュー
	/// </summary>
	public class EventUnlockConditionPopUpWindowView : PopUpWindow 
	{
		public void Show(int storyId)
		{
			string text = storyId.ToString ();
			int part = int.Parse (text.Substring (0, 1) );
			int chapter = int.Parse (text.Substring (1, 2));
			int episode = int.Parse (text.Substring (3, 2));

			string message = string.Format( "イベントに参加するには\n『メインストーリー第{0}部第{1}章第{2}話』\nをクリアしている必要があります", part, chapter, episode );

			SetButtonOne(true);
			SetWindowText(message, 20);
			SetCloseButtonText("閉じる", 20);
			SetCloseOnClickCallback(delegate
			{
				UpdatePopUp( false );
			});

			UpdatePopUp( true );
		}
	}
}

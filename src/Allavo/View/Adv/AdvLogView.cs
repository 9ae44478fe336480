/*
 * Keeps every entry in one StringBuilder, redraws the whole log text on each entry, and scrolls to
 * the bottom.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Adv
{
public class AdvLogView : ViewMonoBehaviour
{
	[SerializeField] private Text		_logText;
	[SerializeField] private ScrollRect	_scrollRect;

	private StringBuilder _log = new StringBuilder();

	// 表示したテキストを名前の色付きで記録
	public void EntryLog(string name, string text, Color nameColor)
	{
		if (!string.IsNullOrEmpty(name))
		{
			// The name colour goes into a rich-text tag as six RGB hex digits, and its alpha is
			// dropped.
			_log.Append("<color=#").Append(ColorUtility.ToHtmlStringRGB(nameColor)).Append(">").Append(name).Append("</color>\n");
		}
		_log.Append(text).Append("\n\n");
		_logText.text = _log.ToString();
		_scrollRect.verticalNormalizedPosition = 0.0f;
	}
}
}

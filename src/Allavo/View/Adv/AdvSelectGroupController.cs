/*
 * Shows up to three script choice buttons, stores which one the player picks, and hands control
 * back to the script state. ScriptSelect wires each visible button to Select and then to the
 * caller's onSelect. Select records the 1-based choice, hides every button and swaps the
 * SelectMode flag for SelectBranchMode.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Allavo.View.Adv
{
public class AdvSelectGroupController : MonoBehaviour
{
	[SerializeField] private CanvasGroup	_group;
	[SerializeField] private Button[]		_selectButtons;
	[SerializeField] private Text[]			_selectTexts;

	private int	_selectNum = 0;
	private int	_selectNo = -1;

	// 出した選択肢の数
	public int SelectNum { get { return _selectNum; } }

	// 選ばれた番号（1から、未選択は-1）
	public int SelectNo { get { return _selectNo; } }

	public void ScriptSelect(int selectNum, string text01, string text02, string text03, UnityAction onSelect)
	{
		string[] texts = { text01, text02, text03 };
		_selectNum = selectNum;
		_selectNo = -1;
		for (int i = 0; i < _selectButtons.Length; ++i)
		{
			// Copied into a per-iteration local so each listener captures its own number; with
			// selectNum 2 the buttons report 1 and 2.
			int no = i + 1;
			_selectButtons[i].gameObject.SetActive(i < selectNum);
			// Listeners are cleared on every button, hidden ones included, so no handler from an
			// earlier choice stays attached.
			_selectButtons[i].onClick.RemoveAllListeners();
			if (i >= selectNum)
			{
				continue;
			}
			_selectTexts[i].text = texts[i];
			_selectButtons[i].onClick.AddListener(() => {
				Select(no);
				onSelect();
			});
		}
	}

	public void ScriptWindowOn()
	{
		_group.alpha = 1.0f;
	}

	public void ScriptWindowOff()
	{
		_group.alpha = 0.0f;
	}

	private void Select(int no)
	{
		_selectNo = no;
		for (int i = 0; i < _selectButtons.Length; ++i)
		{
			_selectButtons[i].gameObject.SetActive(false);
		}

		// 選択待ちを解除して分岐に入る
		AdvController.AdvScriptState.SubStateFlg(AdvController.AdvScriptState.StateFlg.SelectMode);
		AdvController.AdvScriptState.AddStateFlg(AdvController.AdvScriptState.StateFlg.SelectBranchMode);
	}
}
}

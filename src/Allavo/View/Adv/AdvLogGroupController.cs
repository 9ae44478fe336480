/*
 * Flips the log view's GameObject between active and inactive on each call.
 */
using UnityEngine;

namespace Allavo.View.Adv
{
public class AdvLogGroupController : MonoBehaviour
{
	[SerializeField] private AdvLogView	_logView;

	// ログの表示・非表示を切り替え
	public void DisplayHideLog()
	{
		_logView.gameObject.SetActive(!_logView.gameObject.activeSelf);
	}
}
}

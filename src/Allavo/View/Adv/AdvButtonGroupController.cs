/*
 * Controls the ADV buttons: SetImage gives the log, window-off, auto and skip buttons one shared
 * sprite, leaving the exit button's image alone. SetActiveExitButton shows or hides only the exit
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Adv
{
public class AdvButtonGroupController : MonoBehaviour
{
	[SerializeField] private Button _logButton;
	[SerializeField] private Button _windowOffButton;
	[SerializeField] private Button _autoButton;
	[SerializeField] private Button _skipButton;
	[SerializeField] private Button _exitButton;
	
	public void SetImage(Sprite image)
	{
		_logButton.image.sprite = image;
		_windowOffButton.image.sprite = image;
		_autoButton.image.sprite = image;
		_skipButton.image.sprite = image;
	}

	public void SetActiveExitButton(bool isActive)
	{
		_exitButton.gameObject.SetActive(isActive);
	}

}
}

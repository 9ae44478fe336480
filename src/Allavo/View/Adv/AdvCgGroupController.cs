/*
 * Shows, recolors and hides the ADV CG image. Showing resets it to opaque mid grey, recoloring
 * replaces RGB but keeps the current alpha, and hiding keeps grey with alpha 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Adv
{
public class AdvCgGroupController : MonoBehaviour
{
	[SerializeField] private Image	_cgImage;

	private Color	_defaultColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
	private Color	_hideColor = new Color(0.5f, 0.5f, 0.5f, 0.0f);
	private Color	_color;

	public void ScriptDisplayCG(Sprite image)
	{
		_color = _defaultColor;
		_cgImage.color = _color;
		_cgImage.sprite = image;
	}

	public void ScriptSetColorCG(float colorR, float colorG, float colorB)
	{
		// Starting from the image's current color keeps its alpha, so a hidden CG stays hidden
		// after recoloring.
		_color = _cgImage.color;
		_color.r = colorR;
		_color.g = colorG;
		_color.b = colorB;
		_cgImage.color = _color;
	}
	public void ScriptHideCG()
	{
		_color = _hideColor;
		_cgImage.color = _color;
	}
}
}

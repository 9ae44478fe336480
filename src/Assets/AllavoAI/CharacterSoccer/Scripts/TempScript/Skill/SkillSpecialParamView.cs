/*
 * Renders one row of the special-skill panel: an icon tint, a status label, and value text in one
 * of three layouts chosen by overload. Each overload fills its own labels, hides the labels of the
 * other layouts, then activates the row.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Skill
{
	public class SkillSpecialParamView : MonoBehaviour
	{
		[SerializeField]
		private Image _iconImage;
		[SerializeField]
		private Text _statusText;
		[SerializeField]
		private Text _valueText;

		[SerializeField]
		private GameObject _partition;

		[SerializeField]
		private Text _paramRateValueText;
		[SerializeField]
		private Text _paramAddValueText;

		/// <summary>
		/// Combined layout: _valueText shows the total followed by the bonus in a rich-text color
		/// tag, with a % suffix when isValueRate is set. For example, 115 and 15 give 115(+15). The
		/// split labels are hidden with null checks, so a row may omit them.
		/// </summary>
		public void Setup(Color iconColor, string statusText, int totalValue, int addValue, bool isLast, bool isValueRate = false)
		{
			_iconImage.color = iconColor;
			_statusText.text = statusText;
			if (!isValueRate)
			{
				_valueText.text = string.Format("{0}(<color='#0000FFFF'>+{1}</color>)", totalValue, addValue);
			}
			else
			{
				_valueText.text = string.Format("{0}%(<color='#0000FFFF'>+{1}%</color>)", totalValue, addValue);
			}
			if (isLast && _partition != null)
			{
				_partition.SetActive(false);
			}
			if (_paramRateValueText != null && _paramRateValueText.gameObject.activeSelf)
			{
				_paramRateValueText.gameObject.SetActive(false);
			}
			if (_paramAddValueText != null && _paramAddValueText.gameObject.activeSelf)
			{
				_paramAddValueText.gameObject.SetActive(false);
			}
			gameObject.SetActive(true);
		}

		/// <summary>
		/// Split layout: the percent label and the plain bonus label each appear only for values
		/// above 0, and _valueText is hidden. These labels are used without null checks here, so a
		/// row using this layout needs both assigned.
		/// </summary>
		public void Setup(Color iconColor, string statusText, int rateValue, int addValue)
		{
			_iconImage.color = iconColor;
			_statusText.text = statusText;
			if (rateValue <= 0)
			{
				if (_paramRateValueText.gameObject.activeSelf)
				{
					_paramRateValueText.gameObject.SetActive(false);
				}
			}
			else
			{
				if (!_paramRateValueText.gameObject.activeSelf)
				{
					_paramRateValueText.gameObject.SetActive(true);
				}
				_paramRateValueText.text = string.Format("<color='#0000FFFF'>+{0}%</color>", rateValue);
			}
			if (addValue <= 0)
			{
				if (_paramAddValueText.gameObject.activeSelf)
				{
					_paramAddValueText.gameObject.SetActive(false);
				}
			}
			else
			{
				if (!_paramAddValueText.gameObject.activeSelf)
				{
					_paramAddValueText.gameObject.SetActive(true);
				}
				_paramAddValueText.text = string.Format("<color='#0000FFFF'>+{0}</color>", addValue);
			}
			if (_valueText.gameObject.activeSelf)
			{
				_valueText.gameObject.SetActive(false);
			}

			gameObject.SetActive(true);
		}

		/// <summary>
		/// Percent-only layout in _valueText, with both split labels hidden.
		/// </summary>
		public void Setup(Color iconColor, string statusText, int rateValue)
		{
			_iconImage.color = iconColor;
			_statusText.text = statusText;
			_valueText.text = string.Format("<color='#0000FFFF'>+{0}%</color>", rateValue);
			if (_paramRateValueText != null && _paramRateValueText.gameObject.activeSelf)
			{
				_paramRateValueText.gameObject.SetActive(false);
			}
			if (_paramAddValueText != null && _paramAddValueText.gameObject.activeSelf)
			{
				_paramAddValueText.gameObject.SetActive(false);
			}
			gameObject.SetActive(true);
		}
	}
}

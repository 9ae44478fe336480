/*
 * A status panel showing the user's name, view ID, rank, progress toward the next rank and CP, all
 * read from GlobalData. Its name button opens a child name-change dialog, and the panel refreshes
 * once that dialog hides. Closing the panel hides it first and then runs the callback that was
 * given to Show.
 */
using System;
using System.Collections;
using Amazing;
using Amazing.Audio;
using Allavo.Core;
using Allavo.Domain.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Common
{
	/// <summary>
	/// ユーザーステータス (名前・ID・ランクと次のランクまでの経験値、名前変更)
	/// </summary>
	public class UserStatusView : MonoBehaviour
	{
		[SerializeField]
		private Text _nameText;
		[SerializeField]
		private Text _viewIdText;
		[SerializeField]
		private Text _rankText;
		[SerializeField]
		private Text _nextRankExpText;
		[SerializeField]
		private Slider _rankExpSlider;
		[SerializeField]
		private Text _cpText;

		[SerializeField]
		private GameObject _userNameChangeViewPrefab;

		private UserNameChangeView _userNameChangeView;

		private Action _closeCallback;

		public void Show(Action closeCallback)
		{
			_closeCallback = closeCallback;
			Refresh();
			gameObject.SetActive(true);
		}

		private void Refresh()
		{
			User user = GlobalData.Instance.User;
			_nameText.text = user.Name;
			_viewIdText.text = string.Format("ID:{0}", user.ViewId);
			_rankText.text = user.Rank.ToString();
			// The experience line uses the given format for the remaining amount, or shows "MAX"
			// in its place.
			_nextRankExpText.text = user.GetNextRankExpText("次のランクまで {0}", "MAX");
			_rankExpSlider.value = user.GetRankExpRate();
			// CP is shown as current over maximum, for example 45/100.
			_cpText.text = string.Format("{0}/{1}", user.GetCP(), user.MaxCP);
		}

		public void OnClickNameChangeButton()
		{
			AudioManager.Instance.PlaySE(DefineSE.CONFIRM);
			if (_userNameChangeView == null)
			{
				// The dialog is created once under this panel and reused on later clicks.
				_userNameChangeView = UIUtil.Instantiate<UserNameChangeView>(_userNameChangeViewPrefab, transform, false);
			}
			// The dialog is opened with a close button, so the user may leave without changing the
			// name.
			_userNameChangeView.Show(true);
			StartCoroutine(WaitNameChange());
		}

		private IEnumerator WaitNameChange()
		{
			// Checks once per frame. The panel refreshes only after the dialog hides, whether the
			// name was accepted or the dialog was closed.
			while (_userNameChangeView.IsShow)
			{
				yield return null;
			}
			Refresh();
		}

		public void OnClickCloseButton()
		{
			AudioManager.Instance.PlaySE(DefineSE.CANCEL);
			gameObject.SetActive(false);
			if (_closeCallback != null)
			{
				_closeCallback();
			}
		}
	}
}

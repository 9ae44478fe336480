/*
 * Shows a pop-up that compares two formation views, the current one and a contrast one, with a
 * button under each that runs an action the caller supplies. The window animates its scale between
 * zero and one, one step of 0.2 per frame, inside a coroutine loop. Initialize must be called
 * first: on its first call it loads assets for both views and then hides the object, and IsLoaded
 * reports when this is done. UpdatePopUp sets the target scale and runs the loop until the target
 * is reached, and shrinking to zero deactivates the object.
 */
using Amazing.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Allavo.View.TeamEdit
{
	public class FormationDetailPopUpView : ViewMonoBehaviour 
	{
		[SerializeField] private RectTransform _windowAreaRect;
		[SerializeField] private FormationView _formationView;
		[SerializeField] private FormationView _contrastFormationView;
		[SerializeField] private Button _nowButton;
		[SerializeField] private Button _contrastButton;

		/// <summary>
		/// Scale the window is moving toward; the direction of each step depends on whether this
		/// equals _maxScale.
		/// </summary>
		private Vector3 _targetScale;
		/// <summary>
		/// Keeps the scale coroutine looping; it is cleared once the target is reached.
		/// </summary>
		private bool _isUpdate;
		private bool _isLoaded;

		private Vector3 _windowScaleSpeed = new Vector3(0.20f, 0.20f, 0.20f);
		private Vector3 _maxScale = Vector3.one;
		private Vector3 _minScale = Vector3.zero;

		public bool IsLoaded { get { return _isLoaded; } }

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize()
		{
			// Activated first because a coroutine cannot start on an inactive GameObject.
			gameObject.SetActive(true);
			_windowAreaRect.localScale = _minScale;
			// Clearing this ends any running scale loop at its next frame check.
			_isUpdate = false;

			if(_isLoaded == false)
			{
				StartCoroutine(LoadAsset());
			}
			else gameObject.SetActive(false);
		}

		public void SetNowFormation(Allavo.Domain.Team.Team team, int formationId, UnityAction action)
		{
			_formationView.SetTeam(team);
			_formationView.Initialize(formationId);
			// Clears earlier listeners so that repeated opens do not stack callbacks.
			_nowButton.onClick.RemoveAllListeners();
			_nowButton.onClick.AddListener(action);
		}

		public void SetContrastFormation(Allavo.Domain.Team.Team team, int formationId, UnityAction action)
		{
			_contrastFormationView.SetTeam(team);
			_contrastFormationView.Initialize(formationId);
			_contrastButton.onClick.RemoveAllListeners();
			_contrastButton.onClick.AddListener(action);
		}

		public void UpdatePopUp(bool isActive)
		{
			// Activates the object before StartCoroutine when opening, because the coroutine needs
			// an active object.
			SetActive(isActive);
			StartCoroutine(UpdateCoroutinePopUp());
		}

		private IEnumerator UpdateCoroutinePopUp()
		{
			while(_isUpdate)
			{
				UpdateLocalScale();
				yield return null;
			}
		}

		private void SetActive(bool isActive)
		{
			if(isActive)
			{
				gameObject.SetActive(true);
				_targetScale = _maxScale;
			}
			else
			{
				_targetScale = _minScale;
			}
			_isUpdate = true;
		}


		private void UpdateLocalScale()
		{
			// Vector3 equality in Unity is approximate, so five steps of 0.2 take 0 to 1, or 1 to
			// 0, and then stop.
			if(_windowAreaRect.localScale != _targetScale)
			{
				_windowAreaRect.localScale += (_targetScale == _maxScale) ? _windowScaleSpeed : -1f*_windowScaleSpeed;
			}

			// Checked after the step so the loop ends in the same frame the target is reached;
			// shrinking to zero also hides the window.
			if(_windowAreaRect.localScale == _targetScale)
			{
				if(_targetScale == _minScale)
				{
					gameObject.SetActive(false);
				}
				_isUpdate = false;
			}
		}

		//非同期でデータロード
		private IEnumerator LoadAsset()
		{
			// Passing true skips icon layout, since neither view has a formation set yet; the two
			// views load one after the other.
			yield return StartCoroutine(_formationView.LoadAsset(true));
			yield return StartCoroutine(_contrastFormationView.LoadAsset(true));

			_isLoaded = true;
			gameObject.SetActive(false);
		}
	}
}

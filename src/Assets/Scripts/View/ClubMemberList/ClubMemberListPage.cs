/*
 * Runs one toggled page of the club member list. It clones a hidden cell template into a content
 * object for each character, and shows or hides itself from a toggle value. Turning on an inactive
 * page plays a sound, runs the registered callback, activates the page and moves the scroll to the
 * top, but only on the first opening. Turning the page off just deactivates it.
 */
using Amazing;
using Amazing.Audio;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.ClubMemberList
{
    public class ClubMemberListPage : ViewMonoBehaviour
    {
	    [SerializeField]
		private GameObject _charaCellObject;
	    [SerializeField]
		private GameObject _contentsObject;

		private bool _isAdjustInitPosition;
		private Action _onValueChangeCallback;

        private void Start()
        {
			// The template is hidden at start; CreateCharaCell activates each clone itself.
			_charaCellObject.SetActive(false);
        }

	    public void SetOnValueChangeCallback(Action callback)
	    {
		    _onValueChangeCallback = callback;
	    }

	    public void CreateCharaCell(int charaId)
        {
		    var charaCell = UIUtil.Instantiate<ClubMemberListItemChara>( _charaCellObject, _contentsObject.transform, false );
            charaCell.name += "_" + charaId;
			charaCell.gameObject.SetActive(true);
			charaCell.ApplyCharaId( charaId );
			charaCell.Refresh();

		    Button btn = charaCell.GetComponent<Button>();
		    // Each clone's button forwards its clicks to that clone's own handler.
		    btn.OnClickAsObservable().Subscribe( _ =>
		    {
				charaCell.OnClickButton();
		    } );
        }

		public void AdjustInitPosition()
		{
			// The top position is set only the first time; later openings keep the previous
			// scroll.
			if( _isAdjustInitPosition ) return;

			var scrollRect = gameObject.GetComponent<ScrollRect>();

			// In ScrollRect, a vertical normalized position of 1 is the top of the content.
			scrollRect.verticalNormalizedPosition = 1;

		    _isAdjustInitPosition = true;
		}

        public void OnValueChange(bool value)
        {
			if( value )
			{
			    if ( !gameObject.activeSelf )
			    {
					Singleton<AudioManager>.Instance.PlaySE( (int)AudioInfo.SE.OK );

					// The callback runs while the page is still inactive, before SetActive turns
					// it on.
					if ( _onValueChangeCallback != null )
					{
						_onValueChangeCallback();
					}

					gameObject.SetActive(true);

					AdjustInitPosition();
				}
			}
			else
			{
			    if ( gameObject.activeSelf )
			    {
				    gameObject.SetActive(false);
				}
			}
        }
    }
}

/*
 * One tab page of the challenge list. It clones a hidden template into one row per challenge,
 * keeps the rows in creation order and refreshes them together. OnValueChange reacts to the tab
 * toggle: on selection it shows the page, scrolls it to the top once, applies tab settings and
 * refreshes the rows, and on deselection it hides the page.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Amazing;
using Amazing.Audio;

namespace Allavo.View.Challenge
{
    public class ChallengeListPageView : ChallengeViewBase
    {
        [SerializeField]
        private GameObject _challengeCellObject;
        [SerializeField]
        private GameObject _contentsObject;
        
        private bool _isAdjustInitPosition = false;

        private int _challengeType;

        private List<int> _challengeIds = new List<int>();
        private List<ChallengeListItemView> _challengeCells = new List<ChallengeListItemView>();

        void Start()
        {
            // The template stays inactive, so only its clones are shown.
            _challengeCellObject.SetActive(false);
        }

        public void CreateChallengeCell(int challengeId, int challengeType, int challengeConditionId)
        {
            _challengeIds.Add(challengeId);

            // Each clone is named with the challenge id as a suffix and placed under the contents
            // object with its local layout kept. It is then activated, given _root and its ids,
            // and stored.
            GameObject go = GameObject.Instantiate(_challengeCellObject);
            go.name += "_" + challengeId;
            go.transform.SetParent(_contentsObject.transform, false);
            go.SetActive(true);

            ChallengeListItemView challengeListItemView = go.GetComponent<ChallengeListItemView>();
            challengeListItemView.InitView(_root);
            challengeListItemView.SetChallengeId(challengeId);
            challengeListItemView.SetChallengeType(challengeType);
            challengeListItemView.SetChallengeConditionId(challengeConditionId);
            _challengeCells.Add(challengeListItemView);
        }

        public void DeleteChallengeCellAll()
        {
            // Destroys the row objects and forgets them, so UpdateView touches nothing until new
            // cells are created.
            ObjectUtility.DeleteChildAll(_contentsObject);
            _challengeIds.Clear();
            _challengeCells.Clear();
        }

        public void SetChallengeType(int challengeType)
        {
            _challengeType = challengeType;
        }

        public void UpdateView()
        {
            for(int i = 0; i < _challengeCells.Count; i++)
            {
                _challengeCells[i].UpdateView();
            }
        }

        public int GetCellCount()
        {
            return _challengeCells.Count;
        }

        // テープのちらつき回避の為
        public void AdjustInitPosition()
        {
            // Runs only once per page; a verticalNormalizedPosition of 1 puts a ScrollRect at its
            // top.
            if(_isAdjustInitPosition)
            {
                return;
            }
            ScrollRect scroll = gameObject.GetComponent<ScrollRect>();
            scroll.verticalNormalizedPosition = 1f;
            _isAdjustInitPosition = true;
        }

        public void OnValueChange(bool value)
        {
            if (value)
            {
                AudioManager.Instance.PlaySE(AudioDefine.SE.BTM001);
                // The page is activated before the scroll adjustment and the refresh run.
                gameObject.SetActive(true);
                AdjustInitPosition();
                _root.ChangeTabSettings(_challengeType);
                UpdateView();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}

/*
 * Draws one row of the album list for an AlbumContent, either as a text row or, for CG-type nodes,
 * as a grid of CG thumbnails. AlbumContentsListView calls Initialize once per row object, then
 * UpdateData and SetListenerButton whenever the row is rebound. Text rows get a label, an indent
 * of _depthDisplace per depth level, a depth icon, open/closed icons for Content nodes and a
 * new-scenario badge in scenario mode. CG rows reuse a growing pool of thumbnail views and report
 * their grid height back to the scroll manager so the list can size that row.
 */
using System.Collections.Generic;
using Amazing;
using Allavo.Core;
using Allavo.Domain.Album;
using Allavo.Data.Master;
using Allavo.Scene;
using Allavo.Domain.Core;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Allavo.View.Album
{
    public class AlbumContentsView : ViewMonoBehaviour
    {
        [SerializeField]
        private GameObject _contentsObject;
        [SerializeField]
        private Image _parentImage;
        [SerializeField]
        private Image _childImage;
        [SerializeField]
        private Image _grandChildImage;
        [SerializeField]
        private Image _closeImage;
        [SerializeField]
        private Image _openImage;
        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private GameObject _newScenarioObject;

        [SerializeField]
        private GameObject _cgObject;
        [SerializeField]
        private GameObject _cgContentsParentObject;
        [SerializeField]
        private AlbumContentsCGView _cgContentBase;

        /// <summary>
        /// Horizontal indent per depth level; with 25, a depth-2 row sits at x = 50.
        /// </summary>
        [SerializeField]
        private float _depthDisplace = 25.0f;

        public AlbumContent Content { get; private set; }

        private AlbumScene _scene;
        private Domain.Gadget.ScrollManager _scrollManager;
        private Button _button;
        /// <summary>
        /// Pool of thumbnail views. It only grows, and views beyond the current CG count stay
        /// hidden.
        /// </summary>
        private List<AlbumContentsCGView> _cgViewList = new List<AlbumContentsCGView>();

        /// <summary>
        /// State from the last UpdateData, compared on the next call to skip redundant redraws.
        /// </summary>
        bool _updateOpen = false;
        bool _updateScenarioMode = false;

        private RectTransform _cgRectTransform;
        private GridLayoutGroup _cgGridLayoutGroup;

        /// <summary>
        /// The thumbnail template is hidden because it is only cloned. The grid's RectTransform and
        /// GridLayoutGroup are cached for the row height calculation.
        /// </summary>
        public void Initialize(AlbumScene scene, Domain.Gadget.ScrollManager scrollManager)
        {
            _scene = scene;
            _scrollManager = scrollManager;
            _cgContentBase.Initialize(_scene);
            _cgContentBase.gameObject.SetActive(false);
            _cgRectTransform = _cgContentsParentObject.GetComponent<RectTransform>();
            _cgGridLayoutGroup = _cgContentsParentObject.GetComponent<GridLayoutGroup>();
            _newScenarioObject.SetActive(false);
        }

        public void UpdateData(AlbumContent content)
        {
            // Returns early when the same content is shown with the same scenario-mode flag and
            // the same open state; only these three values are compared.
            if(Content == content && _updateScenarioMode == _scene.IsScenarioMode && _updateOpen == content.IsOpen)
            {
                return;
            }
            _updateOpen = content.IsOpen;
            _updateScenarioMode = _scene.IsScenarioMode;
            Content = content;

            if(Content.Type == ContentType.None || Content.Type == ContentType.Content || Content.Type == ContentType.Scenario || Content.Type == ContentType.Voice)
            {
                if(!_contentsObject.activeSelf)
                {
                    _contentsObject.SetActive(true);
                }
                if(_cgObject.activeSelf)
                {
                    _cgObject.SetActive(false);
                }


                //表示するテキストシナリオ→シナリオ(3)、CG→CG(1)
                string _showName = string.Format("{0}", Content.Name);
                // Content nodes get a count in parentheses. A name "A" with 3 scenarios in
                // scenario mode gives "A(3)"; CG mode uses the CG count, and voice mode adds
                // nothing.
                if(Content.Type == ContentType.Content)
                {
                    if(_scene.IsScenarioMode)
                    {
                        _showName += string.Format ("({0})", Content.GetScenarioNum());
                    }
                    else if(_scene.IsCGMode)
                    {
                        _showName += string.Format("({0})", Content.GetCGNum ());
                    }
                }

                //テキストの更新
                if(_nameText.text != _showName)
                {
                    _nameText.text = _showName;
                }

                Vector3 pos = _contentsObject.transform.localPosition;
                pos.x = _depthDisplace * Content.Depth;
                _contentsObject.transform.localPosition = pos;

                // Exactly one depth icon is active: parent for depth 0 or less, child for 1, and
                // grandchild for 2 and deeper. SetActive is called only when the state differs.
                if(_parentImage.gameObject.activeSelf != (Content.Depth <= 0))
                {
                    _parentImage.gameObject.SetActive(Content.Depth <= 0);
                }

                if(_childImage.gameObject.activeSelf != (Content.Depth == 1))
                {
                    _childImage.gameObject.SetActive(Content.Depth == 1);
                }

                if(_grandChildImage.gameObject.activeSelf != (Content.Depth >= 2))
                {
                    _grandChildImage.gameObject.SetActive(Content.Depth >= 2);
                }

                // Only Content nodes show an open or closed marker, matching IsOpen. Scenario,
                // voice and placeholder rows hide both markers.
                if(Content.Type == ContentType.Content)
                {
                    if(_closeImage.gameObject.activeSelf != !Content.IsOpen)
                    {
                        _closeImage.gameObject.SetActive(!Content.IsOpen);
                    }
                    if(_openImage.gameObject.activeSelf != Content.IsOpen)
                    {
                        _openImage.gameObject.SetActive(Content.IsOpen);
                    }
                }
                else
                {
                    if(_closeImage.gameObject)
                    {
                        _closeImage.gameObject.SetActive(false);
                    }
                    if(_openImage.gameObject)
                    {
                        _openImage.gameObject.SetActive(false);
                    }
                }

                bool newScenarioActive = false;
                // The badge shows only in scenario mode, and only when the node reports at least
                // one new scenario.
                if(_updateScenarioMode == true)
                {
                    int newScenairoNum = Content.GetNewScenarioNum();
                    newScenarioActive = newScenairoNum > 0;
                }
                _newScenarioObject.SetActive(newScenarioActive);
            }
            else if(Content.Type == ContentType.CG)
            {
                if(_contentsObject.activeSelf)
                {
                    _contentsObject.SetActive(false);
                }
                if(!_cgObject.activeSelf)
                {
                    _cgObject.SetActive(true);
                }

                //深度の更新
                Vector3 pos = _cgObject.transform.localPosition;
                pos.x = _depthDisplace * Content.Depth;
                _cgObject.transform.localPosition = pos;

                //全部消す
                int cgViewNum = _cgViewList.Count;
                for(int i = 0; i < cgViewNum; i++)
                {
                    if(_cgViewList[i].gameObject.activeSelf)
                    {
                        _cgViewList[i].gameObject.SetActive(false);
                    }
                }

                int cgNum = Content.CGList.Count;
                for(int i = 0; i< cgNum; i++)
                {
                    //表示物を作る
                    AlbumContentsCGView targetCGView = null;
                    // When the pool is smaller than the list, the hidden template is cloned under
                    // the grid parent. Scale and position are reset after reparenting, then the
                    // clone is initialized and kept for later rebinds.
                    if(i>=_cgViewList.Count)
                    {
                        GameObject obj = GameObject.Instantiate(_cgContentBase.gameObject);
                        obj.SetActive(true);
                        obj.name = string.Empty;
                        obj.transform.SetParent(_cgContentsParentObject.transform);
                        obj.transform.localScale = Vector3.one;
                        obj.transform.localPosition = Vector3.zero;
                        targetCGView = obj.GetComponent<AlbumContentsCGView>();
                        targetCGView.Initialize(_scene);
                        _cgViewList.Add(targetCGView);
                    }
                    else
                    {
                        targetCGView = _cgViewList[i];
                    }

                    int cgId = Content.CGList[i];
                    //表示を更新する
                    if(!targetCGView.gameObject.activeSelf)
                    {
                        targetCGView.gameObject.SetActive(true);
                    }
                    // Each thumbnail gets its CG id and the click handler, and its asset load runs
                    // as a coroutine on this view.
                    targetCGView.SetData(cgId,OnClickCGThumbnail);
                    StartCoroutine(targetCGView.LoadAsset(this));
                }
                // Runs only when the row is in the scroll list. Height = (spacing.y + cellSize.y)
                // × colNum + top and bottom padding, where rowNum is thumbnails per line (floor of
                // grid width / cell width) and colNum is the line count. For width 600, a 190×190
                // cell, spacing 10 and 7 CGs: 3 per line, 3 lines, so 600 plus padding.
                int objectIndex = _scrollManager.GetObjectIndex(Content);
                if(objectIndex != -1)
                {
                    //親が子供抱え込んでいるので親の表示を更新する
                    float rowNum = Mathf.Floor(_cgRectTransform.sizeDelta.x/_cgGridLayoutGroup.cellSize.x);
                    int colNum = Mathf.CeilToInt(Content.CGList.Count/rowNum);
                    float height =(_cgGridLayoutGroup.spacing.y+_cgGridLayoutGroup.cellSize.y)*colNum+_cgGridLayoutGroup.padding.top + _cgGridLayoutGroup.padding.bottom;
                    _scrollManager.SetObjectSize(objectIndex, height);
                }
            }
        }

        /// <summary>
        /// Tapping a thumbnail hands its CG id to the scene.
        /// </summary>
        private void OnClickCGThumbnail(int cgId)
        {
            _scene.SetCG(cgId);
        }

        /// <summary>
        /// Gets the Button lazily, enables it and replaces all listeners, so each rebind leaves a
        /// single handler. The handler plays the tap sound and passes Content as it is at click
        /// time, which is the last content given to UpdateData.
        /// </summary>
        public void SetListenerButton(Action<AlbumContent> callback)
        {
            if(_button == null)
            {
                InitListenerButton();
            }
            _button.enabled = true;
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(delegate()
                                       {
                Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE((int)SEType.Tap);
                callback(Content);
            });
        }
        /// <summary>
        /// Gets the Button from the text row object if it is not cached yet, then disables it and
        /// clears its listeners.
        /// </summary>
        public void InitListenerButton()
        {
            if(_button == null)
            {
                _button = _contentsObject.GetComponent<Button>();
            }
            _button.enabled = false;
            _button.onClick.RemoveAllListeners();
        }
    }
}

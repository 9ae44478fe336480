/*
 * Shows an album tree of AlbumContent nodes as one flat scrolling list: expanding a node inserts
 * its children's rows right below it, and collapsing removes its whole subtree. CreateContents
 * fills the top level from a root and collapses everything beneath it. Taps arrive through
 * OnClickContents, which UpdateContent binds to each row view. A leaf node either starts a
 * scenario, plays a voice, or, for a plain content node, gets its children generated on demand by
 * UpdateDeepestContents for the scene's scenario, CG or voice mode. Expanding a branch first
 * closes every sibling branch up to the root, and _lastContent remembers the last tapped node for
 * ReLoadLastContent.
 */
using System.Collections.Generic;
using Amazing;
using Allavo.Domain.Album;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Album
{
    public class AlbumContentsListView : ViewMonoBehaviour
    {
        [SerializeField]
        private Domain.Gadget.ScrollManager _contentsScrollManager;
        [SerializeField]
        private GameObject _contentsNoneObject;

        [SerializeField]
        private Text _categoryText;
        [SerializeField]
        private Image _categoryImage;
        [SerializeField]
        private GameObject _newScenarioNumObject;
        [SerializeField]
        private Text _newScenarioNumText;

        private AlbumScene _scene;

        /// <summary>
        /// -1 means no character is set yet, so Update only retries the icon load after
        /// CreateContents has stored a real id.
        /// </summary>
        private int _charaId = -1;
        private AlbumContent _lastContent;
        public AlbumContent LastContent { get { return _lastContent; } }

        /// <summary>
        /// Must run before CreateContents. It registers InitContents for row objects and
        /// UpdateContent for rebinding rows. The category icon stays transparent until a sprite is
        /// loaded.
        /// </summary>
        public void Initialize(AlbumScene scene)
        {
            _scene = scene;
            _contentsScrollManager.Initialize(13, 2, InitContents);
            _contentsScrollManager.SetUpdateCallback(UpdateContent);
            _categoryImage.color = Color.clear;
        }

        /// <summary>
        /// parentContents is the root whose children form the top-level rows, and the root itself
        /// gets no row. When it is null, only the empty-state object shows. The icon may not be
        /// ready yet; Update keeps retrying in that case.
        /// </summary>
        public void CreateContents(int charaId, AlbumContent parentContents)
        {
            _charaId = charaId;

            _contentsScrollManager.ClearObject();
            _contentsNoneObject.SetActive(parentContents == null);
            _contentsScrollManager.gameObject.SetActive(parentContents != null);

            if (parentContents != null)
            {
                // The root has no row, so GetObjectIndex gives -1 and AddChild appends its
                // children at the end instead of inserting them.
                AddChild(parentContents);
                // Collapses every node that has a Parent, deepest first, so the freshly shown rows
                // start closed.
                InitContentsParam(parentContents);
            }

            _categoryImage.sprite = _scene.LoadCharaIcon(_charaId);
            if (_categoryImage.sprite != null)
            {
                _categoryImage.color = Color.white;
            }

            _contentsScrollManager.SetScrollPos(0);
            _contentsScrollManager.StartScroll();
        }

        public void SetCategoryName(string categoryName)
        {
            _categoryText.text = categoryName;
        }

        /// <summary>
        /// Zero or negative hides the badge; 4 shows the text "4".
        /// </summary>
        public void SetNewScenarioNum(int newScenarioNum)
        {
            if (newScenarioNum > 0)
            {
                _newScenarioNumObject.SetActive(true);
                _newScenarioNumText.text = string.Format("{0}", newScenarioNum);
            }
            else
            {
                _newScenarioNumObject.SetActive(false);
            }
        }

        /// <summary>
        /// Acts only on an open node that owns CG, scenario or voice lists. RemoveChild calls
        /// ClearChild on such a node, so the reopen goes through the no-children branch of
        /// OnClickContents and regenerates the rows for the current mode.
        /// </summary>
        public void ReLoadLastContent()
        {
            if(_lastContent == null)
            {
                return;
            }
            if(!_lastContent.IsOpen)
            {
                return;
            }

            if (_lastContent.CGList.Count>0 || _lastContent.MasterScenarioList.Count>0 || _lastContent.VoiceList.Count>0)
            {
                CloseContent(_lastContent);   
                OpenContents(_lastContent);
            }
        }

        /// <summary>
        /// Does nothing for null or an already closed node. Otherwise it removes the node's subtree
        /// rows and marks the node closed.
        /// </summary>
        public void CloseContent(AlbumContent targetContent)
        {
            if(targetContent == null)
            {
                return;
            }
            if(!targetContent.IsOpen)
            {
                return;
            }
            RemoveChild(targetContent);
        }

        /// <summary>
        /// Expands the path to targetContent by replaying a tap on each node of its genealogy that
        /// has a Parent and is still closed. It then scrolls the target into view and refreshes
        /// every row.
        /// </summary>
        public void OpenContents(AlbumContent targetContent)
        {
            if(targetContent == null)
            {
                return;
            }
            List<AlbumContent>  genealogyContents = targetContent.GetGenealogy();
            int genealogyNum = genealogyContents.Count;
            for(int i = 0; i<genealogyNum; i++)
            {
                AlbumContent genealogyContent = genealogyContents[i];
                if(genealogyContent.Parent == null)
                {
                    continue;
                }
                if(genealogyContent.IsOpen)
                {
                   continue;
                }
                OnClickContents(genealogyContent);
            }
            _contentsScrollManager.SetScrollPosFromObject(targetContent);
            _contentsScrollManager.CallUpdateCallbackAll();
        }

        /// <summary>
        /// Scroll sound effects are switched off while rows are inserted and removed, and switched
        /// back on at the end.
        /// </summary>
        private void OnClickContents(AlbumContent content)
        {
            _contentsScrollManager.ScrollPlaySEFlag = false;

            AlbumContent clickedContents = content;

            //深いとこまで見たらならシナリオ、ボイス、CG一覧を作る
            if(clickedContents.Children.Count == 0)
            {
                if(clickedContents.Type == ContentType.None)
                {
                    
                    // A placeholder row does nothing. Reassigning to LastContent means the
                    // assignment at the end leaves _lastContent unchanged.
                    clickedContents = LastContent;
                }
                else if(clickedContents.Type == ContentType.Scenario)
                {
                    // Scenario leaves carry the scenario id as their type param. That id and the
                    // chara id become scene arguments, the Adv is reset and told to return to
                    // "Album", and then the "Adv" scene loads.
                    int advId = clickedContents.GetTypeParam<int>();
                    Allavo.Core.AllavoSceneManager.Instance.AddSceneArg(SceneArg.Album_SelectCharaId, clickedContents.CharaId);
                    AllavoSceneManager.Instance.AddSceneArg(SceneArg.Album_SelectScenarioId, advId);
                    Domain.Scenario.Adv adv = Domain.Core.GlobalData.Instance.Adv;
                    adv.Reset();
                    adv.SetAdvId(advId);
                    adv.SetNextSceneName("Album");
                    AllavoSceneManager.Instance.LoadScene("Adv", false);
                }
                else if(clickedContents.Type == ContentType.Voice)
                {
                    int voiceId = clickedContents.GetTypeParam<int>();
                    _scene.PlayVoice(voiceId);
                }
                else if(clickedContents.Type == ContentType.Content)
                {
                    // A content node with no children yet has its children built from the current
                    // mode's lists and inserted, and then the list scrolls to it.
                    UpdateDeepestContents(clickedContents);
                    
                    _contentsScrollManager.SetScrollPosFromObject(clickedContents);
                    _contentsScrollManager.CallUpdateCallbackAll();
                }
            }
            else
            {
                // Opening closes every sibling branch up the ancestor chain before inserting, so
                // only the path to this node stays expanded. Tapping an open node collapses it
                // instead.
                if(!clickedContents.IsOpen)
                {
                    //シナリオとCGを一つのリストに納めているのでcontentの最深部を見るときは、一旦最浅のリストに戻す
                    RemoveChildIgnore(clickedContents);
                    AddChild(clickedContents);
                    _contentsScrollManager.SetScrollPosFromObject(clickedContents);
                }
                else
                {
                    RemoveChild(clickedContents);
                }
                _contentsScrollManager.CallUpdateCallbackAll();
            }
            _lastContent = clickedContents;

            _contentsScrollManager.ScrollPlaySEFlag = true;
        }

        /// <summary>
        /// Builds child nodes one level deeper than content (Depth + 1) and inserts them as rows.
        /// Nothing happens if no mode flag is set. Each branch ends with RemoveChildIgnore and then
        /// AddChild, so other branches close before the new rows go in below content.
        /// </summary>
        private void UpdateDeepestContents(AlbumContent content)
        {
            if(_scene.IsScenarioMode)
            {
                //シナリオ一覧を作る
                if(content.MasterScenarioList.Count>0)
                {
                    int scenarioNum = content.MasterScenarioList.Count;
                    for(int i = 0; i< scenarioNum; i++)
                    {
                        MasterScenarioRecord masterScenario = content.MasterScenarioList[i];
                        // Scenario rows use the record title as their label and scenario_id as the
                        // param that OnClickContents reads.
                        AlbumContent child = new AlbumContent(ContentType.Scenario, content.CharaId, masterScenario.title);
                        child.SetParentDepth(content, content.Depth+1);
                        child.SetTypeParam(masterScenario.scenario_id);
                        content.AddChild(child);
                    }
                }
                //シナリオが無い時
                else
                {
                    AlbumContent child= new AlbumContent(ContentType.None, content.CharaId, "シナリオがありません");
                    child.SetParentDepth(content, content.Depth+1);
                    content.AddChild(child);
                }
                RemoveChildIgnore(content);
                AddChild(content);
            }
            else if(_scene.IsCGMode)
            {
                // CG mode always makes exactly one child. It stays a None placeholder when CGList
                // is empty; otherwise it becomes a single CG row holding every distinct CG id,
                // which AlbumContentsView lays out as a thumbnail grid.
                AlbumContent child = new AlbumContent(ContentType.None, content.CharaId, "CGがありません");
                child.SetParentDepth(content, content.Depth+1);
                content.AddChild(child);

                if(content.CGList.Count>0)
                {
                    child.SetType(ContentType.CG);
                    int cgNum = content.CGList.Count;
                    for(int i = 0; i< cgNum; i++)
                    {
                        int cgId = content.CGList[i];
                        // Duplicate ids are added once, so a CGList of [5, 5, 9] gives the child
                        // [5, 9].
                        if(!child.CGList.Contains(cgId))
                        {
                            child.AddCg(cgId);
                        }
                    }
                }

                RemoveChildIgnore(content);
                AddChild(content);
            }
            else if(_scene.IsVoiceMode)
            {
                if(content.VoiceList.Count>0)
                {
                    int voiceNum = content.VoiceList.Count;
                    for(int i  = 0; i< voiceNum; i++)
                    {
                        int voiceId = content.VoiceList[i];
                        // Each voice id is looked up in the master voice table for its description
                        // label and its voice_id param.
                        MasterVoiceRecord masterVoice = Singleton<Domain.Core.MasterDataManager>.Instance.MasterVoice.Find(voiceId);
                        AlbumContent child = new AlbumContent(ContentType.Voice, content.CharaId, masterVoice.description);
                        child.SetParentDepth(content, content.Depth+1);
                        child.SetTypeParam(masterVoice.voice_id);
                        content.AddChild(child);
                    }
                }
                //ボイスが無い時
                else
                {
                    AlbumContent child= new AlbumContent(ContentType.None, content.CharaId, "ボイスがありません");
                    child.SetParentDepth(content, content.Depth+1);
                    content.AddChild(child);
                }
                RemoveChildIgnore(content);
                AddChild(content);
            }
        }

        /// <summary>
        /// Inserts parent's children directly below parent's row, keeping their order, and marks
        /// parent open. For a parent at index 4 with three children, index is incremented before
        /// each insert, so they land at 5, 6 and 7. If parent has no row (index -1), the children
        /// are appended at the end.
        /// </summary>
        private void AddChild(AlbumContent parent)
        {
            List<AlbumContent> contents = parent.Children;
            int index = _contentsScrollManager.GetObjectIndex(parent);
            int contentNum = contents.Count;
            for(int i = 0; i < contentNum; i++)
            {
                AlbumContent content = contents[i];
                if(index >= 0)
                {
                    index++;
                    _contentsScrollManager.InsertObject(index, content, false);
                }
                else
                {
                    _contentsScrollManager.AddObject(content, false);
                }
            }
            _contentsScrollManager.CallUpdateCallbackAll();
            parent.IsOpen = true;
        }
        /// <summary>
        /// Collapses parent depth-first: each child's own subtree is removed before the child's
        /// row. A node that owns CG, scenario or voice lists then has its generated children
        /// cleared for rebuilding on the next open; other nodes keep their child nodes. IsOpen is
        /// set false even when there are no children.
        /// </summary>
        private void RemoveChild(AlbumContent parent)
        {

            List<AlbumContent> contents = parent.Children;
            //親の中の子をまず削除する
            if(contents.Count>0)
            {
                int contentNum = contents.Count;
                for(int i = 0; i < contentNum; i++)
                {
                    AlbumContent content = contents[i];
                    // Recursing first means grandchild rows are removed before the child row
                    // itself.
                    RemoveChild(content);
                    //親だけ削除する
                    _contentsScrollManager.RemoveObject(content);
                }
                if(parent.CGList.Count>0 || parent.MasterScenarioList.Count>0 || parent.VoiceList.Count>0)
                {
                    parent.ClearChild();
                }
            }
            parent.IsOpen = false;
        }

        //指定したcontent以外の兄弟を閉じる
        private void RemoveChildIgnore(AlbumContent ignoreContent)
        {
            if(ignoreContent.Parent != null)
            {
                int contentNum = ignoreContent.Parent.Children.Count;
                for(int i = 0; i < contentNum; i++)
                {
                    AlbumContent content = ignoreContent.Parent.Children[i];
                    if(content != ignoreContent)
                    {
                        RemoveChild(content);
                    }
                }
                RemoveChildIgnore(ignoreContent.Parent);
            }
        }

        /// <summary>
        /// Post-order walk: children are handled before the node itself, so every node with a
        /// Parent ends closed with its subtree rows removed. A null content is ignored.
        /// </summary>
        public void InitContentsParam(AlbumContent content)
        {
            if(content == null)
            {
                return;
            }
            int num = content.Children.Count;
            for(int i = 0; i < num; i++)
            {
                InitContentsParam(content.Children[i]);
            }

            if(content.Parent != null)
            {
                RemoveChild(content);   
            }
        }

        /// <summary>
        /// Initialization callback given to ScrollManager.Initialize; it hands each row view the
        /// scene and the scroll manager.
        /// </summary>
        private void InitContents(GameObject obj)
        {
            AlbumContentsView script = obj.GetComponent<AlbumContentsView>();
            script.Initialize(_scene, _contentsScrollManager);
        }
        /// <summary>
        /// objParam is the AlbumContent given to AddObject or InsertObject. The button listener is
        /// rebound on every update, so a tap reports the row's current content to OnClickContents.
        /// </summary>
        private void UpdateContent(GameObject obj, object objParam)
        {
            AlbumContentsView script = obj.GetComponent<AlbumContentsView>();
            AlbumContent content = (AlbumContent)objParam;
            script.UpdateData(content);
            script.SetListenerButton(OnClickContents);
        }

        public void CallContentsUpdateCallbackAll()
        {
            _contentsScrollManager.CallUpdateCallbackAll();
        }

        /// <summary>
        /// Retries the category icon every frame while a character is set and no sprite has been
        /// obtained. The image turns white once a sprite arrives.
        /// </summary>
        public void Update()
        {
            if(_charaId != -1 && _categoryImage.sprite == null)
            {
                _categoryImage.sprite = _scene.LoadCharaIcon(_charaId);
                if(_categoryImage.sprite != null)
                {
                    _categoryImage.color = Color.white;
                }
            }
        }
    }
}

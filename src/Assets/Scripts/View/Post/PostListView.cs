/*
 * Shows the player's posts as rows in a scroll list and keeps `_objectIndex`, a map from each
 * row's slot in that list to its Post. Sprite-load callbacks use this map to find every row that
 * shows a given object. `InitView` must run first: it creates the sprite loader, stores the scene
 * root and installs the callback that fills each row. `Sort` rebuilds the whole list from
 * GlobalData's posts through `AddPost`. `DeletePost` and `DeletePosts` remove rows by post number
 * and shift the map's keys so they still match the scroll manager's slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Scene;
using Amazing;
using Amazing.Unity;
using Allavo.Domain.Gadget;
using Allavo.Domain.Post;
using Allavo.View.Gadget;
using UnityEngine;

namespace Allavo.View.Post
{
    public class PostListView : ViewMonoBehaviour
    {
        [SerializeField]
        private ScrollManager _postScrollManager = null;
        public ScrollManager PostScrollManager {
            get {
                return this._postScrollManager;
            }
        }
        [SerializeField]
        private GameObject _postNoneObject = null;

        private PostScene _root = null;
        private ObjectSprite _objectSprite;
        /// <summary>
        /// Keys run from 0 to ObjectNum-1 in the scroll list's order, and every add or delete must
        /// keep them in step with the scroll manager.
        /// </summary>
        private Dictionary<int, Domain.Post.Post> _objectIndex = new Dictionary<int, Domain.Post.Post>();


        /// <summary>
        /// ビューの初期化
        /// </summary>
        public void InitView(PostScene root)
        {
            // スプライト管理クラスの初期化
            _objectSprite = Singleton<ObjectSprite>.CreateInstance();
            _objectSprite.Initialize(this);

            _root = root;

            // メッセージがないとき用
            _postNoneObject.SetActive(true);
            _postScrollManager.Initialize(7, 2);
            // Called for a row with its GameObject and the Post that was passed to AddObject. It
            // binds the post and its text, then asks the sprite loader for the post's object image
            // and passes the two callbacks that put the image on matching rows.
            _postScrollManager.SetUpdateCallback((obj, param) => {
                var post = (Domain.Post.Post)param;
                PostDetailView postDetailView = obj.GetComponent<PostDetailView>();
                postDetailView.SetObject(post, OnClickObjectDetail);
                postDetailView.UpdatePostText();

                postDetailView.ObjectDetail.SetSprite(
                    _objectSprite, post.ObjectType, post.ObjectId, ObjectSpriteCallback, ObjectSpriteBackCallback);
            });
        }


        /// <summary>
        /// ビューを更新
        /// </summary>
        public void UpdateViewAll()
        {
            // 全て更新
            _postScrollManager.CallUpdateCallbackAll();
        }


        /// <summary>
        /// ポストリストにポストを追加する
        /// </summary>
        /// <param name="post">ポスト</param>
        public void AddPost(Domain.Post.Post post)
        {
            // The count is read before AddObject, so the new post's key is the old count. For
            // example, with 3 rows the new post is stored under key 3.
            _objectIndex[_postScrollManager.ObjectNum] = post;
            _postScrollManager.AddObject(post);
            _postNoneObject.SetActive(false);
        }


        /// <summary>
        /// ポストのソート
        /// </summary>
        public void Sort()
        {
            // The map and the list are both emptied before refilling. The "no posts" object is
            // shown here and stays visible unless at least one AddPost hides it.
            _objectIndex.Clear();
            _postScrollManager.ClearObject();

            _postNoneObject.SetActive(true);

            // The posts are copied into a new array, so sorting does not reorder GlobalData's
            // list. They are ordered by LimitTime, and ties are ordered by No.
            var sortedPosts = new List<Domain.Post.Post>(GlobalData.Instance.PostList.GetPosts()).ToArray();
            // 表示のソート
            sortedPosts.Sort(c => c.LimitTime, c => c.No, false);

            foreach (var post in sortedPosts)
            {
                AddPost(post);
            }
        }


        /// <summary>
        /// レアリティ詳細を開いたときの処理
        /// </summary>
        /// <param name="objectDetail">オブジェクト詳細クラス</param>
        private void OnClickObjectDetail(ObjectDetail objectDetail)
        {
            // The post comes from the param object stored on the row's ObjectDetail, and the scene
            // root opens the receive confirmation for it.
            var post = objectDetail.GetParamObject<Domain.Post.Post>();
            _root.ShowConfirmReceiveWindow(post);
        }


        /// <summary>
        /// ポストの削除
        /// </summary>
        /// <param name="no">ポストNO</param>
        /// <param name="update">更新フラグ</param>
        public void DeletePost(int no, bool update = true)
        {
            var post = _root.PostDictionary[no];

            // The slot is found with Check, which compares post numbers, not object references.
            var objectIndex = _postScrollManager.GetObjectIndex(post, Check);
            _objectIndex.Remove(objectIndex);
            // Later keys are moved down one place, and the loop bound is taken while the row is
            // still present. For example, with 5 rows and slot 1 deleted, key 1 is removed, keys 2
            // to 4 become 1 to 3, and key 4 is removed, which leaves keys 0 to 3.
            for (int i = objectIndex + 1, max = _postScrollManager.ObjectNum; i < max; ++i)
            {
                _objectIndex[i - 1] = _objectIndex[i];
                _objectIndex.Remove(i);
            }
            _postScrollManager.RemoveObjectAt(objectIndex);
            // Passing false lets a caller delete several posts and refresh the rows only once.
            if (update)
            {
                _postScrollManager.CallUpdateCallbackAll();
            }

            // The "no posts" object is shown only when no rows remain.
            _postNoneObject.SetActive(_postScrollManager.ObjectNum == 0);
        }


        /// <summary>
        /// Two posts are treated as equal when their No values match. Both arguments must be Post,
        /// or the casts throw.
        /// </summary>
        private bool Check(object post1, object post2)
        {
            return ((Domain.Post.Post)post1).No == ((Domain.Post.Post)post2).No;
        }


        /// <summary>
        /// ポストの削除
        /// </summary>
        /// <param name="nos">ポストNOのリスト</param>
        public void DeletePosts(int[] nos)
        {
            // Each deletion skips its own refresh, and all rows are refreshed once after the loop.
            foreach (var no in nos)
            {
                DeletePost(no, false);
            }

            _postScrollManager.CallUpdateCallbackAll();
        }


        /// <summary>
        /// ポストの数を取得
        /// </summary>
        /// <returns>受け取ったポストの数</returns>
        public int GetPostNum()
        {
            // This counts the rows currently in the scroll list, not the posts in GlobalData.
            return _postScrollManager.ObjectNum;
        }

        /// <summary>
        /// 離籍によるポストの数を取得する
        /// </summary>
        public int GetPostAddNum()
        {
            // This counts the posts in GlobalData, not the displayed rows, whose IsRetentionLimit
            // is exactly 1.
            var num = 0;
            var posts = GlobalData.Instance.PostList.GetPosts();
            for (int i = 0, max = posts.Count; i < max; ++i)
            {
                if (posts[i].IsRetentionLimit == 1)
                {
                    ++num;
                }
            }
            return num;
        }

        /// <summary>
        /// 受け取れるポストの数を取得
        /// </summary>
        /// <returns>受け取れるポストの数</returns>
        public int GetReceivePostNum()
        {
            int num = 0;
            var posts = GlobalData.Instance.PostList.GetPosts();
            for (int i = 0, max = posts.Count; i < max; ++i)
            {
                var post = posts[i];
                // A post counts when its reward, taken at its objectNum, does not hit the upper
                // limit.
                var isUpperLimit = post.RewardObject.IsUpperLimit(post.RewardObject.objectNum);
                if (!isUpperLimit)
                {
                    ++num;
                }
            }
            return num;
        }


        /// <summary>
        /// オブジェクトのインスタンスのコールバック
        /// </summary>
        /// <param name="objectType">オブジェクトタイプ</param>
        /// <param name="objectId">オブジェクトID</param>
        /// <param name="format">画像解像度情報</param>
        private void ObjectSpriteCallback(int objectType, int objectId, ImageSize.Format format = ImageSize.Format.Default)
        {
            // Every slot is scanned, so all rows showing the same object type and id get the
            // loaded sprite.
            foreach (var index in _objectIndex.Keys)
            {
                if (_objectIndex[index].ObjectType == objectType &&
                    _objectIndex[index].ObjectId == objectId)
                {
                    // The typed null selects the PostDetailView component type. A slot for which
                    // no view comes back is skipped.
                    var objFv = _postScrollManager.GetObjectFromObjectIndex(index, (PostDetailView)null);
                    if (objFv != null)
                    {
                        objFv.ObjectDetail.SetSprite(_objectSprite.GetSprite(objectType, objectId, format));
                    }
                }
            }
        }


        /// <summary>
        /// This works like ObjectSpriteCallback but sets the back sprite of each matching row.
        /// </summary>
        private void ObjectSpriteBackCallback(int objectType, int objectId, ImageSize.Format format)
        {
            foreach (var index in _objectIndex.Keys)
            {
                if (_objectIndex[index].ObjectType == objectType &&
                    _objectIndex[index].ObjectId == objectId)
                {
                    var objFv = _postScrollManager.GetObjectFromObjectIndex(index, (PostDetailView)null);
                    if (objFv != null)
                    {
                        objFv.ObjectDetail.SetSpriteBack(_objectSprite.GetSprite(objectType, objectId, format));
                    }
                }
            }
        }
    }
}

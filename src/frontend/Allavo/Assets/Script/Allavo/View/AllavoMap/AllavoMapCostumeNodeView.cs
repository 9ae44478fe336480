/*
 * Map node for a costume record. Its sprite, tint, icon and NEW badge come from the record and
 * from the unlock and selectable state in AllavoMapCostumeList. Initialize must run before Refresh
 * or any override, because they all read _record. Refresh saves the selectable state, draws the
 * node and its tint from it, then loads the icon and sets the badge from the unlock state.
 */
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.AllavoMap;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.AllavoMap
{
    public class AllavoMapCostumeNodeView : AllavoMapNodeBaseView
    {
        private MasterAllavoMapCostumeRecord _record;  // コスチュームレコード

        /// <summary>
        /// Saved by Refresh and read again by the icon callback, so the icon tint matches the node
        /// tint.
        /// </summary>
        private bool _isSelectableNode; // 編集可能なノードか

        /// <summary>h初期化処理
        /// <summary>
        /// <param name="id">ノードID</param>
        /// <param name="depth">深度ID</param>
        /// <param name="height">高度ID</param>
        /// <param name="record">コスチュームノードのレコード</param>
        public void Initialize(int id, int depth, int height, MasterAllavoMapCostumeRecord record)
        {
            // The base setup takes the ids. The record is stored right after it.
            Initialize(id, depth, height);
            _record = record;
        }
        
        /// <summary>h更新処理
        /// <summary>
        public override void Refresh()
        {
	        // 編集可能なノードを把握しておく
            _isSelectableNode = GlobalData.Instance.AllavoMapCostumeList.IsSelectableNode(_record);

	        // ノード画像
	        _nodeImage.sprite = GetNodeSprite();
	        // The image is resized to the sprite just set, which is the open or the locked costume
	        // sprite.
	        _nodeImage.SetNativeSize();
			
	        // 編集可能なノードか
	        _nodeImage.color = GetNodeColor(_isSelectableNode);
	        
	        // アイコン画像
	        bool isUnlockNode = IsUnlockNode();
	        bool hasScenarioCG = AllavoMapUtil.HasScenarioWithCG(GetSpaceKind(), GetSpaceEffect());
	        AllavoMapSpriteManager.Instance.LoadIcon(GetSpaceKind(), GetSpaceEffect(), isUnlockNode, hasScenarioCG, (sprite) =>
	        {
		        _iconImage.sprite = sprite;
                // The icon gets the same selectable tint as the node.
                _iconImage.color = GetNodeColor(_isSelectableNode);
				AllavoMapSpriteManager.Instance.AddOutlineToSkill(GetSpaceKind(), GetSpaceEffect(), _iconImage.gameObject);
	        });
	        
	        // 開放時にNEWを表示する
	        if(isUnlockNode && IsDisplayNewIcon((AllavoMapSpaceKind) _record.space_kind, _record.space_effect))
	        {
		        // NEW shows only on unlocked nodes that the base class marks for it. The
		        // activeSelf checks skip SetActive calls that would change nothing.
		        if (!_newImage.gameObject.activeSelf)
		        {
			        _newImage.gameObject.SetActive(true);
		        }
	        }
	        else
	        {
		        if (_newImage.gameObject.activeSelf)
		        {
			        _newImage.gameObject.SetActive(false);
		        }
	        }
        }


        /// <summary>hspace_kindを返す
        /// <summary>
        public override AllavoMapSpaceKind GetSpaceKind()
        {
            return (AllavoMapSpaceKind) _record.space_kind;
        }


        /// <summary>hspace_effectを返す
        /// <summary>
        public override string GetSpaceEffect()
        {
            return _record.space_effect;
        }


        /// <summary>hアイコン画像を返す
        /// <summary>
        public override Sprite GetNodeSprite()
        {
            // 開放済み衣装の場合
            Sprite nodeSprite;
            // Unlocked nodes use the open sprite; locked nodes use the costume sprite.
            if (GlobalData.Instance.AllavoMapCostumeList.isUnlockNode(_record))
            {
                nodeSprite = AllavoMapSpriteManager.Instance.GetMainNodeOpen();
            }
            else
            {
                // まだ解除できない衣装の場合
                nodeSprite = AllavoMapSpriteManager.Instance.GetMainNodeCostume();
            }

            return nodeSprite;
        }


        /// <summary>h解放済み衣装ならtrue
        /// <summary>
        public override bool IsUnlockNode()
        {
            // Asks the costume list each time rather than saving the result.
            return GlobalData.Instance.AllavoMapCostumeList.isUnlockNode(_record);
        }
        
        
        /// <summary>h編集可能な状態のノードならtrue
        /// <summary>
        public override bool IsSelectableNode()
        {
            // Asks the list again each time, separately from the value Refresh saved.
            return GlobalData.Instance.AllavoMapCostumeList.IsSelectableNode(_record);
        }
	}
}

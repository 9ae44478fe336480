/*
 * Displays one event-map node backed by a master record, whose unlock and selectable state come
 * from the global event map list. Initialize must run before Refresh or any getter, since all of
 * them read the stored record. Refresh sets the base node sprite and tint at once, requests the
 * icon sprite through a callback, and toggles the new badge.
 */
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Unity;
using AssetBundles;
using Allavo.View.AllavoMap;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.AllavoMap;

namespace Allavo.View.EventMap
{
	public class EventMapNodeView : AllavoMapNodeBaseView 
	{
		private MasterEventMapRecord _record;
		private bool	_isSelectableNode;
		
		public EventMapNodeView()
		{
		}
		
		public void Initialize(int id, int depth, int height, MasterEventMapRecord record)
		{
			Initialize( id, depth, height );
			_record = record;
		}
		
		public override void Refresh()
		{
			// Cached in a field because the icon callback below reads it when the sprite arrives,
			// which may be after this method has returned.
			_isSelectableNode = GlobalData.Instance.EventMapList.IsSelectableNode(_record);

			_nodeImage.sprite = GetNodeSprite();
			_nodeImage.SetNativeSize();
			_nodeImage.color = GetNodeColor(_isSelectableNode);

			bool isUnlock  = IsUnlockNode();
			bool hasScenarioWithCG = AllavoMapUtil.HasScenarioWithCG(GetSpaceKind(), GetSpaceEffect());
			AllavoMapSpriteManager.Instance.LoadIcon(GetSpaceKind(), GetSpaceEffect(), isUnlock, hasScenarioWithCG, delegate(Sprite sprite)
			{
				_iconImage.sprite = sprite;
				_iconImage.color = GetNodeColor(_isSelectableNode);
				AllavoMapSpriteManager.Instance.AddOutlineToSkill(GetSpaceKind(), GetSpaceEffect(), _iconImage.gameObject);
			});

			// The badge shows only for unlocked nodes flagged for it; the activeSelf checks skip
			// SetActive calls that would change nothing.
			if( isUnlock && IsDisplayNewIcon((AllavoMapSpaceKind)_record.space_kind, _record.space_effect))
			{
				if( !_newImage.gameObject.activeSelf )
				{
					_newImage.gameObject.SetActive( true );
				}
			}
			else if( _newImage.gameObject.activeSelf )
			{
				_newImage.gameObject.SetActive( false );
			}

		}

		public override AllavoMapSpaceKind GetSpaceKind()
		{
			return (AllavoMapSpaceKind)_record.space_kind;
		}

		public override string GetSpaceEffect()	
		{
			return _record.space_effect;
		}

		// マップに表示するノードのアイコン
		public override Sprite GetNodeSprite()
		{
			Sprite sprite = null;

			// Unlocked records get the open sprite, all others the character sprite.
			if (GlobalData.Instance.EventMapList.isUnlockNode(_record)) {
				sprite = AllavoMapSpriteManager.Instance.GetMainNodeOpen ();
			} else {
				sprite = AllavoMapSpriteManager.Instance.GetMainNodeChara ();
			}

			return sprite;
		}

		public override bool IsUnlockNode()
		{
			return GlobalData.Instance.EventMapList.isUnlockNode(_record);
		}

		public override bool IsSelectableNode()
		{
			return GlobalData.Instance.EventMapList.IsSelectableNode(_record);
		}
	}
}

/*
 * Holds the unlocked event map nodes for all characters, keyed by character, depth and height. It
 * answers whether a node is unlocked or may be selected. Apply adds nodes without checking for
 * duplicates, and lookups return the first match.
 */
using System.Collections.Generic;
using Allavo.Infrastructure.WebAPI.EventMap;
using Allavo.Data.Master;

namespace Allavo.Domain.EventMap
{
    public class EventMapList
    {
        public EventMapList(EventMapResponse[] responses)
        {
            for (int i = 0; i < responses.Length; ++i)
            {
                _eventMaps.Add(new EventMap(responses[i]));
            }
        }

        private List<EventMap> _eventMaps = new List<EventMap>();

        public void Apply(EventMapResponse response)
        {
            _eventMaps.Add(new EventMap(response));
        }

        public EventMap GetEventMap(int charaId, int depthIndex, int heightIndex)
        {
            for (int i = 0; i < _eventMaps.Count; ++i)
            {
                if (_eventMaps[i].CharaId == charaId && _eventMaps[i].DepthIndex == depthIndex && _eventMaps[i].HeightIndex == heightIndex)
                {
                    return _eventMaps[i];
                }
            }
            return null;
        }

        public List<EventMap> GetEventMaps(int charaId)
        {
            // A new list each call, in insertion order, and empty when the character has no nodes.
            List<EventMap> list = new List<EventMap>();
            for (int i = 0; i < _eventMaps.Count; ++i)
            {
                if (_eventMaps[i].CharaId == charaId)
                {
                    list.Add(_eventMaps[i]);
                }
            }

            return list;
        }

        /// <summary>
        /// 選択できるノードかどうか判定
        /// </summary>
        public bool IsSelectableNode(int charaId, int depthIndex, int heightIndex)
        {
            // The root node (0,0) is always selectable.
            if (depthIndex == 0 && heightIndex == 0) { return true; }

            bool result = true;

            EventMap selectEventMap = GetEventMap(charaId, depthIndex, heightIndex);
            // An unlocked node is selectable as is; the checks below apply only to nodes not yet
            // unlocked.
            if(selectEventMap == null)
            {
                // Example: (3,0) needs (2,0) unlocked, so the height-0 line opens one depth at a
                // time.
                if(heightIndex == 0)
                {
                    int previewDepthIndex = depthIndex - 1;
                    if(previewDepthIndex < 0)
                    {
                        // Reached only with a depth other than 0; a negative depth is clamped so
                        // the check uses (0,0).
                        previewDepthIndex = 0;
                    }

                    EventMap checkEventMap = GetEventMap(charaId, previewDepthIndex, 0);
                    if(checkEventMap == null)
                    {
                        result = false;
                    }
                }
                else
                {
                    // Example: (3,2) needs the height-0 node at the same depth, (3,0), to be
                    // unlocked.
                    EventMap checkEventMap = GetEventMap(charaId, depthIndex, 0);
                    if(checkEventMap == null)
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 選択できるノードかどうか判定
        /// </summary>
        public bool IsSelectableNode(MasterEventMapRecord record)
        {
            return IsSelectableNode(record.chara_id, record.depth_index, record.height_index);
        }

        /// <summary>
        /// 解放されているかどうか
        /// </summary>
        public bool isUnlockNode(MasterEventMapRecord record)
        {
            // Unlocked means the node is present in the list.
            EventMap eventMap = GetEventMap(record.chara_id, record.depth_index, record.height_index);
            if(eventMap == null)
            {
                return false;
            }
            return true;
        }
    }
}

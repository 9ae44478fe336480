/*
 * Read-only view of one unlocked map node: a character id plus the node's depth and height
 * indexes, taken from the response. EventMapList uses these three values as the node's key.
 */
using Allavo.Infrastructure.WebAPI.EventMap;
using Allavo.Data.Master;

namespace Allavo.Domain.EventMap
{
    public class EventMap
    {
        private EventMapResponse _eventMapResponse;

        public EventMap(EventMapResponse response)
        {
            _eventMapResponse = response;
        }

        public int CharaId
        {
            get { return _eventMapResponse.charaId; }
        }

        public int DepthIndex
        {
            get { return _eventMapResponse.depthIndex; }
        }

        public int HeightIndex
        {
            get { return _eventMapResponse.heightIndex; }
        }
    }
}

/*
 * Holds an event id and its EMP amount. HasEMP is true when the amount is at least the requested
 * value, e.g. EMP 100 passes for 100 and fails for 101.
 */
namespace Allavo.Domain.EventMap
{
    public class EventMapPoint
    {
        public EventMapPoint(int eventId, int emp)
        {
            EventId = eventId;
            EMP = emp;
        }

        public int EventId
        {
            get;
            private set;
        }

        public int EMP
        {
            get;
            private set;
        }

        /// <summary>
        /// 指定したEMPを保持しているかどうか
        /// </summary>
        public bool HasEMP(int emp)
        {
            if(EMP < emp)
            {
                return false;
            }
            return true;
        }
    }
}

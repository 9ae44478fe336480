/*
 * Holds a point total and checks it against a cost: HasPoint is true when Point is at least the
 * value, e.g. 500 passes for 500 and fails for 501. The constructor does not clamp to the MIN and
 * MAX bounds.
 */
namespace Allavo.Domain.Exchange
{
    public class ExchangePoint
    {
        public static int EXCHANGE_POINT_MIN = 0;
        public static int EXCHANGE_POINT_MAX = 99999;

        public ExchangePoint(int point)
        {
            Point = point;
        }

        /// <summary>
        /// 現在の感知値
        /// </summary>
        public int Point
        {
            get;
            private set;
        }

        public bool HasPoint(int point)
        {
            if(Point < point)
            {
                return false;
            }
            return true;
        }
    }
}

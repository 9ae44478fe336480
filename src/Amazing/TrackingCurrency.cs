/*
 * Currency codes whose member names Advertise sends as the payment currency text.
 */
namespace Amazing
{
    // 計測(広告トラッキング)に送る通貨
    public enum TrackingCurrency
    {
        JPY,
    }
}

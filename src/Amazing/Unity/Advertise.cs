/*
 * Reports events and payments to an Android tracking SDK by calling static Java methods through
 * AndroidJavaClass.
 */
using UnityEngine;

namespace Amazing.Unity
{
    // 広告計測 (PartyTrack の Android SDK を呼ぶ)
    public static class Advertise
    {
        private const string PARTYTRACK_CLASS = "it.partytrack.sdk.Track";

        // 計測するイベント (管理画面に同じ名前で登録する)
        public enum PartyTrackEventType
        {
            TUTORIAL,   // チュートリアル完了
        }

        public static void PartytrackSendEvent(PartyTrackEventType eventType)
        {
            // The enum member name is sent as the event name, so renaming a member changes what is
            // reported.
            new AndroidJavaClass(PARTYTRACK_CLASS).CallStatic("event", eventType.ToString());
        }

        // 課金の計測。currency は TrackingCurrency の値
        public static void PartyTrackPaymentObserve(string itemName, int itemNum, int price, int currency)
        {
            // The price goes as a float and the currency as the TrackingCurrency member name; an
            // int with no named member turns into its digits.
            new AndroidJavaClass(PARTYTRACK_CLASS).CallStatic("payment", itemName, (float)price, ((TrackingCurrency)currency).ToString(), itemNum);
        }
    }
}

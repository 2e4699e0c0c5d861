using UnityEngine;

namespace lormeRel {
    /// <summary>
    /// The game's bridge to its Android side: analytics, store links and in-app purchase. Each
    /// call goes to the same-named method of the Android activity, on Android only; elsewhere
    /// nothing is sent, no app counts as installed and a purchase never completes. A completed
    /// purchase comes back from the Android side as MianCamera.PauchesComplete("shopId,retCode").
    /// </summary>
    public static class androidMethd {
        static void call(string method, params object[] args) {
            if (Application.platform == RuntimePlatform.Android) {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call(method, args);
            }
        }

        public static void onEvent(string eventId, string param) {
            call("onEvent", eventId, param);
        }

        public static void onPurchase(string item, int number, double price) {
            call("onPurchase", item, number, price);
        }

        public static void onUse(string item, int number) {
            call("onUse", item, number);
        }

        public static void onTdReward(string reason, double amount) {
            call("onTdReward", reason, amount);
        }

        public static void onMissionSuccess(string missionName) {
            call("onMissionSuccess", missionName);
        }

        public static void onMissionFaild(string missionName, string cause) {
            call("onMissionFaild", missionName, cause);
        }

        public static void EventLevel(int level) {
            call("EventLevel", level);
        }

        public static void Pauches(int shopId, string sku, string name, float price, int sendGold) {
            call("Pauches", shopId, sku, name, price, sendGold);
        }

        public static bool isInstallGame(string packageName) {
            if (Application.platform == RuntimePlatform.Android) {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                return jo.Call<bool>("isInstallGame", packageName);
            }
            return false;
        }

        public static void toGooglePlay(string packageName) {
            call("toGooglePlay", packageName);
        }

        public static void toWeb(string url) {
            Application.OpenURL(url);
        }

        public static void moreGame() {
            call("moreGame");
        }

        public static void Rate() {
            call("Rate");
        }

        public static void showExitGameDialog() {
            call("showExitGameDialog");
        }

        public static void showMobileToast(string msg) {
            call("showMobileToast", msg);
        }
    }
}

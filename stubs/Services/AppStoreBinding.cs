// Stand-in for the app store's purchase service, not rebuilt: a purchase request is printed and
// answered at once as unpaid, unless a test has set answersPaid (nothing else sets it).
using UnityEngine;

public static class AppStoreBinding {
    public static bool answersPaid;
    public static event System.Action<string, bool> purchaseFinished;   // (productId, paid)

    public static void purchaseProduct(string productId) {
        Debug.Log("App store asked to buy " + productId + ", answers " + (answersPaid ? "paid" : "unpaid"));
        if (purchaseFinished != null) purchaseFinished(productId, answersPaid);
    }
}

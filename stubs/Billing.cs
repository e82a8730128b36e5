// Stand-in for the platform billing SDK behind IAPManager: the Android activity whose ToPay the
// game calls through AndroidJavaClass, and which answers by sending a message to the
// "ChannelObject" game object. An order is a ToPay call that the Android bridge stand-in recorded;
// no order is ever paid by itself. Only a test's call to Pay marks one paid, and then the
// platform's success callback (Ourpalm_PaymentSuccess, with the product id) is delivered.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Billing
{
    static readonly Dictionary<string, int> s_Paid = new Dictionary<string, int>();

    /// <summary>The arguments of each order placed so far, oldest first.</summary>
    public static string[][] Orders
    {
        get
        {
            return AndroidJavaObject.Calls.Where(c => c.Contains(".ToPay("))
                .Select(c => c.Substring(c.IndexOf(".ToPay(") + 7).TrimEnd(')').Split(',')).ToArray();
        }
    }

    /// <summary>Pays the oldest unpaid order that names the product; false when there is none or nobody listens.</summary>
    public static bool Pay(string productId)
    {
        int placed = Orders.Count(o => o.Contains(productId));
        int paid;
        s_Paid.TryGetValue(productId, out paid);
        GameObject receiver = GameObject.Find("ChannelObject");
        if (paid >= placed || receiver == null) return false;
        s_Paid[productId] = paid + 1;
        receiver.SendMessage("Ourpalm_PaymentSuccess", productId, SendMessageOptions.DontRequireReceiver);
        return true;
    }
}

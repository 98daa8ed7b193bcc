// Stand-in for the app store behind FenveFen.BillingManager (the purchasing plugin). No payment
// is ever taken: a purchase is answered unpaid unless the host (a test's own call) set another
// answer for it. A paid product is kept as bought in a receipts file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Purchasing
{
    public enum PurchaseAnswer
    {
        Unpaid,
        Cancelled,
        Paid
    }

    public static class Store
    {
        static readonly Dictionary<string, PurchaseAnswer> answers = new Dictionary<string, PurchaseAnswer>();

        static string Receipts
        {
            get { return Path.Combine(Application.persistentDataPath, "store_receipts.txt"); }
        }

        /// <summary>
        /// Host call: how the player answers the next purchase of product in the store's dialog.
        /// </summary>
        public static void Answer(string product, PurchaseAnswer answer)
        {
            answers[product] = answer;
        }

        public static bool Owns(string product)
        {
            return File.Exists(Receipts) && Array.IndexOf(File.ReadAllLines(Receipts), product) >= 0;
        }

        public static void Buy(string product, Action<PurchaseAnswer> done)
        {
            PurchaseAnswer answer;
            if (!answers.TryGetValue(product, out answer))
            {
                answer = PurchaseAnswer.Unpaid;
            }
            answers.Remove(product);
            if (answer == PurchaseAnswer.Paid)
            {
                File.AppendAllText(Receipts, product + "\n");
            }
            Debug.Log("Store: " + product + " " + answer);
            done(answer);
        }
    }
}

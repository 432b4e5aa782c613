// Stand-in for the app-store billing: a purchase answers unpaid unless a test asked for paid.
using System;
using System.Collections.Generic;

namespace Store
{
    public static class StoreService
    {
        static readonly List<string> calls = new List<string>();
        static bool answerPaid;

        /// <summary>Every printed line so far, e.g. "[Store] BuyProduct no_ads -> unpaid".</summary>
        public static IReadOnlyList<string> Calls
        {
            get { return calls.ToArray(); }
        }

        /// <summary>For a test's own call: makes later purchases answer paid (true) or unpaid.</summary>
        public static void AnswerPaidForTests(bool paid)
        {
            answerPaid = paid;
        }

        /// <summary>Back to answering unpaid, records cleared.</summary>
        public static void Reset()
        {
            answerPaid = false;
            calls.Clear();
        }

        public static void BuyProduct(string productId, Action<bool> onResult)
        {
            bool paid = answerPaid;
            string line = "[Store] BuyProduct " + productId + " -> " + (paid ? "paid" : "unpaid");
            calls.Add(line);
            Console.WriteLine(line);
            if (onResult != null)
            {
                onResult(paid);
            }
        }
    }
}

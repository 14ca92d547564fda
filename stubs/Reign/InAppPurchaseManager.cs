// Stand-in for the Reign plugin's in-app purchase store: nothing can be bought here, so every
// product answers "not purchased". Only a test's own call records a purchase.
using System.Collections.Generic;

namespace Reign
{
    public static class InAppPurchaseManager
    {
        static readonly HashSet<string> purchased = new HashSet<string>();

        public static bool IsPurchased(string productID)
        {
            return purchased.Contains(productID);
        }

        public static void SetPurchasedForTest(string productID, bool value)
        {
            if (value)
                purchased.Add(productID);
            else
                purchased.Remove(productID);
        }
    }
}

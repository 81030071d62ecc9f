// Stand-in for the app store behind Unity IAP: every purchase answers unpaid unless a test has
// set AnswersPaid.
namespace UnityEngine.Purchasing
{
    public static class Store
    {
        /// <summary>Set only by tests; nothing in src, host or the assets sets it.</summary>
        public static bool AnswersPaid;

        public static bool Purchase(string productId)
        {
            Debug.Log("[Store] " + productId + (AnswersPaid ? ": paid" : ": not paid"));
            return AnswersPaid;
        }
    }
}

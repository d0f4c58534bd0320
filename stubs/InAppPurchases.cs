// Stand-in for the billing service behind InAppPurchases: no store is reachable here, so every
// purchase answers unpaid. Only a test's own call may set answersPaidInTest.
using System;

public class InAppPurchases
{
    private static InAppPurchases _instance = new InAppPurchases();
    public static InAppPurchases Instance { get { return _instance; } }

    public bool answersPaidInTest = false;

    public void Buy(int skuIndex, Action<int, bool, string> callback)
    {
        if (answersPaidInTest)
            callback(skuIndex, true, "paid (test)");
        else
            callback(skuIndex, false, "no store is reachable");
    }
}

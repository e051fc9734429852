// Stand-in for the app store's purchase service: there is no store here, so nothing can be bought.
// It answers unpaid for every product; only a test's own call to SetPurchased marks one bought.
using System.Collections.Generic;

public static class Store
{
	static HashSet<string> bought = new HashSet<string>();

	public static bool IsPurchased(string productId)
	{
		return bought.Contains(productId);
	}

	/// <summary>For tests only: marks the product bought, or unpaid again.</summary>
	public static void SetPurchased(string productId, bool paid)
	{
		if (paid)
			bought.Add(productId);
		else
			bought.Remove(productId);
	}
}

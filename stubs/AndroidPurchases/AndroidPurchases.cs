// Stand-in for the AndroidPurchases billing plug-in: each request is recorded and left unpaid; nothing here can pay.
using System.Collections.Generic;
using UnityEngine;

public static class AndroidPurchases
{
	public static readonly List<string> Requests = new List<string>();

	public static void PurchaseItem(string productId)
	{
		Requests.Add(productId);
		Debug.Log("AndroidPurchases: " + productId + " requested, not paid");
	}
}

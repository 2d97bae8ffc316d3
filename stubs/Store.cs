// Stand-in for the app-store billing plug-in (in-app purchases). It reaches no store: it takes the
// game's purchase and restore requests and answers them the way the plug-in does, on the product's
// booster object: position.x = 1 is paid, -1 is not paid (MenuBrain.processPurchases reads them).
// Every answer is "not paid" unless a test's own call to SetPaid has marked the product paid.
using System.Collections.Generic;
using UnityEngine;

namespace Billing
{
	public static class Store
	{
		static readonly HashSet<string> paidProducts = new HashSet<string>();

		// For tests only: the store answers this product as paid (or again as not paid).
		public static void SetPaid(string productID, bool paid)
		{
			if (paid) paidProducts.Add(productID);
			else paidProducts.Remove(productID);
		}

		public static void Purchase(string productID, Transform booster)
		{
			answer(booster, paidProducts.Contains(productID));
		}

		// productIDs[i] is the product of boosters[i]. Each paid product answers paid; when none is
		// paid the restore answers "not paid" once, on the first booster.
		public static void Restore(string[] productIDs, Transform[] boosters)
		{
			bool found = false;
			for (int i = 0; i < productIDs.Length && i < boosters.Length; i++)
			{
				if (paidProducts.Contains(productIDs[i]))
				{
					answer(boosters[i], true);
					found = true;
				}
			}
			if (!found && boosters.Length > 0) answer(boosters[0], false);
		}

		static void answer(Transform booster, bool paid)
		{
			Vector3 pos = booster.position;
			pos.x = paid ? 1 : -1;
			booster.position = pos;
		}
	}
}

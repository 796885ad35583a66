using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Jalvinix.Common
{
	public static class Utils
	{
		private static System.Random random = new System.Random();

		/// <summary>
		/// unit is "d", "h", "m" or "s"; anything else counts as seconds.
		/// </summary>
		public static TimeSpan GetTimeSpan(int amount, string unit)
		{
			switch (unit)
			{
				case "d":
					return TimeSpan.FromDays(amount);
				case "h":
					return TimeSpan.FromHours(amount);
				case "m":
					return TimeSpan.FromMinutes(amount);
				default:
					return TimeSpan.FromSeconds(amount);
			}
		}

		public static bool CheckForInternetConnection()
		{
			return Application.internetReachability != NetworkReachability.NotReachable;
		}

		public static void RemoveAllChildren(Transform parent)
		{
			var children = new List<Transform>();
			foreach (Transform child in parent)
			{
				children.Add(child);
			}

			foreach (Transform child in children)
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}

		/// <summary>
		/// An index drawn by weight: with weights 5, 3 and 2 (total 10), index 0 comes half the time.
		/// </summary>
		public static int ReturnRandomElementWithWeight(List<int> weights, int total)
		{
			int roll = random.Next(0, total);
			for (int i = 0; i < weights.Count; i++)
			{
				if (roll < weights[i])
				{
					return i;
				}

				roll -= weights[i];
			}

			return weights.Count - 1;
		}

		public static byte[] GetBytes(string text)
		{
			return Encoding.UTF8.GetBytes(text ?? string.Empty);
		}
	}
}

/*
 * Debug overlay that, on every OnGUI call, counts all loaded Unity objects by runtime type. It
 * shows the managed heap size, then one label per type with the most numerous type first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class DetectLeaks : MonoBehaviour
{
	void OnGUI()
	{
		Object[] objects = Object.FindObjectsOfType(typeof(Object));
		Dictionary<string, int> counts = new Dictionary<string, int>();
		foreach (var o in objects)
		{
			string type = o.GetType().ToString();
			if (counts.ContainsKey(type))
			{
				counts[type]++;
			}
			else
			{
				counts[type] = 1;
			}
		}
		List<KeyValuePair<string, int>> sortedCounts = new List<KeyValuePair<string,int>>(counts);
		sortedCounts.Sort(
			delegate(KeyValuePair<string, int> firstPair,
				KeyValuePair<string, int> nextPair)
			{
				// Comparing next to first reverses the order, so counts of 3 and 7 list the 7
				// first.
				return nextPair.Value.CompareTo(firstPair.Value);
			}
		);
		// Passing false forces no collection, so the figure can include garbage not yet collected.
		GUILayout.Label(GC.GetTotalMemory(false).ToString());
		foreach (var keyValue in sortedCounts)
		{
			GUILayout.Label(keyValue.Key + ": " + keyValue.Value);
		}
	}
}

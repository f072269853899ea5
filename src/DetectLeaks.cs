using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class DetectLeaks : MonoBehaviour
{
	/// <summary>
	/// OnGUI can run several times per frame, and each run rescans every loaded object.
	/// </summary>
	void OnGUI()
	{
		Object[] objects = Object.FindObjectsOfType(typeof(Object));
		Dictionary<string, int> dict = new Dictionary<string, int>();
		foreach (var o in objects)
		{
			string type = o.GetType().ToString();
			if (dict.ContainsKey(type))
			{
				dict[type]++;
			}
			else
			{
				dict[type] = 1;
			}
		}
		List<KeyValuePair<string, int>> dictionary = new List<KeyValuePair<string,int>>(dict);
		// Largest counts first.
		dictionary.Sort(
			delegate(KeyValuePair<string, int> firstPair,
				KeyValuePair<string, int> nextPair)
			{
				return nextPair.Value.CompareTo(firstPair.Value);
			}
		);
		// Managed heap bytes, read without forcing a collection.
		GUILayout.Label(GC.GetTotalMemory(false).ToString());
		foreach (var keyValue in dictionary)
		{
			GUILayout.Label(keyValue.Key + ": " + keyValue.Value);
		}
	}
}

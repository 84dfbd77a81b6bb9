// Stands in for the Playtomic analytics client (an outside web service). Nothing is sent: what
// it is given is kept here and written to the log.
using System.Collections.Generic;
using UnityEngine;

public static class Playtomic
{
	public static long SWFID;
	public static string GUID;
	public static string APIKey;
	public static bool Initialized;

	public static void Initialize(long swfId, string guid, string apiKey)
	{
		SWFID = swfId;
		GUID = guid;
		APIKey = apiKey;
		Initialized = true;
		Debug.Log("Playtomic.Initialize " + swfId + " " + guid);
	}

	public static class Log
	{
		/// <summary>Every view and metric kept, as "View" or "name/group".</summary>
		public static List<string> Sent = new List<string>();

		public static void View()
		{
			Keep("View");
		}

		public static void CustomMetric(string name, string group)
		{
			Keep(name + "/" + group);
		}

		private static void Keep(string metric)
		{
			if (!Initialized)
			{
				Debug.LogWarning("Playtomic: not initialised, dropped " + metric);
				return;
			}
			Sent.Add(metric);
			Debug.Log("Playtomic: " + metric);
		}
	}
}

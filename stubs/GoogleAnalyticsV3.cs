// Stand-in for the GoogleAnalyticsV3 plug-in, an analytics service: LogScreen records and prints the screen's name.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
	public List<string> screens = new List<string>();

	public void LogScreen(string title) {
		screens.Add(title);
		Console.WriteLine("Analytics: screen " + title);
	}
}

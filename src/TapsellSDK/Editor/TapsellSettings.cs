/*
 * Editor helper reporting the bundled plugin version and storing the latest known version in
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEditor;

namespace TapsellSDK.Editor
{
	public class TapsellSettings
	{
		private static string pluginVersion = "3.0.31";

		public static string getPluginVersion ()
		{
			return pluginVersion;
		}

		public static void setLatestPluginVersion (string newVersion)
		{
			PlayerPrefs.SetString ("TapsellLatestVersion", newVersion);
		}

		public static string getLatestPluginVersion ()
		{
			// Returns null when no latest version has been stored.
			return PlayerPrefs.GetString ("TapsellLatestVersion", null);
		}
	}
}

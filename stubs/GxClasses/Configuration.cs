// Stand-in for the GeneXus .NET runtime's configuration (GeneXus.Configuration), written from this project's calls only.
// Settings are the running program's appSettings (its App.config).
using System.Configuration;

namespace GeneXus.Configuration
{
	public static class Config
	{
		public static bool GetValueOf(string key, out string value)
		{
			value = ConfigurationManager.AppSettings[key];
			if (value == null)
			{
				value = "";
				return false;
			}
			return true;
		}

		// A language property is read from the key Language-<language>-<property>, e.g. Language-English-date_fmt.
		public static string GetLanguageProperty(string language, string property)
		{
			string value;
			GetValueOf("Language-" + language + "-" + property, out value);
			return value;
		}
	}

	public static class Preferences
	{
		public enum StorageTimeZonePty
		{
			Undefined,
			UTC
		}

		internal static StorageTimeZonePty StorageTimezone = StorageTimeZonePty.Undefined;

		public static void setStorageTimezonePty(StorageTimeZonePty value)
		{
			StorageTimezone = value;
		}
	}
}

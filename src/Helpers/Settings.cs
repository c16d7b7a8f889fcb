using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Myapp.Helpers
{
	/// <summary>
	/// The app's preferences, kept by the settings plug-in across starts.
	/// </summary>
	public static class Settings
	{
		private static ISettings AppSettings
		{
			get { return CrossSettings.Current; }
		}

		/// <summary>
		/// The purchase record; empty until the store reports a purchase.
		/// </summary>
		public static string BuyApp
		{
			get { return AppSettings.GetValueOrDefault("BuyApp", string.Empty); }
			set { AppSettings.AddOrUpdateValue("BuyApp", value); }
		}

		/// <summary>
		/// Pages opened so far, counted for the interstitial.
		/// </summary>
		public static int ShowAds
		{
			get { return AppSettings.GetValueOrDefault("ShowAds", 0); }
			set { AppSettings.AddOrUpdateValue("ShowAds", value); }
		}

		/// <summary>
		/// Whether leaving the current page calls the ad service's ShowMe.
		/// </summary>
		public static bool ShowMe
		{
			get { return AppSettings.GetValueOrDefault("ShowMe", false); }
			set { AppSettings.AddOrUpdateValue("ShowMe", value); }
		}
	}
}

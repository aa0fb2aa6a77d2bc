/*
 * Holds four public compile-time string constants, grouped under one class so they can be reached
 * from anywhere.
 */
namespace LansaNo.App
{
	public class DefineSdk
	{
		public const string AppleId = "YOUR_APPLE_ID";
		public const string AdIronSource = "YOUR_IRONSOURCE_APP_KEY";
		public const string AppsFlyerDevKey = "";
		public const string TenjinApiKey = "YOUR_TENJIN_API_KEY";
	}
}

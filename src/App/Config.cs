namespace LansaNo.App
{
	/// <summary>
	/// Passed to SignatureVerify.IsCorrect as the channel name; a placeholder like those in DefineSdk.
	/// </summary>
	public static class Config
	{
		public const string SignatureMd5 = "YOUR_SIGNATURE_MD5";
	}
}

/*
 * Distinguishes normal play from bonus play.
 */
namespace LansaNo.App.Manager
{
	// ゲームの状態
	public enum GameMode
	{
		/// <summary>
		/// Normal is zero, the default value.
		/// </summary>
		Normal,
		Bonus
	}
}

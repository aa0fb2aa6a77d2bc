namespace LansaNo.App.Manager
{
	public enum GameStatus
	{
		/// <summary>
		/// Init is 0 and is the default. Reordering entries changes their integer values.
		/// </summary>
		Init,
		Top,
		Startup,
		Play,
		GameOver,
		Complete,
		Result,
		Reward,
		Reset
	}
}

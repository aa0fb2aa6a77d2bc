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
		Reset,

		/// <summary>
		/// Upper bounds compared with <=: through Play the stage is running, so moving platforms
		/// move until it is over.
		/// </summary>
		Auto = Play,
		Quest = Play,
	}
}

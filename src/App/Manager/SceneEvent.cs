namespace LansaNo.App.Manager
{
	/// <summary>
	/// Steps of a scene change, in the order SceneManager sends them: a new scene is PreLoad,
	/// Loaded, Showed; a return to a listed scene is Hide, Hidden.
	/// </summary>
	public enum SceneEvent
	{
		PreLoad,
		Loaded,
		Showed,
		Hide,
		Hidden,
	}
}

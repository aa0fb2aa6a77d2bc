namespace LansaNo.App.Manager
{
	/// <summary>
	/// Hands out identification numbers.
	/// </summary>
	public interface IID
	{
		int GetID();
	}
}

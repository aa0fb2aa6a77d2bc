/*
 * String constants for Unity tag names; the nested Game class holds only a private prefix.
 */
namespace LansaNo.App
{
	public class Tag
	{
		public const string Camera = "MainCamera";
		public const string Player = "Player";

		public class Game
		{
			const string Prefix = "Game/";
		}
	}
}

/*
 * Enumerates the kinds of effect.
 */
namespace LansaNo.App.Manager
{
	public enum EffectType
	{
		Spray,
		GoalGround,
		DeadBlood,
		Rain,

		/// <summary>
		/// Max equals the number of real kinds, four here.
		/// </summary>
		Max,
	}
}

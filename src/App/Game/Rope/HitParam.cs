/*
 * Carries no data; Cutter passes one shared instance to every OnHit it calls.
 */
namespace LansaNo.App.Game.Rope
{
    public class HitParam
    {
    }
}

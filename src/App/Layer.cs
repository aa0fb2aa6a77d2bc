/*
 * Names the project's layers as string constants and turns a layer name into its index or into
 * bitmasks.
 */
using UnityEngine;

namespace LansaNo.App
{
	public static class Layer
	{
		public const string Default = "Default";
		public const string Rope = "Rope";
		public const string Human = "Human";
		public const string IgnoreHuman = "IgnoreHuman";
		public const string HumanColl = "HumanColl";
		public const string IgnoreRope = "IgnoreRope";
		public const string Enemy = "Enemy";
		public const string EnemyZone = "EnemyZone";
		public const string HumanEnemy = "HumanEnemy";
		public const string Detection = "Detection";
		public const string Shell = "Shell";
		public const string Gimmick = "Gimmick";
		public const string Cage = "Cage";

		public static int Number(string name)
		{
			return LayerMask.NameToLayer(name);
		}
		public static int Mask(string name)
		{
			// A single-bit mask, e.g. a layer at index 8 gives 1 << 8 = 256.
			return 0x1 << Number(name);
		}
		public static int Inverse(string name)
		{
			// Every bit set except the layer's own; index 8 gives ~256, which is a negative int.
			return ~(0x1 << Number(name));
		}
		public static int Exclusive(string name)
		{
			// Also clears bit 31, so index 8 gives 0x7FFFFEFF: non-negative, and layer 31 is
			// excluded along with the named one.
			return 0x7fffffff & Inverse(name);
		}
	}
}

/*
 * Id and name pair whose equality and hash use Id alone, so differing Names still compare equal.
 */
using System;

namespace LansaNo.Data
{
	[Serializable]
	public class Identifier
	{
		public int Id;
		public string Name;

		public override bool Equals(object obj)
		{
			var other = obj as Identifier;
			return other != null && other.Id == Id;
		}

		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}
	}
}

/*
 * Serializable level record holding a number and an element list, which Init resets for reuse.
 */
using System;
using System.Collections.Generic;

namespace LansaNo.Data
{
	[Serializable]
	public class LevelData
	{
		[Serializable]
		public class Element : SortingObject
		{
			public int Dummy;
		}


		public int No;
		public List<Element> Elements = new List<Element>();

		//================================================== 関数(public)

		//------------------------------------- Initializer

		public void Init(int no)
		{
			No = no;
			// Empties the existing list in place rather than allocating a new one.
			Elements.Clear();
		}
	}
}

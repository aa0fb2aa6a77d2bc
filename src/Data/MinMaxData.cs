/*
 * Serializable generic holder of a Min and a Max of type T.
 */
using System;

namespace LansaNo.Data
{
	[Serializable]
	public class MinMaxData<T>
	{
		public T Min;
		public T Max;
	}
}

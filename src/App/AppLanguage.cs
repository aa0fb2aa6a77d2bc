/*
 * Reports the app language, which is always Simplified Chinese whatever the device setting.
 */
using UnityEngine;

namespace LansaNo.App
{
	public static class AppLanguage
	{
		public static SystemLanguage Language { get { return SystemLanguage.ChineseSimplified; } }
	}
}

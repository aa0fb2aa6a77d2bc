using UnityEngine;

namespace LansaNo.Utility
{
    /// <summary>
    /// Play, retry and clear codes need {0} filled via string.Format before sending; every Send
    /// method only writes its code to the Unity debug log.
    /// </summary>
    public static class AdbrixUtility
    {
        #region Constants

        /// <summary>게임 시작</summary>
        public const string CodeStart = "startup";

        /// <summary>게임 플레이</summary>
        public const string CodePlay = "start_{0}";

        /// <summary>게임 재도전</summary>
        public const string CodeRetry = "retry_{0}";

        /// <summary>게임 클리어</summary>
        public const string CodeClear = "clear_{0}";

        #endregion

        /// <summary>
        /// 최초 기록 제출
        /// </summary>
        /// <param name="code">이벤트 코드</param>
        public static void SendFirstTime(string code)
        {
            // A null code concatenates as empty, logging only the prefix.
            Debug.Log("AdbrixUtility.SendFirstTime " + code);
        }

        /// <summary>
        /// 기록 재도전
        /// </summary>
        /// <param name="code">이벤트 코드</param>
        public static void SendRetention(string code)
        {
            Debug.Log("AdbrixUtility.SendRetention " + code);
        }

        /// <summary>
        /// 구매 이벤트
        /// </summary>
        public static void SendBuy(string code)
        {
            Debug.Log("AdbrixUtility.SendBuy " + code);
        }
    }
}

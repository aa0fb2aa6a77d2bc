/*
 * Each call writes one log line made of the class name, the method name and its arguments, joined
 * by single spaces. For example, SendBonusGet(5, 2) logs "GAUtility.SendBonusGet 5 2". No state is
 * kept, so the methods may be called in any order, and Initialize is not needed before the others.
 * Any int is accepted, zero and negative numbers included, and is logged unchanged.
 */
using UnityEngine;

namespace LansaNo.Utility
{
    /// <summary>
    /// Game analytics events; like AdbrixUtility, every Send method only writes its event to the
    /// Unity debug log.
    /// </summary>
    public static class GAUtility
    {
        public static void Initialize()
        {
            Debug.Log("GAUtility.Initialize");
        }

        public static void SendLevelStart(int stageNo)
        {
            Debug.Log("GAUtility.SendLevelStart " + stageNo);
        }

        public static void SendLevelComplete(int stageNo)
        {
            Debug.Log("GAUtility.SendLevelComplete " + stageNo);
        }

        public static void SendLevelFail(int stageNo)
        {
            Debug.Log("GAUtility.SendLevelFail " + stageNo);
        }

        public static void SendBonusStart(int stageNo, int avatarNo)
        {
            Debug.Log("GAUtility.SendBonusStart " + stageNo + " " + avatarNo);
        }

        public static void SendBonusGet(int stageNo, int avatarNo)
        {
            Debug.Log("GAUtility.SendBonusGet " + stageNo + " " + avatarNo);
        }

        public static void SendBonusBreak(int stageNo, int avatarNo)
        {
            Debug.Log("GAUtility.SendBonusBreak " + stageNo + " " + avatarNo);
        }

        public static void SendRewardNormal(int stageNo)
        {
            Debug.Log("GAUtility.SendRewardNormal " + stageNo);
        }

        public static void SendRewardRandom(int count)
        {
            Debug.Log("GAUtility.SendRewardRandom " + count);
        }
    }
}

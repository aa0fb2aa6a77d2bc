/*
 * Builds a level name from an id and forwards level start, fail and finish to TJUtils; fail and
 * finish reuse the name from the last Level_Enter.
 */
using UnityEngine;

public class GameTJ
{
    static string currLevelName;

    #region stage
    static void setLevelName(int id, bool isSpecial)
    {
        // Id 7 gives "L_7", or "S_7" when isSpecial is set.
        currLevelName = string.Format(isSpecial ? "S_{0}" : "L_{0}", id);
    }

    public static void Level_Enter(int id, bool isSpecial = false)
    {
        setLevelName(id, isSpecial);
        TJUtils.StartLevel(currLevelName);
    }
    public static void Level_Fail()
    {
        TJUtils.FailLevel(currLevelName, null);
    }
    public static void Level_Succ()
    {
        TJUtils.FinishLevel(currLevelName, null);
    }
    #endregion
}

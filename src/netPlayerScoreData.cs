using UnityEngine;

/// <summary>
/// One row of the multiplayer score board (BattleView). A class, since rows are changed through
/// foreach variables.
/// </summary>
public class netPlayerScoreData
{
    public int m_id;
    public string m_Name;
    public int m_score;
    public int m_killNum;
    public int m_diedNum;
    // The id of the player this one killed last, -1 for none.
    public int m_lastKillIdx = -1;
    // Index 0..3 into BattleView's head icons.
    public int m_headicon;
    public int m_roleLevel;
    public int m_roleExp;
    // The speaker icon of the row, shown while the player talks.
    public GameObject m_audioFlag;
}

/// <summary>
/// Per-level progress. The total accumulates across plays and drives unlocking.
/// </summary>
public class LevelSaveData
{
    // best score
    public int m_TopScore = 0;

    // full score
    public int m_TotalScore = 0;

    public LevelSaveData()
    {
    }
}

/// <summary>
/// Holds nine LevelSaveData entries, all created in the constructor; totalScore adds up their
/// m_TotalScore values, and the indexer returns one level and throws outside 0 to 8.
/// </summary>
public class ThemeSaveData
{
    public LevelSaveData[] m_Levels = new LevelSaveData[9];

    public ThemeSaveData()
    {
        for(int i=0; i<9; ++i)
        {
            m_Levels[i] = new LevelSaveData();
        }
    }

    public int totalScore
    {
        get
        {
            int sum = 0;
            for(int i=0; i<m_Levels.Length; ++i)
            {
                sum += m_Levels[i].m_TotalScore;
            }

            return sum;
        }
    }

    public LevelSaveData this[int idx]
    {
        get { return m_Levels[idx]; }
    }
}

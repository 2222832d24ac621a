/// <summary>
/// Holds progress for sixteen themes, each filled with a ThemeSaveData in the constructor so the
/// indexer returns a ready object; totalScore adds up every theme's level totals.
/// </summary>
public class GameSaveData
{
    public ThemeSaveData[] m_Themes = new ThemeSaveData[16];

    public GameSaveData()
    {
        for(int i=0; i<m_Themes.Length; ++i)
        {
            m_Themes[i] = new ThemeSaveData();
        }
    }

    public int totalScore
    {
        get
        {
            int sum = 0;
            for (int i = 0; i < m_Themes.Length; ++i)
            {
                sum += m_Themes[i].totalScore;
            }

            return sum;
        }
    }

    public ThemeSaveData this[int idx]
    {
        get { return m_Themes[idx]; }
    }
}

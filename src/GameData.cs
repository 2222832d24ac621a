/*
 * Collects the ThemeData components under this object at app init, exposes them by index, and sums
 * their complete scores across all themes.
 */
using UnityEngine;

public class GameData : AppComponent
{
	private ThemeData[] m_Themes;

	public override void OnAppInit()
	{
		m_Themes = GetComponentsInChildren<ThemeData>();
	}

	public ThemeData this[int idx]
	{
		get { return m_Themes[idx];}
	}

	public int completeScore
	{
		get
		{
			int complete = 0;
			
			for(int i = 0; i < m_Themes.Length; i ++)
			{
				complete += m_Themes[i].completeScore;
			}
			
			return complete;
		}
	}
}

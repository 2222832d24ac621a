/*
 * Describes one theme as a scene component with an id, a piece shape, an icon and its levels, and
 * sums the levels' complete scores.
 */
using UnityEngine;

public enum PiceType {
	Unknown = -1,
	Cube = 0,
	Square,
	Rectangle,
	Pentagon,
	Hexagon,
	Circle,
}

public class ThemeData : MonoBehaviour {

	public string m_ThemeStringId;
	public PiceType m_PiceType;
	public Sprite m_Icon;
	public LevelGameData[] m_Levels = new LevelGameData[9];

	/// <summary>
	/// Adds up every slot, so each of the nine default slots must be assigned or the loop hits a
	/// null entry.
	/// </summary>
	public int completeScore {
		get {
			int sum = 0;
			for (int i=0; i<m_Levels.Length; i++) {
				sum += m_Levels[i].m_CompleteScore;
			}
			return sum;
		}
	}

	public LevelGameData this[int idx] {
		get {
			return m_Levels[idx];
		}
	}
}

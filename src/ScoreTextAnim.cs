/*
 * Plain data holder for one moving score label: its object, text and rect, a timer, start and end
 * positions, and a total score value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreTextAnim
{
	public GameObject m_GameObject;
	public Text m_Text;
	public RectTransform m_RectTransform;
	
	public float m_Timer;
	
	public Vector2 m_StartPosition;
	public Vector2 m_EndPosition;
	
	public int m_NewTotalScore;
}

/*
 * Asset that holds a pair of colors, both white by default, and can be created from the
 * Custom/BackgroundColors menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BackgroundColors", menuName = "Custom/BackgroundColors")]
public class BackgroundColors : ScriptableObject
{
	public Color m_Color1 = Color.white;
	public Color m_Color2 = Color.white;
}

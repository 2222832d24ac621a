/*
 * Two-button dialog that shows a title and message and runs whichever callback the pressed button
 * or the escape key selects.
 */
using UnityEngine;
using UnityEngine.UI;

public class YesNoDialogScreen : UIScreen {

	public Text m_TitleText;
	public Text m_MessageText;
	public Text m_YesText;
	public Text m_NoText;

	private DialogCallback m_Positive;
	private DialogCallback m_Negative;
	private bool m_EscapeMeansYes;

	/// <summary>
	/// Call before showing; callbacks persist until replaced, and the button captions are not
	/// changed here.
	/// </summary>
	public void SetParameters(string title, string message, DialogCallback positive, DialogCallback negative, bool escapeMeansYes)
	{
		m_TitleText.text = title;
		m_MessageText.text = message;
		m_Positive = positive;
		m_Negative = negative;
		m_EscapeMeansYes = escapeMeansYes;
	}

	/// <summary>
	/// The escapeMeansYes flag decides which button escape presses, including the animation guard.
	/// </summary>
	public override void OnEscapeKey ()
	{
		if (m_EscapeMeansYes)
		{
			YesButtonClick();
		}
		else
		{
			NoButtonClick();	
		}
	}

	public void YesButtonClick()
	{
		if (!screenAnim)
		{
			ButtonSound();

			// A null callback just closes nothing; only the click sound plays.
			if (m_Positive != null)
			{
				m_Positive();
			}
		}
	}

	public void NoButtonClick()
	{
		if (!screenAnim)
		{
			ButtonSound();

			if (m_Negative != null)
			{
				m_Negative();
			}
		}
	}
}

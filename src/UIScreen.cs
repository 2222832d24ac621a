/*
 * Base class for animated screens that holds the app reference and drives the animator's Visible
 * flag. It also runs the show and hide hooks that subclasses override.
 */
using UnityEngine;

public class UIScreen : MonoBehaviour
{
	public delegate void DialogCallback();

	private App m_App;
	private Animator m_ScreenAnimator;
	private bool m_ScreenAnim = false;

	public App app
	{
		get
		{
			return m_App;
		}
	}

	public bool screenAnim
	{
		get
		{
			return m_ScreenAnim;
		}
	}

	/// <summary>
	/// Must run before Show, Hide or ButtonSound, which use the app and animator it stores.
	/// </summary>
	public void AppInit(App app)
	{
		m_App = app;
		m_ScreenAnimator = GetComponent<Animator>();
	}

	public virtual void OnStartShow()
	{
		
	}

	public virtual void OnEndShow()
	{

	}

	public virtual void OnStartHide()
	{
		
	}

	public virtual void OnEndHide()
	{
		
	}

	public virtual void OnEscapeKey()
	{

	}

	public void Show()
	{
		m_ScreenAnimator.SetBool("Visible", true);

		// Stays true until ShowAnimEnd or HideAnimEnd is called; until then subclasses that check
		// screenAnim ignore button presses.
		m_ScreenAnim = true;

		// Includes inactive children, so hidden texts are localized before the OnStartShow hook.
		TextLocalization[] texts = GetComponentsInChildren<TextLocalization>(true);
		foreach (TextLocalization t in texts)
		{
			t.Localize(app.localization);
		}
		OnStartShow();
	}

	public void Hide()
	{
		m_ScreenAnimator.SetBool("Visible", false);

		m_ScreenAnim = true;

		OnStartHide();
	}

	public void HideAnimEnd()
	{
		m_ScreenAnim = false;
		OnEndHide();
	}

	public void ShowAnimEnd()
	{
		m_ScreenAnim = false;
		OnEndShow();
	}

	public void ButtonSound()
	{
		app.soundController.Play("button", -1f);
	}
}

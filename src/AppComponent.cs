/*
 * Base for components that need the App: AppInit stores the reference first and then calls the
 * OnAppInit hook, so overrides can already use app.
 */
using UnityEngine;

public class AppComponent : MonoBehaviour
{
	private App m_App;

	public void AppInit(App app)
	{
		m_App = app;

		OnAppInit();
	}

	public virtual void OnAppInit()
	{
	}

	public App app
	{
		get { return m_App; }
	}
}

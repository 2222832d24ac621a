/*
 * Keeps an orthographic camera framed so the longer screen side spans one world unit, and also
 * runs in the editor; the size is recalculated only when the resolution changes, and the zeroed
 * cached size forces this on the first frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BackgroundCamera : MonoBehaviour
{
	private Camera m_Camera;
	
	private int m_Width;
	private int m_Height;
	
	private void SetupCamera()
	{
		if(Screen.width > Screen.height)
		{
			// For example, 1920x1080 gives 0.5 * 1080 / 1920 = 0.28125, a view 0.5625 units tall
			// and 1 unit wide.
			m_Camera.orthographicSize = 0.5f * ((float)Screen.height / Screen.width);
		}
		else
		{
			m_Camera.orthographicSize = 0.5f;
		}
	}

	private void Update()
	{
		if(m_Camera == null)
		{
			m_Camera = GetComponent<Camera>();
		}
	
		if(Screen.width != m_Width || Screen.height != m_Height)
		{
			SetupCamera();
			
			m_Width = Screen.width;
			m_Height = Screen.height;
		}
	}
}

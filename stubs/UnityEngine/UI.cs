// Stand-in for the Unity engine (not Unity): the UI components that src/ uses, as plain state. Nothing is
// drawn.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
		public float fillAmount = 1f;

		/// <summary>
		/// Sprites here have no size, so the rect is left as it is.
		/// </summary>
		public void SetNativeSize()
		{
		}
	}

	public class RawImage : MonoBehaviour
	{
		public Material material;
	}

	public class Button : MonoBehaviour
	{
		public bool interactable = true;
	}
}

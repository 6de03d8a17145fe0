// Stand-in for Unity's UI (UnityEngine.UI) and TextMesh Pro (TMPro): not the packages, only the
// fields that the game's screens set; nothing is drawn, the start prints the texts.
namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Color color = Color.white;
		public float fillAmount = 1f;
		public Sprite sprite;
	}

	public class Text : Behaviour
	{
		public string text = "";
	}

	public class GridLayoutGroup : Behaviour
	{
		public Vector2 cellSize;
		public Vector2 spacing;
	}

	public class ScrollRect : Behaviour
	{
		public float verticalNormalizedPosition;
	}
}

namespace TMPro
{
	public class TextMeshProUGUI : UnityEngine.Behaviour
	{
		public string text = "";
		public UnityEngine.Color color = UnityEngine.Color.white;
	}
}

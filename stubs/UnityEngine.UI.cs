// Stand-in for the engine's UnityEngine.UI: a text and an image, holding what they would show.
namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
		public Color color = Color.white;
	}

	public class Image : Behaviour {
		public Sprite sprite;
	}
}

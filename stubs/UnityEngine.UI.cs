// Stand-in for the Unity engine's UI: the widgets that the menu and the race screens set.
namespace UnityEngine.UI {
	public class Text : Behaviour { public string text = ""; public Color color = Color.white; }
	public class Image : Behaviour { public Sprite sprite; }
	public class Slider : Behaviour { public float value; }
	public class Button : Behaviour { }
}

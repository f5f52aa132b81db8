// Stand-in for the Unity engine: Font (a blank font object) and GUIText (holds its text, draws nothing).
namespace UnityEngine
{
	public class Font : Object
	{
		public Font() { }
		public Font(string name) { m_Name = name; }

		public Material material { get; set; }
		public bool dynamic { get { return true; } }
		public int fontSize { get { return 16; } }

		public bool HasCharacter(char c) { return true; }
		public void RequestCharactersInTexture(string characters) { }
		public void RequestCharactersInTexture(string characters, int size) { }
	}

	public class GUIElement : Behaviour
	{
	}

	public class GUIText : GUIElement
	{
		public string text { get; set; }
		public Font font { get; set; }
		public Color color { get; set; }
		public int fontSize { get; set; }
	}
}

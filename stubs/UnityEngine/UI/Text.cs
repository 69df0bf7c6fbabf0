// Stand-in for Unity's UI Text (uGUI): holds the string and font settings.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
		public FontStyle fontStyle;
	}
}

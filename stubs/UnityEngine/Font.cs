// Stand-in for Unity's Font and FontStyle (engine).
namespace UnityEngine
{
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public sealed class Font : Object { }
}

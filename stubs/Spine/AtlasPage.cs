// Stand-in for the Spine runtime's AtlasPage, the page a TextureLoader fills (Spine).
namespace Spine {
	public class AtlasPage {
		public string name;
	}
}

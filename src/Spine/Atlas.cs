/*
 * Declares atlas wrap modes and a texture loader contract, where Unload takes System.Object
 * because only System is imported.
 */
using System;

namespace Spine {
	public enum TextureWrap {
		MirroredRepeat,
		ClampToEdge,
		Repeat
	}

	public interface TextureLoader {
		void Load (AtlasPage page, String path);
		void Unload (Object texture);
	}
}

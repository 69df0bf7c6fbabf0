/*
 * Declares a contract for objects that report whether they use a given sprite collection and can
 * be forced to rebuild.
 */
namespace tk2dRuntime
{
	public interface ISpriteCollectionForceBuild
	{
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection );
		void ForceBuild();
	}
}

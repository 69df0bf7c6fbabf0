/*
 * Declares attachment kinds under lower-case names, numbered from region as 0 to skinnedmesh as 3.
 */
namespace Spine {
	public enum AttachmentType {
		region, boundingbox, mesh, skinnedmesh
	}
}

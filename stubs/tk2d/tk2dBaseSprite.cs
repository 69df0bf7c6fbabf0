// Stand-in for 2D Toolkit's tk2dBaseSprite: holds its collection, sprite, colour and scale (tk2d).
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour, tk2dRuntime.ISpriteCollectionForceBuild {
	public enum Anchor { LowerCenter }

	[SerializeField] tk2dSpriteCollectionData collection;
	[SerializeField] int _spriteId = -1;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;

	public Color color { get { return _color; } set { _color = value; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; } }
	public int SortingOrder { get { return GetComponent<Renderer>().sortingOrder; } set { GetComponent<Renderer>().sortingOrder = value; } }

	public tk2dSpriteCollectionData Collection {
		get {
			// Creates a blank collection on first read when none is set. tk2d's getter just
			// returns the assigned one, which may be null.
			if (collection == null) collection = new GameObject("tk2dSpriteCollectionData").AddComponent<tk2dSpriteCollectionData>();
			return collection;
		}
		set { collection = value; }
	}

	public tk2dSpriteDefinition CurrentSprite {
		get {
			int id = _spriteId < 0 ? Collection.GetSpriteIdByName("") : _spriteId;
			return Collection.spriteDefinitions[id];
		}
	}

	public void SetSprite (string spriteName) {
		_spriteId = Collection.GetSpriteIdByName(spriteName);
	}

	public void SetSprite (tk2dSpriteCollectionData newCollection, string spriteName) {
		collection = newCollection;
		SetSprite(spriteName);
	}

	public bool UsesSpriteCollection (tk2dSpriteCollectionData spriteCollection) {
		return collection == spriteCollection;
	}

	public void ForceBuild () {
	}
}

/*
 * Keeps rain following the target horizontally at its starting offset. Its height stays fixed at
 * DistanceAboveLevel above the tile map's top edge.
 */
using UnityEngine;

public class RainParticleSystem : MonoBehaviour {

    public Transform target;
    Vector3 offset;
    public Vector3 initialOffset;
    public DTileMap tileMap;
    public float DistanceAboveLevel = 40f;
    void Start () {
	  if (target != null)
      {
          offset = transform.position - target.transform.position;

      }
	}

	void Update () {
        Vector3 p = target.position + offset + initialOffset;
        p.y = (tileMap.size_y * tileMap.GetColliderSize()) + DistanceAboveLevel;
        transform.position = p;
	}
}

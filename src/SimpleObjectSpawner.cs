/*
 * Instantiates the assigned prefab once at startup, with no rotation, and draws an editor gizmo
 * icon at the spawner.
 */
using UnityEngine;

public class SimpleObjectSpawner : MonoBehaviour {

    public GameObject toSpawn;
    public Vector3 positionToSpawn;
    public bool spawnHere;
	
    void Start()
    {
        Vector3 toSpawnPos = positionToSpawn;
        // When set, this object's position replaces positionToSpawn.
        if (spawnHere)
        {
            toSpawnPos = transform.position;
        }
        Instantiate(toSpawn, toSpawnPos, Quaternion.identity);
    }

	void Update () {
	
	}

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "ObjectSpawnIcon.tif");
    }
}

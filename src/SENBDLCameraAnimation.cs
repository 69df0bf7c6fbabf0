/*
 * Orbits the world origin while facing it. Start picks a random unit vector, and each frame an up
 * vector is rotated by Euler angles of that vector times 25 per second.
 */
using UnityEngine;

public class SENBDLCameraAnimation : MonoBehaviour
{
	Vector3 randomRotation;
	Vector3 randomModRotation;

    void Start()
    {
        randomRotation = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
        randomRotation = Vector3.Normalize(randomRotation);

		randomModRotation = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
        randomModRotation = Vector3.Normalize(randomModRotation);
    }

    void Update()
    {
        // The cosine term lies in 0..1 and is cubed, so the distance runs from 50 at t=0 down to
        // 15 and back over a 30-second cycle.
        float dist = 15f + Mathf.Pow(Mathf.Cos(Time.time * Mathf.PI / 15f) * 0.5f + 0.5f, 3) * 35f;
		Vector3 pos = Quaternion.Euler(randomRotation * Time.time * 25f)
			* (Vector3.up * dist);

		transform.position = pos;
		transform.LookAt(Vector3.zero);
    }
}

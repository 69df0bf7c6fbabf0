/*
 * Shows a pickup's particles only while the player's goggles are on, and only after the player has
 * come within 7 units of it once. Touching it with the goggles on starts bullet time and destroys
 * the pickup's parent object. The goggles come from Setup, or from the spawned player.
 */
using UnityEngine;

public class DataPacket : MonoBehaviour
{
    private Goggles goggles;
    /// <summary>
    /// Latches true the first time the player comes within range and never resets.
    /// </summary>
    private bool playerHasBeenInRange = false;

    private MapObjectSpawner mapo;
    public ParticleSystem particles;

    // Use this for initialization
    void Start()
    {
        // Finds the spawner by the scene object name _LevelGenerator, which holds the player
        // reference.
        mapo = GameObject.Find("_LevelGenerator").GetComponent<MapObjectSpawner>();
        particles.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (goggles == null) {
            if (mapo.thePlayer != null) Setup(mapo.thePlayer.playerToolkit.goggles);
            return;
        }

        if (mapo.thePlayer == null) {
            return;
        }

        // Within 7 units sets the latch, e.g. a player 6 units away.
        if (Vector3.Distance(transform.position, mapo.thePlayer.transform.position) <= 7) {
            playerHasBeenInRange = true;
        }

        if (!playerHasBeenInRange) {
            return;
        }



        // After the latch, the particles follow the goggles state every frame, even when the
        // player is far away again.
        if (goggles.GetGogglesStatus()) {
            particles.gameObject.SetActive(true);
        }
        else {
            particles.gameObject.SetActive(false);
        }

    }

    void OnTriggerEnter(Collider other)
    {
        if (goggles == null) {
            return;
        }

        // With the goggles off the pickup cannot be collected.
        if (!goggles.GetGogglesStatus()) {
            return;
        }

        if (other.gameObject.CompareTag("Player")) {

            Camera.main.GetComponent<BulletTime>().EnterBulletTime(0.05f, 0.01f, 0.001f, 0.08f);
            // Destroys the parent object, so this script's object must sit under the pickup's
            // root.
            Destroy(transform.parent.gameObject);

        }


    }



    public void Setup(Goggles TheGoggles)
    {
        goggles = TheGoggles;
    }



}

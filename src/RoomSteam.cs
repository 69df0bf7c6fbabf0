/*
 * Setup sizes and tints the steam for one room. After that, once every 60 frames, emission is on
 * only while the detector is near the room's centre.
 */
using UnityEngine;

public class RoomSteam : MonoBehaviour
{
    DRoom ourRoom;
    Transform RoomDetector;
    public ParticleSystem ourParticles;
    int count = 0;

    public void Setup(DRoom room, Transform detector, float amountScale)
    {
        ourRoom = room;
        RoomDetector = detector;
        ourParticles.transform.localScale = new Vector3(room.width * 2, 0.1f, room.height * 2);
        float s = 0.1f;
        // Room area goes through Maths.GetFloatAsBetween with ranges 6–80 and 0.1–0.5, and results
        // above 0.5 are capped.
        s = room.width * room.height;
        float goneBy = Maths.GetFloatAsBetween(s, 6f, 80f, 0.1f, 0.5f);
        
        if (goneBy > 0.5f)
            goneBy = 0.5f;
        ourParticles.startColor = new Color(1, 1, 1, goneBy);
        ourParticles.emissionRate *= amountScale;
    }

    void Update()
    {
        count++;
        if (count >= 60)
        {
            count = 0;
            // The room centre is multiplied by 4 for world space. The radius is the screen
            // resolution width divided by 40, so 1920 gives 48.
            Vector3 roomWorldPos = new Vector3(ourRoom.Center.x * 4f, ourRoom.Center.y * 4f, 0);

            float distance = (Screen.currentResolution.width / 40f);
            
            if (Vector3.Distance(roomWorldPos, RoomDetector.position) < distance)
            {
                if (!ourParticles.enableEmission)
                    ourParticles.enableEmission = true;
            }
            else if (ourParticles.enableEmission)
            {
                ourParticles.enableEmission = false;
            }
        }
    }
}

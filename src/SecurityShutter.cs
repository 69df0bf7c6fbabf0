/*
 * Drives a shutter that, once the alarm is on and it is on screen, steps down its tile column one
 * row at a time. It leaves a cover on each row it passes and marks those rows as walls. The Move
 * coroutine picks each target row, while Update smooths the transform toward ourDesiredPos and
 * plays shake effects on the Spine DoMove event. Landing on a wall makes it hackable, and a
 * completed hack runs GoBack to raise it to its starting row. A destroyed cover halts it through
 * ForceStopMoving and the collider check in Move.
 */
using UnityEngine;
using System.Collections;
using Spine;
using System.Collections.Generic;

public class SecurityShutter : MonoBehaviour {

    
    DTileMap tileMap;
    DRoom ourRoom;
    
    int ourX;
    int ourY;
    
    int initialY;
    
    public ShutterCover SecDoorCover;
    
    public ParticleSystem LandFX;
    
    /// <summary>
    /// Target that Update smooths toward. Each Move or GoBack step shifts it by 4 units, in step
    /// with one change of ourY.
    /// </summary>
    Vector3 ourDesiredPos;

    /// <summary>
    /// SmoothDamp velocity, public so that ShutterDamage can read how fast the shutter is falling.
    /// </summary>
    public Vector3 moveVel;

    public Transform ourTransform;

    public ParticleSystem GasLeft;
    public ParticleSystem GasRight;

    public SkeletonAnimation ourAnim;

    public Health ourHealth;

    AlarmManager alarmManager;

    public HackableObject hackComponent;

    public ShutterDamage ourDamage;

    public List<ShutterCover> ourCovers;

    public Renderer ourRenderer;

    public BoxCollider me;

	// Use this for initialization
	public void Setup(DTileMap t,int x,int y, DRoom r, AlarmManager a){
		tileMap = t;
		ourRoom = r;
		ourX = x;
		ourY = y;

        initialY = y;

        alarmManager = a;

        ourDesiredPos = ourTransform.position;

        ourCovers = new List<ShutterCover>();

        ourAnim.state.Event += EventHandler;

        me = collider as BoxCollider;
	}

    bool DoMove = false;

    /// <summary>
    /// Runs on every Spine animation event. Only DoMove matters, and it is only flagged here so
    /// that Update handles it.
    /// </summary>
    public void EventHandler(AnimationState state, int trackIndex, Spine.Event e)
    {
        if (e.Data.Name == "DoMove")
        {
            DoMove = true;
        }
    }

    int moveCount = 0;

    bool isMoving = false;

    int CoverCount = 0;

    bool InMoveCoroutine = false;

    // Update is called once per frame
    void Update()
    {

        // Does nothing while off screen unless a coroutine is moving the shutter.
        if (InMoveCoroutine == false && ourRenderer.isVisible == false){
            return;
        }

        // isMoving is never cleared, so Move starts at most once per shutter.
        if (isMoving == false && alarmManager.IsAlarmOn() == true && ourAnim.renderer.isVisible == true)
        {
            StartCoroutine("Move");
            isMoving = true;
        }

        if (ourHealth.isDead == true)
        {
            tileMap.map_data[ourX, ourY].Destroy_Explosion(transform, 0, 0, 0, 0, 0);
            Destroy(gameObject);
        }

        // With a 0.2 s smoothing time, the shutter glides the 4 units to each new target instead
        // of jumping.
        ourTransform.position = Vector3.SmoothDamp(ourTransform.position, ourDesiredPos, ref moveVel, 0.2f);

        if (DoMove == true)
        {
            DoMove = false;
            // moveCount counts handled DoMove events, and Move places covers only once it is
            // nonzero.
            moveCount++;


            ourAnim.state.SetAnimation(0, "Shake_01", false);

            if (ourAnim.renderer.isVisible == true)
            {
                float s = Random.Range(0f, 1f) < 0.5f ? -2.5f : 2.5f;

                Vector3 axisOfRotat = new Vector3(0f, 0f, s);

                tileMap.cameraShake.Shake(Thinksquirrel.Utilities.CameraShake.ShakeType.CameraMatrix, 3, Vector3.one, axisOfRotat, 0.02f, 50, 0.1f, 1f, true, null);
            }

        }

        ShutterCover[] cov = ourCovers.ToArray();

        // While the shutter is rising, any cover now below it is removed from the list and
        // destroyed, so covers vanish as the shutter passes them.
        if(movingBackUp == true){
            foreach(ShutterCover instance in cov){
                if(ourTransform.position.y > instance.transform.position.y){
                    ourCovers.Remove(instance);
                    Destroy(instance.gameObject);
                }
            }
        }

    }

    IEnumerator Move()
    {
        InMoveCoroutine = true;
        // Keeps stepping down while the row below is neither Wall nor Indestructible. Example:
        // starting on row 10 with row 9 empty and row 8 a wall, one step moves to row 9, the
        // landing branch fires, and the loop ends.
        while (tileMap.map_data[ourX, ourY - 1].GetTileType() != TileType.Wall && tileMap.map_data[ourX, ourY - 1].GetTileType() != TileType.Indestructible)
        {

            foreach(ShutterCover instance in ourCovers.ToArray()){
                // A disabled collider means ShutterCover.GoAway has run on that cover, so the
                // descent is abandoned and hacking is switched off.
                if(instance.collider.enabled == false){
                    StopCoroutine("Move");
                    hackComponent.enabled = false;
                    hackComponent.isActive = false;
                    DoMove = false;
                    InMoveCoroutine = false;
                    yield break;
                }
            }

            ourDesiredPos = ourTransform.position + new Vector3(0, -4, 0);

            ourY--;

            ourAnim.state.SetAnimation(0, "Shake_01", true);
            ourAnim.state.SetAnimation(1, "Stomp_01", false);

            if (moveCount != 0)
            {
                // The cover spawns at the shutter's current position and is registered for row
                // ourY + 1, the row just left. That row becomes a wall unless the cover is already
                // dead.
                ShutterCover cover = Instantiate(SecDoorCover, transform.position, Quaternion.identity) as ShutterCover;
                cover.Setup(tileMap,ourX,ourY + 1);
                cover.ourShutter = this;

                ourCovers.Add(cover);


                if (cover.ourHealth.isDead == false)
                {
                    tileMap.map_data[ourX, ourY + 1].SetTileType(TileType.Wall);
                }

                AudioController.Play("ShutterSlam", transform.position);

                if (moveCount == 1)
                {
                    cover.ourSprite.SetSprite("ShutterTop");
                }
            }

            CoverCount = ourCovers.Count;

            yield return new WaitForSeconds(0.5f);



            // After the half-second pause, everything in the newly occupied row is killed.
            tileMap.map_data[ourX, ourY].KillEverythingInTile();

            // Only when the row below is a Wall does the shutter become hackable and move to the
            // InteractiveObject layer.
            if (tileMap.map_data[ourX, ourY - 1].GetTileType() == TileType.Wall)
            {

                
                LandFX.Emit(20);

                hackComponent.enabled = true;
                hackComponent.isActive = true;
                gameObject.layer = LayerMask.NameToLayer("InteractiveObject");

                AudioController.Play("ShutterSlam", ourTransform, 1, 1, 0);
            }

            yield return new WaitForSeconds(2f);

        }

        // When the loop ends, the final row is also set to Wall if the shutter is still alive.
        if (ourHealth.isDead == false)
        {
            tileMap.map_data[ourX, ourY].SetTileType(TileType.Wall);
        }

        ourAnim.state.SetAnimation(0, "Shake_01", false);


        DoMove = false;
        InMoveCoroutine = false;
    }

    public void OnHackComplete()
    {
        if (movingBackUp == false)
        {
            StartCoroutine("GoBack");
        }
    }

    IEnumerator GoBack()
    {
        movingBackUp = true;
        InMoveCoroutine = true;
        while (ourY < initialY)
        {
            // Each step raises the target 4 units and reopens the row just left if it is a wall.
            // Steps repeat every 2 s until ourY is back at initialY.
            ourDesiredPos = ourTransform.position + new Vector3(0, 4, 0);

            ourY++;

            if (tileMap.map_data[ourX, ourY - 1].GetTileType() == TileType.Wall)
            {
                tileMap.map_data[ourX, ourY - 1].SetTileType(TileType.Empty);
            }

            audio.Play();

            yield return new WaitForSeconds(2f);
        }
        InMoveCoroutine = false;
    }

    /// <summary>
    /// Stays set after GoBack starts, so a second hack does not start another climb. Only
    /// ForceStopMoving clears it.
    /// </summary>
    bool movingBackUp = false;

    public void ForceStopMoving()
    {
        // ShutterCover calls this when a cover dies. It stops both coroutines by name.
        StopCoroutine("Move");
        StopCoroutine("GoBack");
        movingBackUp = false;
    }
    
}

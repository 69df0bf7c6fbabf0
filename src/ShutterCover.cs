/*
 * A cover that a descending SecurityShutter places on a grid row. When its health reports dead, it
 * empties that tile, busts and stops the owning shutter, and hides itself.
 */
using UnityEngine;

public class ShutterCover : MonoBehaviour {

    public SecurityShutter ourShutter;

    public Health ourHealth;

    public tk2dSprite ourSprite;

    public ParticleSystem DestroyFX;

    bool registeredAsDead = false;

    DTileMap tileMap;
    int ourX;
    int ourY;

	public void Setup(DTileMap t, int x, int y)
    {
        tileMap = t;
        ourX = x;
        ourY = y;
	}

    void Update()
    {
        if (ourHealth.isDead == true && registeredAsDead == false)
        {
            registeredAsDead = true;
            GoAway();
        }
    }
	
    public void GoAway(){
        tileMap.map_data[ourX, ourY].SetTileType(TileType.Empty);

        if (ourShutter != null)
        {
            ourShutter.ourAnim.state.SetAnimation(0, "Busted_01", true);
            ourShutter.hackComponent.isActive = false;
            ourShutter.hackComponent.enabled = false;

            ourShutter.ForceStopMoving();

        }

        Instantiate(DestroyFX, transform.position, Quaternion.identity);

        // The object stays alive with its renderer and collider off. The disabled collider is what
        // SecurityShutter.Move checks before aborting its descent.
        renderer.enabled = false;
        collider.enabled = false;
    }
}

/*
 * An enemy that teleports around the tile map and steals a share of the player's gold. While it is
 * alive and not stealing, Update teleports it every 6 seconds and may jump it two tiles behind a
 * grounded player who holds gold. It teleports away when the player comes within 6 units and
 * starts the steal animation within 4 units. The animation events DoSteal and CanReSteal take the
 * gold and then teleport it away. The teleport coroutine clears isStealing at its end.
 */
using UnityEngine;
using System.Collections;

public class ThiefBot : MonoBehaviour
{
	public Baddy thisBaddy;
	public Transform myTransform;
	public Health ourHealth;
	public BasicUILabel basicLabel;
	public SkeletonAnimation ourAnim;

	/// <summary>
	/// Search window around its own tile; the integer Random.Range excludes its maximum, so offsets
	/// run from -15 to 14 in x and -10 to 9 in y.
	/// </summary>
	int xRange = 30;
	int yRange = 20;
	
	/// <summary>
	/// Seconds left before the next approach or flee move; Update counts it down and clamps it at
	/// 0.
	/// </summary>
	float moveLimiter;
	private float timeToNextJump;
	private bool registeredAsDead;
	public ParticleSystem TeleportAway;
	public ParticleSystem TeleportIn;
	public Renderer ourRenderer;

	/// <summary>
	/// Set by StealFromPlayer and cleared only at the end of FindNewRandomPosActual; while set,
	/// Update does nothing beyond the death check.
	/// </summary>
	private bool isStealing;

	/// <summary>
	/// Tile chosen by FindNewRandomPosition and read by the coroutine after its delays.
	/// </summary>
	private int newPosX;
	private int newPosY;

	// Use this for initialization
	void Start ()
	{
		ourAnim.state.Event += EventHandler;
		thisBaddy.SetBehaviour(BaddyBehaviour.Stopped);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (ourHealth.isDead)
		{
			if (!ourRenderer.enabled)
			{
				// Re-shows a bot that died while hidden mid-teleport.
				ourRenderer.enabled = true;
			}
			StopCoroutine("FindNewRandomPosActual");
			registeredAsDead = true;
			return;
		}

		if (isStealing)
		{
			return;
		}

		timeToNextJump -= 1.0f * Time.deltaTime;
		if (timeToNextJump <= 0.0f)
		{
			FindNewRandomPosition();
			timeToNextJump = 6.0f;
		}

		if (moveLimiter <= 0.0f && 
		    thisBaddy.playerHealth.characterController.playerData.GetGoldCount() != 0 &&
		    thisBaddy.playerHealth.characterController.ourTile != null &&
		    Vector3.Distance(myTransform.position, thisBaddy.playerHealth.myTransform.position) < 20.0f &&
		    thisBaddy.playerHealth.characterController.IsOnGround &&
		    thisBaddy.playerHealth.characterController.CharacterState == CharacterState.Default)
		{
			int facingValue = 2;
			if (thisBaddy.playerHealth.characterController.CurrentFacingDirection == CharacterDirection.Right)
			{
				// Lands two tiles behind the player: x - 2 when the player faces right and x + 2
				// when facing left.
				facingValue = -2;
			}
			
			
			int newX = thisBaddy.playerHealth.characterController.ourTile.mapX + facingValue;
			int newY = thisBaddy.playerHealth.characterController.ourTile.mapY;
			
			// An out-of-bounds target falls back to the bot's own column; for example, a player at
			// x = 2 facing right gives 0, which is replaced.
			if (newX <= 1 || newX >= thisBaddy.tileMap.size_x - 1)
			{
				newX = thisBaddy.ourTile.mapX;
			}
			if (newY <= 1 || newY >= thisBaddy.tileMap.size_y - 1)
			{
				newY = thisBaddy.ourTile.mapY;
			}
			
			// Needs an empty tile with a wall directly below to stand on.
			if (thisBaddy.tileMap.map_data[newX, newY].IsEmpty() && thisBaddy.tileMap.map_data[newX, newY - 1].GetTileType() == TileType.Wall)
			{
				transform.position = thisBaddy.tileMap.RealWorldPosition(newX, newY) + new Vector3(0, -2.0f, 0);
				thisBaddy.direction = facingValue < 0 ? CharacterDirection.Right : CharacterDirection.Left;
				moveLimiter = 1.0f;
				thisBaddy.movementSpeed = 13.0f;
				thisBaddy.SetBehaviour(BaddyBehaviour.Walking);
			}
		}

		if (moveLimiter <= 0.0f && thisBaddy.playerHealth.characterController.ourTile != null &&
		    Vector3.Distance(myTransform.position, thisBaddy.playerHealth.myTransform.position) < 6.0f)
		{
			FindNewRandomPosition();
			moveLimiter = 1.0f;
		}

		if (Vector3.Distance(transform.position, thisBaddy.playerHealth.myTransform.position) <= 4.0f)
		{
			StealFromPlayer();
		}

		if (moveLimiter > 0.0f)
		{
			moveLimiter -= 1.0f * Time.deltaTime;
		}
		else
		{
			moveLimiter = 0.0f;
		}
	}

	private void StealFromPlayer()
	{
		if (isStealing)
			return;

		thisBaddy.movementSpeed = 0;

		thisBaddy.SetBehaviour(BaddyBehaviour.Stopped);

		isStealing = true;

		ourAnim.state.SetAnimation(2, "Steal_01", false);
	}

	public void EventHandler(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		if (e.Data.Name == "DoSteal")
		{
			MomentOfSteal();
		}

		if (e.Data.Name == "CanReSteal")
		{
			FindNewRandomPosition();
		}
	}

	private void MomentOfSteal()
	{
		if (ourHealth.isDead)
			return;

		// Allows 5 units here against the 4 that triggered the steal, so a slight drift during the
		// animation still succeeds.
		if (Vector3.Distance(myTransform.position, thisBaddy.playerHealth.myTransform.position) <= 5.0f)
		{
			BasicUILabel goldLabel = (BasicUILabel)Instantiate(basicLabel, thisBaddy.playerHealth.myTransform.position + new Vector3(0, 4, 0), Quaternion.identity);
			goldLabel.ourTransform.SetParent(thisBaddy.alarmManager.highlighterGUI);
			int playerGoldCount = thisBaddy.playerHealth.characterController.playerData.GetGoldCount();
			// The integer Random.Range picks 10% up to just under 20% of the gold: 57 gold gives 5
			// to 10. Under 10 gold the amount is always 0.
			float percAmount = Random.Range(playerGoldCount / 10, playerGoldCount / 5);
			int goldToNip = (int)percAmount;
			goldLabel.SetText("-£" + goldToNip);
			goldLabel.SetBGColour(Color.red);
			goldLabel.SetTextColour(Color.white);
			goldLabel.MoveUp(0.5f, 2.0f);
			goldLabel.DestroyAfterTime(0.4f);
			thisBaddy.playerHealth.characterController.playerData.AddGold(-goldToNip);
		}
	}

	private void FindNewRandomPosition()
	{
		if (ourHealth.isDead)
			return;

		// Makes up to 30 random tries; if none passes, no teleport happens.
		for (int i=0;i<30;i++)
		{
			if (thisBaddy.ourTile == null)
				return;

			int xToTestFor = thisBaddy.ourTile.mapX + Random.Range(-xRange / 2, xRange / 2);
			int yToTestFor = thisBaddy.ourTile.mapY + Random.Range(-yRange / 2, yRange / 2);

			if (xToTestFor > 1 && xToTestFor < thisBaddy.tileMap.size_x - 1 &&
			    yToTestFor > 1 && yToTestFor < thisBaddy.tileMap.size_y - 1)
			{
				// A candidate must be over 20 units away, be a wall tile with an empty tile above
				// it, and differ from the current tile.
				if (Vector3.Distance(myTransform.position, thisBaddy.tileMap.RealWorldPosition(xToTestFor, yToTestFor)) > 20.0f &&
				    thisBaddy.tileMap.map_data[xToTestFor, yToTestFor].GetTileType() == TileType.Wall &&
				    thisBaddy.tileMap.map_data[xToTestFor, yToTestFor + 1].GetTileType() == TileType.Empty &&
				    thisBaddy.tileMap.map_data[xToTestFor, yToTestFor] != thisBaddy.ourTile)
				{
					newPosX = xToTestFor;
					newPosY = yToTestFor;
					StartCoroutine("FindNewRandomPosActual");
					return;
				}
			}
		}
	}

	private IEnumerator FindNewRandomPosActual()
	{
		AudioController.Play("TeleportAway", transform);
		TeleportAway.Emit(35);
		yield return new WaitForSeconds(0.2f);
		// The collision layer is switched while the bot is hidden and restored when it reappears,
		// 0.9 seconds after the start.
		gameObject.layer = LayerMask.NameToLayer("NoCollPhysicsObject");
		ourRenderer.enabled = false;
		yield return new WaitForSeconds(0.5f);
		// newPosY + 1 is the empty tile above the chosen wall, lowered by 2 like the approach
		// jump.
		transform.position = thisBaddy.tileMap.RealWorldPosition(newPosX, newPosY + 1) + new Vector3(0, -2.0f, 0);
		TeleportIn.Emit(35);
		yield return new WaitForSeconds(0.2f);
		ourRenderer.enabled = true;
		gameObject.layer = LayerMask.NameToLayer("Character");
		isStealing = false;
	}
}

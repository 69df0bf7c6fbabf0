/*
 * Handles the player's attack button outside the hub. A press that is not blocked by a door, not
 * waiting on CanAttack and past the 0.7-second cooldown either smashes the first live window in
 * the sensor or starts the melee animation. CanAttack stays false after a swing until
 * PlayerAudioAnims turns the weapon trail off.
 */
using UnityEngine;

public class PlayerAttack : Attack {
	
	public 	SolviLiaCharacterController 	characterController;
	public 	CharacterAnimationController animController;
	
	public 	Sensor						sensor;
	
	public 	PlayerHealth				ourHealth;
	
	private	float						coolDown;
	
	public LayerMask attackMask;
	
	public float		SecondsBetweenHits = 2f;
	
	public int			meleeUpgradeLevel = 0;
	
	public	bool		CanAttack = true;
	
	public ObjectInteraction objectInteraction;
	
	private bool		isHub = false;
	
	public Transform myTransform;
	
	public HitCollider ourHitCollider;
	
	protected override void Start () {
		base.Start();
		if(Application.loadedLevelName == "Hub_01") isHub = true;
		
		meleeUpgradeLevel = characterController.playerData.GetUpgradeLevel("MeleeStrength");
	}
	
	protected override void Update () {
		
		if(isHub)return;
		
		if(PauseManager.Instance.IsPaused() == true) return;
		
		base.Update();
		
		// The cooldown does not run down while dead or in a hit state.
		if(ourHealth.isDead || ourHealth.InHitState) return;
		
		if(coolDown > 0)
			coolDown -= 1 * Time.deltaTime;
		
		if(cInput.GetButtonDown("Attack"))
		{
			if(BlockedAttack()) return;
			
			if(!CanAttack) return;
			
			if(coolDown > 0) return;
			
			foreach(GameObject theObject in sensor.contents)
			{
				if(theObject == null) continue;
				if(theObject.name.StartsWith("Window"))
				{
					
					Window w = theObject.GetComponent<Window>();
					
					if(w != null && !w.health.isDead)
					{
						// Damage is 10 × (meleeUpgradeLevel + 1), so level 2 deals 30.
						w.DoSmash(10 * (meleeUpgradeLevel+1), myTransform, null, 20);
						characterController.IsAgainstWindow = false;
						characterController.animationController.ResetAnimation();
						animController.PlayStandaloneAnimation(1, "HitClose_01", false);
						
						if(w.health.isDead)
						{
							sensor.RemoveFromSensor(theObject);
						}
						else
						{
						    // A surviving window with reinforcement shows the invincible-hit
						    // effect slightly in front of it instead of playing the glass sound.
						    if (w.ReinforcementLevel == 0)
						    {
						        AudioController.Play("HitGlass", myTransform);
                            }
                            else
                            {
                                Instantiate(ourHitCollider.invincibleHit, w.transform.position + new Vector3(0, 0, -.5f), Quaternion.identity);
                                AudioController.Play("InvincibleHit", myTransform);
						    }
						}
						
						// Smashing a window returns before the melee swing, so it sets neither
						// CanAttack false nor the cooldown.
						return;
					}
				}
			}
			
			animController.MeleeAttack();
			
			CanAttack = false;
			coolDown = 0.7f;
		}
	}
	
	public bool BlockedAttack()
	{
		RaycastHit hit;
		// Uses the same ray as NextToDoor but with attackMask and only the Doors layer: a solid
		// door within 4 units ahead blocks the attack.
		if(Physics.Raycast(myTransform.position + new Vector3(0, 2, 0), ((characterController.CurrentFacingDirection == CharacterDirection.Right) ? Vector3.right : Vector3.left), out hit, 4f, attackMask))
		{
			
			if(!hit.collider.isTrigger)
			{
				if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Doors"))
				{
					return true;
				}
			}
		}
		return false;
	}
}

using UnityEngine;
using System.Collections;

public class Laser : MonoBehaviour {

    //Renders the sprite in the level scene
    public tk2dSprite theSprite;
    
    public bool beenHacked = false;
	
	//Where is the end position of the laser
	Vector3 laserEndPoint;
	
	//What the laser raycast hits
	public LayerMask mask;
    public LayerMask defaultMask;

    //Our Health Component
	public Health health;
	
    //The lightning graphic that fires
	public Lightning lightning;
	public Lightning lightning_sm1;
	public Lightning lightning_sm2;
    public Light[] theLights;

    //When it hits an object
	public ParticleSystem BottomHit;//sparks
	public ParticleSystem TopHit;//sparks
	public ParticleSystem ElectricMesh;//The mesh through the scene from top-bottom
    public ParticleSystem Damage;//Damage splosion
	
	public bool isOn = true;
	public bool activeOnStart;
    
	LightningBlackoutManager blackoutManager;
    
    //The Object that tells us to die
	public DeathTrigger deathTrigger;

    //The Hackable Object component
    public HackableObject ourHack;

    //If we are dead - stop all sound and particles
    bool registeredAsDead;

    //Every ray count, do a deep raycast to make sure we don't impale anything
	int RayCount = 0;
	
    //If we've just activated
	bool lightningActivated = false;

    //Our last endpoint - no need to activate lightning if it hasn't changed
	Vector3 prevEndPoint;
	
	bool SingleActivateFlag = false;
	
    //How long we've been on and off for
	float OnFor;
	float OffFor;
	
    //Called from the LevelGenerator
	public void Setup(LightningBlackoutManager mgr)
	{
		laserEndPoint = transform.position + new Vector3(0,4f,0);
		RaycastHit theHit;
        if(Physics.Raycast (transform.position+new Vector3(0,0.5f,0), Vector3.up, out theHit,Mathf.Infinity,defaultMask)){
            laserEndPoint = theHit.point;
        }
        
        TopHit.transform.position = laserEndPoint;
        Damage.transform.position = laserEndPoint;
        
        blackoutManager = mgr;
		
		Activate(activeOnStart);
	}
	
	// Update is called once per frame
	void Update () 
	{
        //If our health says we're dead, knock off the lasers and disable the hack component
		if(health.isDead == true && registeredAsDead == false){
			if(isOn==true){
				Activate(false);
			}
            
			isOn = false;
			
			StopCoroutine("LeaveWindow");
            
            theSprite.color = new Color(0f,0f,0f,0f);
			registeredAsDead = true;

            ourHack.isActive = false;
            ourHack.enabled = false;

            return;
		}
        
        if (health.isDead == true)
        {
            return;
        }

        //If we've been hacked, go light grey
        if (beenHacked == true)
        {
            theSprite.color = new Color(0.3f, 0.3f, 0.4f, 1f);
        }
        
        //If we aren't on, return, nothing to do
        if (isOn == false){
            return;
        }
		
        //Check to see if we're going to collide with anything
        if(RayCount++ > 5){
            RayCount = 0;
            RaycastHit r;
            //Don't hit triggers
            if (Physics.Raycast(transform.position + new Vector3(0,-0.10f,0), Vector3.up, out r, 100f,mask) && r.collider.isTrigger == false)
            {
                //Are we blocked too close
                if (Vector3.Distance(transform.position, r.point) <= 2f)
                {
                        health.SetHealth(0f);
                        return;
                }
                        
                deathTrigger.Setup(Vector3.Distance(transform.position, r.point));
                        
                laserEndPoint = r.point;
                TopHit.transform.position = laserEndPoint;
                Damage.transform.position = laserEndPoint;
                    
                //Update the lightning
                UpdateLightning();
            }
        }
        
        //Randomly move the lightning around
        float offset = 0.5f;
        lightning_sm1.transform.position = new Vector3(transform.position.x + Random.Range(-offset,offset),lightning_sm1.transform.position.y,lightning_sm1.transform.position.z);
        lightning_sm2.transform.position = new Vector3(transform.position.x + Random.Range(-offset,offset),lightning_sm2.transform.position.y,lightning_sm2.transform.position.z);
        
        //Randomize the light intensity
        if(isOn == true){
           foreach(Light l in theLights){
               l.intensity = Random.Range(0f,2f);
           }
        }
	}
	
    //If something collides with us
	public void DoKill(Collider c)
	{
		if(isOn == false){//obviously we don't kill when off
			return;
		}
        if(c.rigidbody == null){//if we don't have a rigidbody to destroy, forget it
            return;
        }
		if(c.gameObject.layer == LayerMask.NameToLayer("Character") || c.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
            //Blow up the raggie
			c.transform.GetComponent<Health>().DoHit(100,transform,null,40);
            
            //If the blackout is active, don't worry
			if(blackoutManager.InBlackoutAlready() == false){
                //Play electricity noise
                AudioController.Play("ElectricHit", transform.position);
                
                //If we hit the player, do the blackout
				if(c.gameObject.CompareTag("Player")){
					blackoutManager.DoBlackout();
				}	
			}
			return;
		}
	}

    //Called when the hack completes
    public void OnHackComplete()
    {
        Activate(false);
        beenHacked = true;
    }

    //Crate our lightning
	void ActivateLightning()
	{
		if(lightningActivated == true){
			return;	
		}
		int subdiv = (int)(Vector3.Distance(transform.position, laserEndPoint)/2); //sub divide by 2 units
        if (subdiv <= 1) { 
            subdiv = 2; 
        }
        
        lightning.          Setup(laserEndPoint, .100f, .200f, 15.0f, 25.0f, subdiv);
        lightning_sm1.      Setup(laserEndPoint, .02f, .08f, 4.0f, 7.0f, subdiv);
        lightning_sm2.      Setup(laserEndPoint, .02f, .08f, 4.0f, 7.0f, subdiv);
		lightningActivated = true;
	}
	
    //Update the lightning's end point
	void UpdateLightning()
	{
		lightning.UpdateEndPoint(laserEndPoint);
        lightning_sm1.UpdateEndPoint(laserEndPoint);
        lightning_sm2.UpdateEndPoint(laserEndPoint);
		prevEndPoint = laserEndPoint;
	}
	
    //Toggle the laser on and off
	public void Activate(bool on)
	{
		if(health.isDead == true && on == true){
			return;
		}
        
        if(on == true && beenHacked == true){
            return;
        }
		
		isOn = on;
		
		foreach(Light l in theLights){
            l.enabled = on;
        }
        
		BottomHit.enableEmission = on;
		TopHit.enableEmission = on;
		ElectricMesh.enableEmission = on;
		Damage.enableEmission = on;
        if (on)
        {
            ActivateLightning();
            StopCoroutine("LeaveWindow");
            StartCoroutine("LeaveWindow");
            OnOffTemp(true);
        }
        else {
            gameObject.tag = "Untagged";
            StopCoroutine("LeaveWindow");
            lightning.Show(false);
            lightning_sm1.Show(false);
            lightning_sm2.Show(false);
            audio.Stop();
        }
	}
	
    //Used to turn off the lights temporarily
	void OnOffTemp(bool on){
        if (on == true && beenHacked == true)
        {
            return;
        }
		isOn = on;
        foreach (Light l in theLights)
        {
            l.enabled = on;
        }
        lightning.Show(on);
        lightning_sm1.Show(on);
        lightning_sm2.Show(on);
		BottomHit.enableEmission = on;
		TopHit.enableEmission = on;
		ElectricMesh.enableEmission = on;
		Damage.enableEmission = on;
		if(on){
			gameObject.tag = "Hazard";
			audio.Play();
		}else{
			gameObject.tag = "Untagged";
			audio.Stop();
		}
	}
	
    //Turn off and on temporarily
    IEnumerator LeaveWindow()
    {
        OnFor = Random.Range(5, 15);
        OffFor = Random.Range(2, 4);

        while (isOn == true)
        {
            yield return new WaitForSeconds(OnFor);
            OnOffTemp(false);

            yield return new WaitForSeconds(OffFor);
            OnOffTemp(true);
        }

    }
    
}

/*
 * A mine. Setup stores the level starter and player data, and enlarges the body only on level 0.
 * Update registers the mine with the player's remote detonation once the player has spawned, runs
 * the timer started by StartCountdown, and flickers the beam length. It explodes when the timer
 * reaches zero while canExplode holds. Hacking makes the mine friendly and lights its beam;
 * Deactivate also blocks any explosion.
 */
using UnityEngine;

public class Mine: MonoBehaviour 
{
	public bool isFriendly;
	public float Timer = 1;
	private bool CountingDown;
	public Light theLight;
	public Color HackedColour;
	public SkeletonAnimation ourAnim;
	private LevelStarter levelStarter;
	private bool registeredWithPlayer;
	private int SecLevel;
	public Transform Body;
	private bool canExplode = true;
	public tk2dSlicedSprite BeamSprite;
	public bool remoteDetShowing;
	private BasicUILabel ourRemoteDetLabel;
	public BasicUILabel labelPrefab;
	public ExplodingObject ourExplodingObject;
	public PlayerData playerData;

	public void Setup(LevelStarter l, PlayerData p)
	{
		levelStarter = l;
		SecLevel = p.GetLevel ();
		playerData = p;
		if(SecLevel == 0)
		{
			Vector3 scale = Body.transform.localScale;
			scale *= 1.3f;
			Body.transform.localScale = scale;
		}

	}

	void Update () 
	{	
		if(!registeredWithPlayer && levelStarter.spawnedPlayer)
		{
			levelStarter.mapObjectSpawner.thePlayer.remoteDetonation.RegisterMine(this);
			registeredWithPlayer = true;
		}

		if(CountingDown)
		{
			Timer -= 1 * Time.deltaTime;
		}

		if(BeamSprite.renderer.enabled  && BeamSprite.renderer.isVisible)
		{
			// PerlinNoise stays roughly within 0 to 1, so the beam height swings between about 250
			// and 300.
			float height = 300 + (Mathf.PerlinNoise(Time.timeSinceLevelLoad,0) -1) * 50;
			BeamSprite.dimensions = new Vector2(8,height);
		}

		if(canExplode)
		{
			if(Timer <= 0)
			{
				Explode ();
			}
		}
	}

	public void StartCountdown()
	{
		// Repeat triggers are ignored so the animation and sound start once, and a deactivated
		// mine never starts counting.
		if(CountingDown)
			return;

		if(!canExplode)
			return;

		CountingDown = true;
		ourAnim.state.SetAnimation(0, "AboutToGoOff_01",true);
		audio.Play ();
	}

	public void Explode()
	{
		ShowRemoteDetSymbol(false);
		ourExplodingObject.GoBang(1,1,100,levelStarter.tileMap);
	}

	public void OnHackComplete()
	{
		isFriendly = true;
		// canExplode stays set and Timer keeps what was left, so a hacked mine can still be set
		// off by StartCountdown or Explode.
		CountingDown = false;
		theLight.color = HackedColour;
		theLight.intensity = 1;
		ourAnim.state.SetAnimation(0, "Idle_01",true);
		BeamSprite.renderer.enabled = true;
		BeamSprite.color = HackedColour;
		audio.Stop ();
	}

	public void Deactivate()
	{
		isFriendly = true;
		CountingDown = false;
		theLight.color = HackedColour;
		theLight.intensity = 1;
		BeamSprite.color = new Color(0,0,0,0);
		BeamSprite.renderer.enabled = false;
		ourAnim.state.SetAnimation(0, "Idle_01",true);
		audio.Stop ();
		canExplode = false;
	}

	public void ShowRemoteDetSymbol(bool on)
	{
		// Same-state calls return early, so one label is made per showing and RemoveLabel only
		// acts on the label made earlier.
		if(on == remoteDetShowing)
			return;

		remoteDetShowing = on;
		
		if(on)
		{
			ourRemoteDetLabel = Instantiate(labelPrefab, transform.position, Quaternion.identity) as BasicUILabel;
			ourRemoteDetLabel.ourTransform.SetParent(levelStarter.mapObjectSpawner.baddyPlacementManager.highlighterGUI.transform);
			ourRemoteDetLabel.FixToPosition(transform, new Vector3(0,2,0));
			ourRemoteDetLabel.SetText("> run REMOTEDET.EXE");
		}
		else
		{
			ourRemoteDetLabel.RemoveLabel();
		}
	}

}

/*
 * A hackable computer that holds money in Worth, set by DeclareWorth, and loses it in three ways.
 * While the alarm manager reports an alarm, Update drains a random sum every four seconds until
 * Drained marks it hacked with nothing paid. Bugs subtract through BugReduceWorth, and a finished
 * hack pays what is left to the player through OnHackComplete. Update does nothing past room-light
 * pruning until Setup, RegisterAlarmManager or MakeAlarmed supplies the alarm manager. Security
 * stations switch the alarmed animation layer through MakeAlarmed and RequestRemoveAlarm.
 */
using UnityEngine;
using System.Collections.Generic;

public class Computer : MonoBehaviour {
	
	public bool beenHacked;
	
	private AlarmManager alarmManager;
	
	/// <summary>
	/// Each path that takes Worth to zero or below resets it to zero in the same call.
	/// </summary>
	private int Worth;
	
	public BasicUILabel labelPrefab;
	
	public Light ourLight;
	public SkeletonAnimation ourAnim, glowAnim;
	
	public GameObject steamPrefab;
	public ParticleSystem DeadSmoke;
	public HackableObject hackComponent;
	public Health ourHealth;

	/// <summary>
	/// Once true, Update calls Drain every frame until draining out, death, hack or bugs clear it.
	/// </summary>
	bool drainingWorth;
	bool isAlarmed;

	public Renderer ourRenderer;

	public List<SecurityStation> InfluencingSecStations;

	public TutorialTrigger tutTriggerPrefab;

	public PlayerData playerData;
	public GoldLabel goldLabel;
	
	public List<Bug> bugsLeechingUs;
	
	public ParticleSystem bgSteam;

	// for the purposes of toggling room on/off
	private List<RoomLight> RoomLightsNearUs;
	/// <summary>
	/// Frame counter that throttles TestRoomLights.
	/// </summary>
	private int roomLightUpdate;
	
	/// <summary>
	/// Holds last frame's beingHacked, stored at the end of Update, so the start and end of a hack
	/// can be told apart.
	/// </summary>
	private bool WasBeingHacked;
	private bool returnLightStatusAfterHack;

	// Use this for initialization
	void Start ()
	{
	}
	
	public void AddBug(Bug b)
	{
		// A bug already in the list is ignored, so GetBugCount counts each bug once.
		if (!bugsLeechingUs.Contains(b))
		{
			bugsLeechingUs.Add(b);
		}
	}
	
	public void RemoveBug(Bug b)
	{
		if (bugsLeechingUs.Contains(b))
		{
			bugsLeechingUs.Remove(b);
		}
	}
	
	public int GetBugCount()
	{
		return bugsLeechingUs.Count;
	}
	
	public void MakeAwareOfRoomLight(RoomLight l)
	{
		// The list is created on first use; Update only prunes lights after this has run at least
		// once.
		if (RoomLightsNearUs == null)
		{
			RoomLightsNearUs = new List<RoomLight>();
		}

		if (!RoomLightsNearUs.Contains(l))
		{
			RoomLightsNearUs.Add(l);
		}
	}

	private void TestRoomLights()
	{
		// Iterates over a copy so lights can be removed from the list during the loop.
		foreach (RoomLight l in RoomLightsNearUs.ToArray())
		{
			if (!l.gameObject.activeSelf)
			{
				RoomLightsNearUs.Remove(l);
			}
		}
	}

	public void Setup(PlayerData p, GoldLabel g, AlarmManager a)
	{
		playerData = p;
		goldLabel = g;
		alarmManager = a;
		
		// Multiplies the current rate, so calling Setup twice compounds the scaling.
		bgSteam.emissionRate *= p.systemData.GetParticleFXLevel();
	}
	
	// Update is called once per frame
	void Update () {
		
		roomLightUpdate ++;
		
		// Prunes on the 22nd frame after each reset, and stops once the computer is dead or
		// hacked.
		if (roomLightUpdate > 21 && RoomLightsNearUs != null && !ourHealth.isDead && !beenHacked)
		{
			TestRoomLights();
			roomLightUpdate = 0;
		}
		
		// Without an alarm manager nothing below runs, including the death handling.
		if (alarmManager == null) return;
		
		// Draining starts on the first frame the alarm is on while the computer is alive and holds
		// money; later alarm changes do not stop it.
		if (!ourHealth.isDead && !drainingWorth && Worth > 0 && alarmManager.IsAlarmOn())
		{
			drainingWorth = true;
			ourAnim.state.SetAnimation(0, "Draining_01", true);
			glowAnim.state.SetAnimation(0, "Draining_01", true);
		}

		if (drainingWorth)
		{
			Drain();
		}
		
		// Turning hackComponent.isActive off makes this death cleanup run a single time.
		if (ourHealth.isDead && hackComponent.isActive)
		{
			Worth = 0;
			drainingWorth = false;

			hackComponent.beingHacked = false;
			hackComponent.isActive = false;
			hackComponent.enabled = false;
			
			ourAnim.state.SetAnimation(0, "Destroyed_01", true);
			glowAnim.state.SetAnimation(0, "Destroyed_01", true);

			GameObject.Find("Player").GetComponent<Goggles>().RemoveMarker(transform);
			
			Instantiate(DeadSmoke, transform.position + new Vector3 (1f, 0f, -0.3f), Quaternion.identity);
		}
		
		if (ourHealth.isDead)
		{
			return;
		}
		
		if (hackComponent.beingHacked)
		{
			if (!WasBeingHacked)
			{
			}
			else
			{
			}
		}
		else
		{
			if (WasBeingHacked)
			{
			}
		}
		
		WasBeingHacked = hackComponent.beingHacked;
	}
		
	private float drainCount = 0f;
	
	public void Drain()
	{
		drainCount -= Time.deltaTime;
		
		if (drainCount <= 0)
		{
			// The sum scales with level: at GetLevel() 2 the multiplier is 3, giving 15 to 147,
			// since the integer Random.Range excludes 50.
			int amt = Random.Range(5,50) * (playerData.GetLevel()+1);
			
			Worth -= amt;
			drainCount = 4f;

			// The floating label appears only when the computer is on screen; the money is drained
			// either way.
			if (ourAnim.renderer.isVisible)
			{
				Vector3 labelpos = transform.position;
				labelpos.y += 2f;
				labelpos.z = -0.3f;
				BasicUILabel l = Instantiate(labelPrefab, labelpos, Quaternion.identity) as BasicUILabel;
				l.ourTransform.SetParent(alarmManager.highlighterGUI);
				l.SetToPosition(transform, new Vector3(0f, 2f, -0.3f));
				l.MoveUp(0.5f, 2f);
				l.DestroyAfterTime(0.3f);
				l.SetText("-£" + amt);
				l.SetTextColour(Color.white);
				l.SetBGColour(Color.red);
			}
		}
		
		// Checked on every call, not only on drain ticks.
		if (Worth <= 0)
		{
			Drained();
		}
	}
	
	public void Drained()
	{
		Debug.Log("Drained a computer at " + Time.timeSinceLevelLoad);
		
		hackComponent.isHacked = true;
		beenHacked = true;
		alarmManager.RegisterHackedComputer();
		
		drainingWorth = false;
		
		Worth = 0;
		
		ourLight.color = new Color(0.9f, 0.4f, 0.2f, 0.4f);
		ourAnim.state.SetAnimation(0, "Hacked_01", true);
		glowAnim.state.SetAnimation(0, "Hacked_01", true);
		
		Goggles g = null;
		GameObject player = GameObject.Find("Player");
		if (player)
		{
			g = player.GetComponent<Goggles>();
			g.RemoveMarker(transform);
		}
		
		drainingWorth = false;
	}
	
	/// <summary>
	/// Pays out after a hack. An alarmed computer first trips the alarm, but only if no alarm is on
	/// and the system is not already hacked.
	/// </summary>
	public void OnHackComplete()
	{
		if (alarmManager == null)
		{
			alarmManager = UnityEngine.Object.FindObjectOfType<AlarmManager>();
		}

		if (isAlarmed && !alarmManager.SystemHacked && !alarmManager.IsAlarmOn())
		{
			SetOffAlarms();
		}

		Vector3 labelpos = transform.position;
		labelpos.y += 4f;
		labelpos.z = -0.5f;
		BasicUILabel l = Instantiate(labelPrefab, labelpos, Quaternion.identity) as BasicUILabel;
		l.ourTransform.SetParent(alarmManager.highlighterGUI);
		l.SetToPosition(transform, new Vector3(0f, 2f, -0.3f));
		l.MoveUp(0.5f, 1f);
		l.DestroyAfterTime(0.3f);
		l.SetText("+£" + Worth);
		
		int HackAptitude = 0;
		
		// The bonus depends on the HackAptitude level: 1 gives a quarter of Worth, 2 gives half, 3
		// gives three quarters, and other levels give nothing. For example, Worth 1000 at level 3
		// gives (1000/4)*3 = 750. It must be computed before the transfer zeroes Worth.
		switch(playerData.GetUpgradeLevel("HackAptitude"))
		{
		case 1:
			HackAptitude = Worth / 4;
			break;
		case 2:
			HackAptitude = Worth / 2;
			break;
		case 3:
			HackAptitude = (Worth / 4) * 3;
			break;
		}
		
		alarmManager.mapObjectSpawner.thePlayer.objectInteraction.AddToHackAptitudeBonus(HackAptitude);
		
		TransferWorthToPlayerAccount();
		drainingWorth = false;
		beenHacked = true;
		alarmManager.RegisterHackedComputer();
		isAlarmed = false;
		
		ourLight.enabled = true;
		ourLight.color = new Color(0.9f, 0.4f, 0.2f, 0.4f);
		ourAnim.state.SetAnimation(0, "Hacked_01", true);
		glowAnim.state.SetAnimation(0, "Hacked_01", true);
		AudioController.Play("ComputerHacked", transform, 1f, 0f, 0f);
		
		alarmManager.mapObjectSpawner.thePlayer.playerToolkit.goggles.RemoveMarker (transform);
	}
	
	
	private void SetOffAlarms()
	{
		alarmManager.SetAlarm(true, true);
	}
	
	private void TransferWorthToPlayerAccount()
	{
		playerData.AddGold(Worth);
		Worth = 0;
	}
	
	public int GetWorth()
	{
		return Worth;
	}
	
	/// <summary>
	/// When bugs bring Worth to zero, the computer is marked hacked as in Drained. It also clears
	/// the alarmed state and plays the hacked sound.
	/// </summary>
	public void BugReduceWorth(int amount)
	{
		Worth -= amount;
		
		if (Worth <= 0)
		{
			Worth = 0;
			drainingWorth = false;

			hackComponent.isHacked = true;
			beenHacked = true;
			alarmManager.RegisterHackedComputer();
			isAlarmed = false;

			ourLight.enabled = true;
			ourLight.color = new Color(0.9f, 0.4f, 0.2f, 0.4f);
			ourAnim.state.SetAnimation(0, "Hacked_01", true);
			glowAnim.state.SetAnimation(0, "Hacked_01", true);
			ourAnim.state.SetAnimation(1, "AlarmRemove_01", true);
			glowAnim.state.SetAnimation(1, "AlarmRemove_01", true);
			AudioController.Play("ComputerHacked", transform, 1f, 0f, 0f);

			GameObject.Find("Player").GetComponent<Goggles>().RemoveMarker(transform);
		}
	}
	
	/// <summary>
	/// Must run after Setup because it uses playerData and goldLabel. At GetLevel() 1, levelNumber
	/// is 2, so the float range 2400 to 3600 is truncated to an int. GetLevel() 4 doubles the
	/// result.
	/// </summary>
	public int DeclareWorth()
	{
		int levelNumber = playerData.GetLevel()+1;
		int baseWorth = 600;
			
		Worth = (int)Random.Range(baseWorth * (levelNumber*levelNumber) , (baseWorth * 1.5f) * (levelNumber*levelNumber));
		
		if (playerData.GetLevel() == 4)
		{
			Worth *= 2;
		}
		
		goldLabel.RegisterComputer(this);
		
		return Worth;
	}
	
	/// <summary>
	/// Each call adds the station again, so a station added twice must be removed twice before the
	/// alarm clears.
	/// </summary>
	public void MakeAlarmed(SecurityStation s, AlarmManager alarmMan)
	{
		alarmManager = alarmMan;

		// With no security stations in the alarm manager, the computer stays unalarmed.
		if (alarmManager.allSecurityStations.Length == 0)
		{
			Debug.Log("NO SEC STATIONS, cannot alarm computer");
			return;
		}

		if (InfluencingSecStations == null)
		{
			InfluencingSecStations = new List<SecurityStation>();
		}
		InfluencingSecStations.Add(s);
		
		isAlarmed = true;

		ourAnim.state.SetAnimation(1, "Alarmed_01", true);
		glowAnim.state.SetAnimation(1, "Alarmed_01", true);
	}
	
	public void RequestRemoveAlarm(SecurityStation s)
	{
		InfluencingSecStations.Remove(s);
		// Only when no station still influences the computer is the alarm layer cleared and layer
		// 0 restored to draining or idle.
		if (InfluencingSecStations.Count == 0)
		{
			isAlarmed = false;

			ourAnim.state.SetAnimation(1, "AlarmRemove_01", true);
			glowAnim.state.SetAnimation(1, "AlarmRemove_01", true);
			
			if (drainingWorth)
			{
				ourAnim.state.SetAnimation(0, "Draining_01", true);
				glowAnim.state.SetAnimation(0, "Draining_01", true);
			}
			else
			{
				ourAnim.state.SetAnimation(0, "Idle_01", true);
				glowAnim.state.SetAnimation(0, "Idle_01", true);
			}
		}
	}
	
	public void RegisterAlarmManager(AlarmManager a)
	{
		alarmManager = a;
	}
	
	void OnTriggerEnter ()
	{
		// Shows the hack tutorial once per computer, only while the player lacks the HACK skill
		// and tutorials are on.
		if (!HasTutText && !ourHealth.isDead && playerData.GetUpgradeLevel("HackSkill") == 0)
		{
			if (playerData.systemData.GetInt("ShowTutorial") == 1)
			{
				TutorialTrigger t = Instantiate(tutTriggerPrefab, transform.position, Quaternion.identity) as TutorialTrigger;
				t.Setup(alarmManager.mapObjectSpawner, new Vector3(0f, 5f, 0f), "> Buy the HACK skill at your\n> WORKBENCH and hack\n> COMPUTERS for a big payout_", "Computer");
			
				HasTutText = true;
			}
		}
	}
	
	private bool HasTutText;
}

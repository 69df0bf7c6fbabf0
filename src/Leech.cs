/*
 * Drains money from the player's bank while shield generators protect it. Setup must be called
 * first. It stores the player data and the warning UI, and makes the leech invincible and
 * unhackable. It also spawns one generator per player level, each linked by a DataLine, and starts
 * the DoLeeching and FlashWarning coroutines. Update drops generators whose health reaches zero,
 * together with their lines, and once none remain DisableSecurity makes the leech hackable and
 * damageable. A completed hack or the leech's death calls StopLeeching; EndedLevelStop halts the
 * drain and warning without the shutdown animation or sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Leech : MonoBehaviour
{
	private PlayerData playerData;
	
	/// <summary>
	/// True while draining; both coroutine loops test it, and Update uses it so StopLeeching runs
	/// only once on death.
	/// </summary>
	private bool leech = true;
	
	public SkeletonAnimation ourAnim;
	public Health ourHealth;
	public Health ShieldGenerator;
	
	public HackableObject hackComponent;
	
	private List<Health> shieldHealths;
	
	private CanvasGroup warningCanvas;
	private Image WarningBG;
	private Text WarningText;
	
	bool canDisableSec = true;
	
	bool WarningOn = true;
	
	int SecLevel;
	
	private DTileMap tileMap;
	
	public BasicUILabel basicLabel;
	
	public ParticleSystem floatingLightFX;
	
	/// <summary>
	/// Base drain per tick, set in Setup to 1 + level² and doubled every sixth tick in DoLeeching.
	/// </summary>
	int leechAmount = 1;
	
	private List<DataLine> allDataLines;
	public DataLine DataLinePrefab;
	
	bool goneIdle;
	
	// Use this for initialization
	public void Setup(PlayerData pd, CanvasGroup LeechCanvas, Image LeechTextBG, Text LeechText, DTileMap t)
	{
		playerData = pd;
		SecLevel = playerData.GetLevel();
		tileMap = t;
		
		ourAnim.state.Event += EventHandler;
		
		hackComponent.enabled = false;
		// The disabled component and the huge skill requirement keep the leech unhackable until
		// DisableSecurity.
		hackComponent.SkillLevelRequired = 99999;
		ourHealth.isInvincible = true;
		
		StartCoroutine("DoLeeching");
		
		shieldHealths = new List<Health>();
		
		// At level 0 no generators spawn, so the next Update disables security immediately.
		InstantiateShieldGenerators(SecLevel);
		
		allDataLines = new List<DataLine>();
		foreach (Health h in shieldHealths)
		{
			
			DataLine line = Instantiate(DataLinePrefab, transform.position, Quaternion.identity) as DataLine;
			
			// Update later finds this line by matching its EndObject to the dead generator.
			line.Setup(gameObject, new Vector3(0, 2, 1), h.gameObject, Vector3.zero);
			
			allDataLines.Add(line);
		}
		
		AudioController.Play("LeechWarning", transform.position, null);
		
		// For example, level 2 gives 1 + 4 = 5.
		leechAmount = 1 + playerData.GetLevel() * playerData.GetLevel();
		
		warningCanvas = LeechCanvas;
		warningCanvas.alpha = 1.0f;
		WarningBG = LeechTextBG;
		WarningText = LeechText;
		StartCoroutine("FlashWarning");
	}
	
	public void EventHandler (Spine.AnimationState state, int trackIndex, Spine.Event e) {
		// goneIdle limits this to the first GoToIdle event, which loops idle on track 0 and the
		// forcefield on track 1.
		if (e.Data.Name == "GoToIdle" && goneIdle == false)
		{
			ourAnim.state.SetAnimation(0, "Idle_01", true);
			ourAnim.state.SetAnimation(1, "Forcefield_ON", true);
			audio.Play();
			floatingLightFX.enableEmission = true;
			goneIdle = true;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// canDisableSec stops this from firing again after StopLeeching disables the hack
		// component while no generators remain.
		if (hackComponent.enabled == false && shieldHealths.Count == 0 && canDisableSec == true)
		{
			DisableSecurity();
			canDisableSec = false;
		}
		
		if (leech == true && ourHealth.isDead == true)
		{
			StopLeeching();
		}
		
		// Iterating copies allows removal from the lists inside the loops.
		foreach (Health h in shieldHealths.ToArray())
		{
			if (h.GetHealth() <= 0)
			{
				foreach (DataLine d in allDataLines.ToArray())
				{
					if (d.EndObject == h.gameObject)
					{
						allDataLines.Remove(d);
						Destroy(d.gameObject);
					}
				}
				
				shieldHealths.Remove(h);
			}
		}
	}
	
	private void DisableSecurity()
	{
		hackComponent.enabled = true;
		hackComponent.SkillLevelRequired = 1;
		ourHealth.isInvincible = false;
		
		ourAnim.state.SetAnimation(1, "Forcefield_OFF", false);
		
		floatingLightFX.enableEmission = false;
	}
	
	int leechCount;
	
	private IEnumerator DoLeeching()
	{
		yield return new WaitForSeconds(2.0f);
		while (leech == true)
		{
			leechCount +=1;
			// Ticks 1 to 5 use the current amount; on the sixth, leechCount passes 5, resets and
			// the amount doubles. At level 2 that is 10 per tick, then 20.
			if (leechCount > 5)
			{
				leechCount = 0;
				leechAmount *= 2;
			}
			
			int amount = (leechAmount * SecLevel);
			
			// Clamps to the balance, e.g. a bank of 7 against 10 takes 7. The label shows the
			// clamped amount.
			if (playerData.GetBankCount() - amount < 0)
			{
				amount = playerData.GetBankCount();
			}
			
			if (playerData.GetBankCount() > 0)
			{
				playerData.AddToBank(-amount);
			}
			
			Vector3 pos = transform.position;
			pos.y += 4;
			pos.z = -0.3f;
			
			BasicUILabel label = Instantiate(basicLabel, pos, Quaternion.identity) as BasicUILabel;
			
			label.ourTransform.SetParent(playerData.activePrograms.alarmManager.highlighterGUI);
			label.SetText("-£" + amount);
			label.SetBGColour(Color.red);
			label.SetTextColour(Color.white);
			label.MoveUp(0.5f, 2.0f);
			label.DestroyAfterTime(0.4f);
			
			yield return new WaitForSeconds(2.0f);
		}
	}
	
	private void StopLeeching()
	{
		hackComponent.enabled = false;
		hackComponent.SkillLevelRequired = 99999;
		
		leech = false;
		
		// Stopping by name matches the string-based StartCoroutine calls in Setup.
		StopCoroutine("DoLeeching");
		StopCoroutine("FlashWarning");
		warningCanvas.alpha = 0.0f;
		
		ourAnim.state.SetAnimation(0, "Disable_01", false);
		
		audio.Stop();
		AudioController.Play("LeechShutDown", transform.position, null);
	}
	
	public void EndedLevelStop()
	{
		leech = false;
		StopCoroutine("DoLeeching");
		StopCoroutine("FlashWarning");
		warningCanvas.alpha = 0.0f;
		audio.Stop();
	}
	
	public void OnHackComplete()
	{
		StopLeeching();
	}
	
	void InstantiateShieldGenerators(int count)
	{
		
		for (int i = 0; i < count; i++)
		{
			int dir = Random.value > 0.5 ? 1 : -1;
			
			// Integer Range excludes its maximum, so with size_x 20 the tile index is 3 to 16 and
			// x is 12 to 64. Height is 5 to 19 units above the leech.
			int PosX = Random.Range(3, tileMap.size_x - 3) * 4;
			
			Health shieldGen = Instantiate(ShieldGenerator, new Vector3(PosX, transform.position.y + Random.Range(5, 20), 0), Quaternion.identity) as Health;
			shieldHealths.Add(shieldGen);
		}
	}
	
	IEnumerator FlashWarning()
	{
		// Toggles every 0.3s between a red background with black text and a transparent background
		// with white text.
		while (leech == true)
		{
			if (WarningOn == true)
			{
				WarningBG.color = Color.red;
				WarningText.color = Color.black;
			}
			else
			{
				WarningBG.color = new Color(0,0,0,0);
				WarningText.color = Color.white;
			}
			WarningOn = !WarningOn;
			yield return new WaitForSeconds(0.3f);
		}
	}
	
	/// <summary>
	/// Limits the landing animation to the first collision.
	/// </summary>
	bool landed;
	
	void OnCollisionEnter(Collision other)
	{
		if (landed == true)
		{
			return;
		}
		
		ourAnim.state.SetAnimation(0, "Land_01", false);
		landed = true;
	}
}

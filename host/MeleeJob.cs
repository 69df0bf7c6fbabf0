// Job melee: the landed player hits a guard until it dies, smashes a window, opens, closes and slams a door, blows the floor under another with a bomb; a reinforced window holds.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static Scene;

/// <summary>
/// Every scene step below is driven through scripted key input: B for Action and M for attack, as
/// Run's output labels them.
/// </summary>
public static class MeleeJob
{
	/// <summary>
	/// Builds through BombsJob.Setup, switches off guard placement and arms the player prefab. It
	/// then sets up the window and interior door prefabs that the building spawns from.
	/// </summary>
	public static MapObjectSpawner Setup(int level, string seed)
	{
		MapObjectSpawner mapo = BombsJob.Setup(level, seed, "ActionHero", "Scrapyard");
		// With placement off, the building holds no guards, so Run brings in its own with Guard.
		mapo.baddyPlacementManager.DontPlaceBaddies = true;
		Arm(mapo);

		Window window = mapo.Window;
		// The Windows and Doors layers are both in the solid mask that Arm gives the attack and
		// the object interaction, so swings and Action reach these objects.
		window.gameObject.layer = LayerMask.NameToLayer("Windows");
		window.health.StartingHealth = 20f;
		window.DamagedColour = Color.grey;
		InteriorDoor door = mapo.InteriorDoor;
		door.gameObject.layer = LayerMask.NameToLayer("Doors");
		door.SlamParticles = Part<ParticleSystem>(door, "SlamParticles");
		door.SmackDamage = PlayerLoop.Prefab("SmackDamage", typeof(DamageZone)).GetComponent<DamageZone>();
		Trigger(door.SmackDamage, new Vector3(4f, 4f, 4f));
		// 100 damage is more than the 40 that a Guard starts with.
		door.SmackDamage.Damage = 100f;
		door.SmackDamage.force = 20f;
		return mapo;
	}

	// The player prefab's attack parts: its hit collider on the body, PlayerAttack and the weapon trail its animation events show.
	public static void Arm(MapObjectSpawner mapo)
	{
		SolviLiaCharacterController p = mapo.PlayerPrefab;
		// Default, Doors and Windows together make up what the arm hider, the attack and the
		// object interaction treat as solid.
		LayerMask solid = LayerMask.GetMask("Default", "Doors", "Windows");
		p.armHider.mask = solid;
		HitCollider hit = p.ourHitCollider;
		// Parenting to bodyRoot with local offset (-1.5, 2, 0) makes the hit collider move and
		// turn with the body.
		hit.transform.SetParent(p.bodyRoot, false);
		hit.transform.localPosition = new Vector3(-1.5f, 2f, 0f);
		// The collider starts disabled; PlayerAudioAnims receives it below as WeaponCollider.
		Trigger(hit, new Vector3(2.5f, 3f, 4f)).enabled = false;
		hit.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		hit.characterController = p;
		// Only the Default layer blocks a hit, unlike the wider solid mask used for the attack.
		hit.blockMask = LayerMask.GetMask("Default");
		hit.invincibleHit = PlayerLoop.Prefab("InvincibleHit", typeof(ParticleSystem));
		// The floating text label is borrowed from the first gold type of the first GoldPool
		// entry.
		hit.floatingText = mapo.GoldPool[0].LevelGoldTypes[0].labelPrefab;
		// A single PlayerAttack serves both the hit collider and PlayerAudioAnims.
		PlayerAttack attack = hit.playerAttack = p.gameObject.AddComponent<PlayerAttack>();
		attack.characterController = p;
		attack.animController = p.animationController;
		attack.sensor = p.sensor;
		attack.ourHealth = p.playerHealth;
		attack.attackMask = solid;
		attack.objectInteraction = p.objectInteraction;
		p.objectInteraction.mask = solid;
		attack.myTransform = p.myTransform;
		attack.ourHitCollider = hit;
		// bodyRoot must already hold a PlayerAudioAnims, or the next line throws.
		PlayerAudioAnims audio = p.bodyRoot.GetComponent<PlayerAudioAnims>();
		audio.WeaponCollider = hit.collider;
		audio.WeaponTrail = Part<TrailRenderer>(hit, "Trail");
		audio.WeaponTrail.enabled = false;
		audio.playerAttack = attack;
	}

	public static GoombaBaddy Guard(MapObjectSpawner mapo, Vector3 at)
	{
		BaddyPlacementManager baddies = mapo.baddyPlacementManager;
		// Takes the first biped baddy of the first pool entry, placed at the given point with no
		// rotation.
		GoombaBaddy guard = Object.Instantiate(baddies.BipedBaddyPool[0].LevelBaddies[0], at, Quaternion.identity) as GoombaBaddy;
		guard.health.StartingHealth = 40f;
		// With a multiplier of 1, the kill pays out to the bank, which Run compares before and
		// after.
		guard.health.BankCashOnDeathMultiplier = 1f;
		guard.Setup(mapo.tileMap, mapo.thePlayer.playerHealth, mapo.levelStarter, mapo.alarmManager, baddies);
		return guard;
	}

	public static void Stand(SolviLiaCharacterController p, Vector3 at, CharacterDirection facing)
	{
		// Teleports the player, zeroes the rigidbody velocity and turns the player to face the
		// given way, then waits 0.2 s for the player to settle.
		p.transform.position = at;
		p.myRigidbody.velocity = Vector3.zero;
		p.faceDirection(facing);
		PlayerLoop.Seconds(0.2f);
	}

	public static void Hit(SolviLiaCharacterController p, GoombaBaddy guard)
	{
		// The guard is put 2 units ahead in the facing direction, 1 up and at z -0.6. For example,
		// a player at x 10 facing Left gets the guard at x 8.
		guard.transform.position = p.transform.position + new Vector3(p.CurrentFacingDirection == CharacterDirection.Right ? 2f : -2f, 1f, -0.6f);
		guard.rigidbody.velocity = Vector3.zero;
		Swing();
	}

	// Running at a closed door holding Action; ArmHider looks every other frame, so a run that reaches the door between looks is tried again.
	public static void Slam(SolviLiaCharacterController p, InteriorDoor door, int side)
	{
		// The run key points toward the door: D when the player stands on its left (side < 0,
		// where Beside faces Right), A when on its right.
		KeyCode run = side < 0 ? KeyCode.D : KeyCode.A;
		// Every collider on the Character layer within 8 units of the door has its object
		// destroyed before the run.
		foreach (Collider c in Physics.OverlapSphere(door.transform.position, 8f, LayerMask.GetMask("Character"))) Object.DestroyImmediate(c.gameObject);
		// Up to three tries, each starting 0.15 farther back (3.6, 3.75, then 3.9 units); the loop
		// ends as soon as the door is open.
		for (int i = 0; i < 3 && !door.isOpen; i++)
		{
			Beside(p, door.transform, side, 3.6f + i * 0.15f);
			Input.SetKey(KeyCode.B, true);
			Input.SetKey(run, true);
			// Action and the run key stay held until the door opens or the 1 s limit passes, and
			// both are released after every try.
			Scene.RunUntil(() => door.isOpen, 1f);
			Input.SetKey(KeyCode.B, false);
			Input.SetKey(run, false);
		}
	}

	public static void Swing()
	{
		// One attack press, then 1.2 s for the swing to finish before anything else happens.
		Scene.Press(KeyCode.M);
		PlayerLoop.Seconds(1.2f);
	}

	// The side with floor over the given number of tiles beside the thing (a door's run-up takes two, to start outside the player's sensor).
	public static int Side(MapObjectSpawner mapo, Transform t, int tiles = 1)
	{
		// World position divided by 4 gives the tile, since tiles are 4 units wide. For example,
		// (42, 18) is tile (10, 4).
		int x = (int)(t.position.x / 4f), y = (int)(t.position.y / 4f);
		// The left side (-1) is tried before the right, so the left wins when both have floor; 0
		// means neither has.
		foreach (int side in new[] { -1, 1 })
			if (Enumerable.Range(1, tiles).All(i => Floor(mapo.tileMap, x + i * side, y))) return side;
		return 0;
	}

	static bool Floor(DTileMap map, int x, int y)
	{
		Tile beside = map.GetTileIncEdges(x, y), under = map.GetTileIncEdges(x, y - 1);
		// A tile counts as floor only if it is empty and the tile under it is not. Off-map tiles
		// come back null and fail.
		return beside != null && under != null && beside.IsEmpty() && !under.IsEmpty();
	}

	public static void Beside(SolviLiaCharacterController p, Transform t, int side, float away)
	{
		// Places the player 1.95 below the thing's centre, keeping the player's own z, facing back
		// toward it.
		Stand(p, new Vector3(t.position.x + side * away, t.position.y - 1.95f, p.transform.position.z), side < 0 ? CharacterDirection.Right : CharacterDirection.Left);
	}

	/// <summary>
	/// Time.time to two decimals, right-aligned in six characters, e.g. "  3.50s  ".
	/// </summary>
	static string At() { return Time.time.ToString("0.00").PadLeft(6) + "s  "; }

	// Bombs chosen through the toolkit, one laid on the floor beside the door, the player steps away until it goes off.
	public static Tile Blow(SolviLiaCharacterController p, MapObjectSpawner mapo, InteriorDoor door)
	{
		int x = (int)(door.transform.position.x / 4f), y = (int)(door.transform.position.y / 4f);
		BombsJob.Choose(1);
		// The bomb goes on the door's floor side, at the neighbouring tile's x, half a tile below
		// the door's tile row and at z 0.4. For example, door tile (10, 4) with side -1 gives (36,
		// 14, 0.4).
		Vector3 at = new Vector3((x + Side(mapo, door.transform)) * 4f, y * 4f - 2f, 0.4f);
		Bomb bomb = BombsJob.LayBomb(p, at);
		BombsJob.Put(p, BombsJob.Away(mapo.tileMap, at));
		// Waits until the bomb object is destroyed, with a 4 s limit, then half a second more for
		// the blast to settle.
		Scene.RunUntil(() => bomb == null, 4f);
		PlayerLoop.Seconds(0.5f);
		// Reads the tile under the door only after the blast, so it shows the damage.
		return mapo.tileMap.map_data[x, y - 1];
	}

	// Whether the building holds what the next step needs; if not, a line says so and the step is passed over.
	public static bool Found(Object thing, string what)
	{
		// Unity's == treats a destroyed object as null, so this also catches a thing that was
		// removed earlier.
		if (thing == null) Scene.Out.WriteLine(At() + "no " + what + " in this building; step passed over");
		return thing != null;
	}

	public static void Run(Options o)
	{
		MapObjectSpawner mapo = Setup(o.Level, o.Seed);
		SolviLiaCharacterController p = SpawnJob.Land(mapo);
		// Waits up to 5 s for the landed player to touch ground; every placement that follows is
		// measured from here.
		Scene.RunUntil(() => p.IsOnGround, 5f);
		PlayerData data = mapo.tileMap.playerData;
		Vector3 start = p.transform.position;
		// Counts interior and exterior doors already dead before anything is hit.
		Scene.Out.WriteLine(At() + "doors dead at the start: " + (Object.FindObjectsOfType<InteriorDoor>().Count(d => d.health.isDead) + Object.FindObjectsOfType<ExteriorDoor>().Count(d => d.ourHealth.isDead)));
		Scene.Out.WriteLine(At() + "player landed at " + start + " facing " + p.CurrentFacingDirection + "; the building holds no guards of its own");

		// The guard is put 8 units off, beyond Hit's 2-unit placement, so this swing has nothing
		// in reach.
		GoombaBaddy far = Guard(mapo, start + new Vector3(8f, 1f, -0.6f));
		Swing();
		Scene.Out.WriteLine(At() + "Attack with nothing in reach: guard 8 units off keeps health " + far.health.GetHealth() + ", the swing is over, can attack again " + p.GetComponent<PlayerAttack>().CanAttack);
		Object.Destroy(far.gameObject);

		GoombaBaddy guard = Guard(mapo, start + new Vector3(2f, 1f, -0.6f));
		int bank = data.GetBankCount();
		// At most ten hits against a 40-health guard; the loop stops once the guard is dead.
		for (int i = 0; i < 10 && !guard.health.isDead; i++)
		{
			Hit(p, guard);
			Scene.Out.WriteLine(At() + "Attack: guard health " + guard.health.GetHealth() + (guard.health.isDead ? ", dead, knocked to " + guard.transform.position : ""));
		}
		PlayerLoop.Seconds(0.5f);
		Scene.Out.WriteLine("  guard behaviour " + guard.GetBehaviour() + ", layer " + LayerMask.LayerToName(guard.gameObject.layer) + "; Scrapyard bank " + bank + " -> " + data.GetBankCount());

		// Needs an unreinforced, unrotated window with floor on at least one side for the player
		// to stand on.
		Window window = Object.FindObjectsOfType<Window>().FirstOrDefault(w => w.ReinforcementLevel == 0 && w.transform.rotation == Quaternion.identity && Side(mapo, w.transform) != 0);
		if (Found(window, "plain window with floor beside it"))
		{
			Beside(p, window.transform, Side(mapo, window.transform), 2.5f);
			// Up to three swings, ending once the window's collider is disabled, which is what
			// "broken" reports.
			for (int i = 0; i < 3 && window.collider.enabled; i++)
			{
				Swing();
				Scene.Out.WriteLine(At() + "Attack at the window: health " + window.health.GetHealth() + ", glass " + window.frontGlass.color + ", broken " + !window.collider.enabled);
			}
			// A reinforced copy is placed at the same spot and given two swings; its health and
			// collider state are printed.
			Window strong = Object.Instantiate(mapo.Window, window.transform.position, Quaternion.identity) as Window;
			strong.Setup(data);
			strong.Reinforce(1);
			Beside(p, strong.transform, Side(mapo, strong.transform), 2.5f);
			Swing();
			Swing();
			Scene.Out.WriteLine(At() + "Attack twice at a reinforced window: health " + strong.health.GetHealth() + ", broken " + !strong.collider.enabled);
		}

		// This door needs two floor tiles on one side, so the player has room for the run-up in
		// Slam.
		InteriorDoor door = Object.FindObjectsOfType<InteriorDoor>().FirstOrDefault(d => d.transform.position.x > 0f && Side(mapo, d.transform, 2) != 0);
		if (Found(door, "interior door with floor beside it"))
		{
			int side = Side(mapo, door.transform, 2);
			Beside(p, door.transform, side, 2.5f);
			// The first Action press opens the door and the second closes it, each followed by
			// half a second for the animation.
			Scene.Press(KeyCode.B);
			PlayerLoop.Seconds(0.5f);
			Scene.Out.WriteLine(At() + "Action at the door: open " + door.isOpen + ", animation " + HazardsJob.Track(door.ourAnimation, 0) + ", layer " + LayerMask.LayerToName(door.gameObject.layer));
			Scene.Press(KeyCode.B);
			PlayerLoop.Seconds(0.5f);
			Scene.Out.WriteLine(At() + "Action again: open " + door.isOpen + ", animation " + HazardsJob.Track(door.ourAnimation, 0) + ", player put at " + p.transform.position);
			Slam(p, door, side);
			Scene.Out.WriteLine(At() + "running at it holding Action: open " + door.isOpen + ", animation " + HazardsJob.Track(door.ourAnimation, 0) + ", bullet time " + Camera.main.GetComponent<BulletTime>().inBulletTime);
			PlayerLoop.Seconds(2f);
		}
		// This must be a different, living door, so the bomb is not laid at the one just slammed.
		InteriorDoor other = Object.FindObjectsOfType<InteriorDoor>().FirstOrDefault(d => d != door && !d.health.isDead && Side(mapo, d.transform) != 0);
		if (Found(other, "other interior door with floor beside it"))
		{
			int bombs = p.playerProjectiles.GetbombCount();
			Tile floor = Blow(p, mapo, other);
			Scene.Out.WriteLine(At() + "bomb chosen in the toolkit (" + p.playerToolkit.GetCurrentToolDisplayName() + "), laid beside another door (bombs " + bombs + " -> " + p.playerProjectiles.GetbombCount() + "), the player away at " + p.transform.position + "; player health " + p.playerHealth.GetHealth());
			// N, E, W and S come back null at the map's edge. A null door means the blast
			// destroyed it.
			Scene.Out.WriteLine(At() + "the bomb went off: tile under the door " + floor.GetTileType() + ", its neighbours " + string.Join(" ", new[] { floor.N, floor.E, floor.W, floor.S }.Select(t => t == null ? "map edge" : t.GetTileType() + " " + t.damageStatus)) + "; the door " + (other == null ? "dead, removed off screen" : "dead " + other.health.isDead + ", layer " + LayerMask.LayerToName(other.gameObject.layer)));
		}
		Scene.Out.WriteLine("exceptions: " + PlayerLoop.exceptions.Count);
	}
}

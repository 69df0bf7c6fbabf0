// Job gadgets: the landed player uses the steam purge, EMP, bot confuse, teleport, goggles with a data packet and the flashlight in turn.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static Scene;

public static class GadgetsJob
{
	/// <summary>
	/// Level's spawner, stored by Setup and read by Guard, Room and Run, so Setup has to run before
	/// any of them.
	/// </summary>
	public static MapObjectSpawner Mapo;

	/// <summary>
	/// Builds on MeleeJob.Setup, turns on eight gadget upgrades at level 1, then wires the gadget
	/// components onto the player prefab before SpawnJob.Land is called. It returns the landed
	/// player once it is grounded and idle, or after 3 seconds at most.
	/// </summary>
	public static SolviLiaCharacterController Setup(int level, string seed)
	{
		MapObjectSpawner mapo = Mapo = MeleeJob.Setup(level, seed);
		foreach (string u in new[] { "SteamPurgeDuration", "AutoSteamPurge", "LocalEMP", "BotConfuse", "Teleporter", "Goggles_Computer", "Goggles_Security", "Flashlight" })
			mapo.playerData.SetUpgradeLevel(u, 1);
		SolviLiaCharacterController p = mapo.PlayerPrefab;
		GameObject go = p.gameObject;
		BombsJob.Menu(p);
		Emp(mapo);
		// The mine prefab gets a trigger collider and an AudioSource so the EMP zone can reach it
		// and it can play sound.
		mapo.hazardPlacementManager.mine.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		mapo.hazardPlacementManager.mine.gameObject.AddComponent<AudioSource>();

		BotConfuse confuse = p.botConfuse = go.AddComponent<BotConfuse>();
		confuse.ourHealth = p.playerHealth;
		confuse.playerToolkit = p.playerToolkit;
		confuse.objInt = p.objectInteraction;
		confuse.myTransform = p.transform;
		confuse.DataLinePrefab = PlayerLoop.Prefab("DataLine", typeof(DataLine)).GetComponent<DataLine>();

		TeleportTool teleport = go.AddComponent<TeleportTool>();
		teleport.characterController = p;
		teleport.ourHealth = p.playerHealth;
		teleport.playerToolkit = p.playerToolkit;
		teleport.TeleportAwayFX = PlayerLoop.Prefab("TeleportAwayFX", typeof(ParticleSystem));
		teleport.mask = p.mask;

		// The goggles' marker prefab is built from a RectTransform, Marker and CanvasGroup. Its
		// Icon, Arrow and Distance children are looked up by name, and it colours computers cyan
		// and security red.
		Marker marker = go.GetComponent<Goggles>().MarkerPrefab = PlayerLoop.Prefab("Marker", typeof(RectTransform), typeof(Marker), typeof(CanvasGroup)).GetComponent<Marker>();
		marker.theCanvas = marker.GetComponent<CanvasGroup>();
		marker.ourTransform = marker.transform;
		marker.ourRectTransform = marker.GetComponent<RectTransform>();
		marker.iconBit = Part<Image>(marker, "Icon");
		marker.arrowBit = Part<Image>(marker, "Arrow");
		marker.label = Part<Text>(marker, "Distance");
		marker.ComputerColour = Color.cyan;
		marker.SecurityColour = Color.red;
		SolviLiaCharacterController player = SpawnJob.Land(mapo);
		Scene.RunUntil(() => player.IsOnGround && player.CharacterState == CharacterState.Idle, 3f);
		// Later helpers (Choose, Spot, Stand, Teleport, Flash) act on SensesJob.Player, so this
		// assignment is what points them at the landed player.
		return SensesJob.Player = player;
	}

	// The player prefab's EMP and its zone; a security camera the zone reaches by its body.
	public static void Emp(MapObjectSpawner mapo)
	{
		SolviLiaCharacterController p = mapo.PlayerPrefab;
		LocalEMP emp = p.EMP = p.gameObject.AddComponent<LocalEMP>();
		emp.ourHealth = p.playerHealth;
		emp.playerToolkit = p.playerToolkit;
		EmpZone zone = emp.ourEMPZone = Part<EmpZone>(p, "EMPZone");
		// On the Ignore Raycast layer the zone's sphere keeps out of the game's raycasts.
		zone.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		zone.gameObject.AddComponent<AudioSource>();
		SphereCollider reach = zone.gameObject.AddComponent<SphereCollider>();
		reach.isTrigger = true;
		// The 8-unit trigger sphere sets how far the EMP reaches. The mine's and the camera's
		// trigger colliders are what it touches.
		reach.radius = 8f;
		zone.EMPHit = Part<ParticleSystem>(zone, "EMPHit");
		zone.EMPPost = Part<ParticleSystem>(zone, "EMPPost");
		zone.EMPLightning = Part<ParticleSystem>(zone, "EMPLightning");
		zone.Darken = Part<ParticleSystem>(zone, "Darken");
		zone.force = 10f;
		zone.Damage = 100f;
		mapo.baddyPlacementManager.SecurityCamera.gameObject.AddComponent<BoxCollider>().isTrigger = true;
	}

	/// <summary>
	/// Makes a guard that can be confused, with its own bot-confuse UI prefab, and places it facing
	/// left through the level's placement manager, so Setup must already have filled Mapo.
	/// </summary>
	public static GoombaBaddy Guard(Vector3 at)
	{
		GoombaBaddy g = SensesJob.Guard("Guard", false);
		g.ourFOV.Confusable = true;
		BotConfuseGUI ui = g.ourFOV.theBotConfusePrefab = PlayerLoop.Prefab("BotConfuseUI", typeof(BotConfuseGUI), typeof(CanvasGroup)).GetComponent<BotConfuseGUI>();
		ui.canvasGroup = ui.GetComponent<CanvasGroup>();
		ui.BGimage = Part<Image>(ui, "BG");
		ui.RunBotConfuseText = Part<Text>(ui, "Run");
		ui.ConfusedText = Part<Text>(ui, "Confused");
		ui.ConfusedText.text = "CONFUSED";
		// The confused text starts hidden. Run reads it only once the game enables it, and
		// otherwise reads the Run text.
		ui.ConfusedText.enabled = false;
		ui.ProgressBar = Part<Image>(ui, "Progress");
		ui.confusedGlitch = ui.gameObject.AddComponent<GlitchSize>();
		ui.confusedGlitch.enabled = false;
		return (GoombaBaddy)Mapo.baddyPlacementManager.PlaceBaddyAt(g, at, CharacterDirection.Left);
	}

	public static string Choose(string command) { return Choose(SensesJob.Player, command); }

	// Holds the toolkit key, turns the menu left until the tool's entry is selected (round to Cancel when the menu holds
	// none) and lets go, so the game takes the selected entry; gives the entries the menu showed.
	public static string Choose(SolviLiaCharacterController p, string command)
	{
		ToolkitMenu menu = p.playerToolkit.toolkitMenu;
		BombsJob.Hold(KeyCode.N, true);
		// The entries are read while N is held, after the menu has opened, so they are what the
		// player was offered this time.
		string shown = string.Join(" ", menu.toolkitItems.Select(i => i.command));
		// Each A press turns the selection by one entry. The count bound caps the presses at the
		// number of entries: with four entries and the tool two steps away, two presses are made.
		for (int i = 0; i < menu.toolkitItems.Count && menu.toolkitItems[menu.selected].command != command; i++) Scene.Press(KeyCode.A);
		BombsJob.Hold(KeyCode.N, false);
		return shown;
	}

	/// <summary>
	/// Holds the use key V for the given seconds and gives one more frame after release so the game
	/// sees the key come up.
	/// </summary>
	public static void Use(float hold)
	{
		Input.SetKey(KeyCode.V, true);
		PlayerLoop.Seconds(hold);
		Input.SetKey(KeyCode.V, false);
		PlayerLoop.Frame();
	}

	/// <summary>
	/// Maps a tile to world space at the player's depth: tile (3, 2) gives x 12, y 6.05.
	/// </summary>
	public static Vector3 Spot(int x, int y) { return new Vector3(x * 4f, y * 4f - 1.95f, SensesJob.Player.transform.position.z); }

	// Near the left side of a room tile with floor under it, the next tile to the right open (with floor) or a wall.
	static readonly TileType[] Blocks = { TileType.Wall, TileType.Indestructible, TileType.Steps, TileType.StepsEnd, TileType.RoofSlope, TileType.RoofSlopeEnd };

	/// <summary>
	/// Scans rows upward from y 2 and returns the first tile that is empty with an empty tile to
	/// its left and a wall below. With wall true, its right neighbour must be a blocking tile; with
	/// false, it must be empty with a wall below. The point is 1.5 units left of its Spot.
	/// </summary>
	public static Vector3 Room(bool wall)
	{
		DTileMap map = Mapo.tileMap;
		// The bounds keep x-1, x+1 and y-1 inside the map.
		for (int y = 2; y < map.size_y - 1; y++)
			for (int x = 2; x < map.size_x - 3; x++)
				if (map.map_data[x - 1, y].GetTileType() == TileType.Empty && map.map_data[x, y].GetTileType() == TileType.Empty && map.map_data[x, y - 1].GetTileType() == TileType.Wall
					&& (wall ? Blocks.Contains(map.map_data[x + 1, y].GetTileType()) : map.map_data[x + 1, y].IsEmpty() && map.map_data[x + 1, y - 1].GetTileType() == TileType.Wall))
					return Spot(x, y) + new Vector3(-1.5f, 0f, 0f);
		// Vector3.zero means no tile matched, and callers pass it on unchecked.
		return Vector3.zero;
	}

	// The player put in a room facing right, the spot taken as safe (a fall from the last one killed it).
	public static void Stand(Vector3 at)
	{
		SpawnJob.Put(SensesJob.Player, at);
		MeleeJob.Stand(SensesJob.Player, at, CharacterDirection.Right);
	}

	/// <summary>
	/// Stands the player at the point and waits a second to settle. It then teleports by a double
	/// Right tap or by the joystick button and returns how far the player moved.
	/// </summary>
	public static Vector3 Teleport(Vector3 from, bool doubleTap)
	{
		Stand(from);
		PlayerLoop.Seconds(1f);
		Vector3 before = SensesJob.Player.transform.position;
		if (doubleTap)
		{
			Scene.Press(KeyCode.D);
			Scene.Press(KeyCode.D);
		}
		else Scene.Press(KeyCode.Joystick1Button9);
		// Measured straight after the presses, so a teleport that has not happened yet reads as
		// zero.
		return SensesJob.Player.transform.position - before;
	}

	/// <summary>
	/// Adds a data packet pickup at the point and returns its DataPacket child. The child gets a
	/// trigger box, 1 by 1 and 4 deep, for the player to touch.
	/// </summary>
	public static DataPacket Packet(Vector3 at)
	{
		Transform pickup = Scene.Add<Transform>("DataPacketPickup");
		pickup.position = at;
		DataPacket packet = Part<DataPacket>(pickup, "DataPacket");
		BoxCollider box = packet.gameObject.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(1f, 1f, 4f);
		packet.particles = Part<ParticleSystem>(packet, "Particles");
		return packet;
	}

	public static string Markers()
	{
		// Lists every marker with its target's name and distance label, called shown when its
		// canvas alpha is above zero.
		return string.Join(", ", Object.FindObjectsOfType<Marker>().Select(m => m.GetTarget().name + " " + m.label.text + (m.theCanvas.alpha > 0f ? " shown" : " hidden")));
	}

	/// <summary>
	/// Sets Up and the d-pad axis, waits, and returns whether the flashlight is on. The inputs stay
	/// set until the next call changes them.
	/// </summary>
	public static bool Flash(bool up, float dpad, float seconds)
	{
		Input.SetKey(KeyCode.W, up);
		Input.SetAxis("Joy1 Axis 7", dpad);
		PlayerLoop.Seconds(seconds);
		return SensesJob.Player.GetComponent<Flashlight>().GetStatus();
	}

	/// <summary>
	/// Time padded to six characters, so 12.5 seconds prints as " 12.50s  ".
	/// </summary>
	static string At() { return Time.time.ToString("0.00").PadLeft(6) + "s  "; }

	static string Purge(SolviLiaCharacterController p)
	{
		return "purge " + (p.steamPurge.UsingPurge() ? "on" : "off") + " " + p.steamPurge.GetPercentage() + "%, visible " + p.playerVisibility.GetVisibility() + ", auto purge left " + p.steamPurge.IsAutoSteamPurgeAvailable();
	}

	public static void Run(Options o)
	{
		SolviLiaCharacterController p = Setup(o.LevelOr(1), o.Seed);
		Vector3 start = p.transform.position;
		// The guard starts 16 units right of where the player landed.
		GoombaBaddy guard = Guard(start + new Vector3(16f, 0f, 0f));
		PlayerLoop.Seconds(1f);
		Scene.Out.WriteLine(At() + "goggles on " + p.playerToolkit.goggles.GetGogglesStatus() + ", markers: " + Markers());
		Scene.Out.WriteLine(At() + "player landed at " + start + "; " + Purge(p) + "; guard at " + guard.transform.position);
		// Five units left of the guard puts the player in its view, to show the auto purge kicking
		// in.
		SensesJob.Place(guard.transform.position + new Vector3(-5f, 0f, 0f));
		Scene.Out.WriteLine(At() + "into the guard's view (AutoSteamPurge): " + Purge(p) + "; seen " + guard.seenPlayer + ", " + SensesJob.Alarm(Mapo.alarmManager));
		SensesJob.Place(start);
		// Back at the start, waits up to 10 seconds for the purge to end before reporting it.
		Scene.RunUntil(() => !p.steamPurge.UsingPurge(), 10f);
		Scene.Out.WriteLine(At() + "purge ran out: " + Purge(p) + ", " + SensesJob.Alarm(Mapo.alarmManager));
		SensesJob.Purge();
		Scene.Out.WriteLine(At() + "purge chosen in the toolkit menu, UseTool: " + Purge(p));
		PlayerLoop.Seconds(4f);
		Scene.Out.WriteLine(At() + "4 s later: " + Purge(p));

		string menu = Choose("BotConfuse");
		Use(0.5f);
		// With the guard 16 units away the confuse is held half a second: data lines and charge
		// show whether it is reaching the guard.
		Scene.Out.WriteLine(At() + "toolkit menu " + menu + ": chose " + p.playerToolkit.GetCurrentToolDisplayName() + ", UseTool held 0.5 s with the guard " + Vector3.Distance(guard.transform.position, p.transform.position).ToString("0") + " away: data lines " + Object.FindObjectsOfType<DataLine>().Length + ", guard confused " + guard.ourFOV.IsConfused + ", charge " + p.botConfuse.GetPercentCount());
		Use(4f);
		BotConfuseGUI ui = guard.GetComponentInChildren<BotConfuseGUI>();
		Scene.Out.WriteLine(At() + "held 4 s more: guard confused " + guard.ourFOV.IsConfused + ", shows '" + (ui.ConfusedText.enabled ? ui.ConfusedText.text : ui.RunBotConfuseText.text) + "', charge " + p.botConfuse.GetPercentCount() + ", data lines " + Object.FindObjectsOfType<DataLine>().Length);

		Vector3 at = p.transform.position;
		// A mine 5 units left, a camera 4 right and 6 up, and the guard 3 right all fall inside
		// the EMP's 8-unit reach.
		Mine mine = Object.Instantiate(Mapo.hazardPlacementManager.mine, at + new Vector3(-5f, 0f, 0f), Quaternion.identity) as Mine;
		mine.Setup(Mapo.levelStarter, Mapo.playerData);
		SecCam cam = SensesJob.Camera(Mapo, at + new Vector3(4f, 6f, 0f));
		guard.transform.position = at + new Vector3(3f, 0f, 0f);
		PlayerLoop.Seconds(0.5f);
		Scene.Out.WriteLine(At() + "mine at " + mine.transform.position + " friendly " + mine.isFriendly + ", camera at " + cam.transform.position + " enabled " + cam.ourFOV.IsEnabled + ", guard beside, health " + guard.health.GetHealth());
		// BotConfuse is asked for again after its charge was spent, to show the menu no longer
		// offers it.
		menu = Choose("BotConfuse");
		Scene.Out.WriteLine(At() + "toolkit menu " + menu + ": BotConfuse (charge " + p.botConfuse.GetPercentCount() + ") not offered, tool " + p.playerToolkit.GetCurrentToolDisplayName());
		menu = Choose("EMP");
		Use(0.1f);
		PlayerLoop.Seconds(0.5f);
		Scene.Out.WriteLine(At() + "toolkit menu " + menu + ": chose " + p.playerToolkit.GetCurrentToolDisplayName() + ", UseTool: mine friendly " + mine.isFriendly + " " + mine.ourAnim.state.GetCurrent(0).animation.Name + ", camera enabled " + cam.ourFOV.IsEnabled + " " + cam.ouranim.state.GetCurrent(0).animation.Name + ", guard dead " + guard.health.isDead + ", EMP charge " + p.EMP.GetPercentCount() + ", " + SensesJob.Alarm(Mapo.alarmManager));
		// The same check for the EMP right after it was used.
		menu = Choose("EMP");
		Scene.Out.WriteLine(At() + "toolkit menu " + menu + ": EMP (charge " + p.EMP.GetPercentCount() + ") not offered, tool " + p.playerToolkit.GetCurrentToolDisplayName());

		Vector3 moved = Teleport(Room(false), true);
		Scene.Out.WriteLine(At() + "teleport (double tap Right) in a room: moved " + moved);
		moved = Teleport(Room(true), false);
		// Room(true) scans the same map again, so it prints the point the teleport started from.
		Scene.Out.WriteLine(At() + "UseTeleportTool at " + Room(true) + ", a wall 6 units on: moved " + moved);

		SensesJob.Place(start);
		DataPacket packet = Packet(start + new Vector3(6f, 1f, 0f));
		PlayerLoop.Seconds(0.2f);
		Scene.Out.WriteLine(At() + "data packet 6 units off: particles shown " + packet.particles.gameObject.activeSelf);
		Transform pickup = packet.transform.parent;
		// One unit under the packet puts the player inside its trigger box.
		SensesJob.Player.transform.position = packet.transform.position + new Vector3(0f, -1f, 0f);
		// A destroyed Unity object compares equal to null, so this waits up to a second for the
		// pickup to be collected.
		Scene.RunUntil(() => pickup == null, 1f);
		Scene.Out.WriteLine(At() + "player onto it: pickup gone " + (pickup == null) + ", bullet time " + Camera.main.GetComponent<BulletTime>().inBulletTime);

		Stand(Room(false));
		// Waits until the player is idle in the room before reading the camera settings.
		Scene.RunUntil(() => p.CharacterState == CharacterState.Idle, 3f);
		PlayerLoop.Seconds(2f);
		CharacterTarget view = p.GetComponent<PlayerCameraCommunicator>().Target;
		Scene.Out.WriteLine(At() + "standing in a room: camera zoom target " + view.ZoomTarget + ", offset " + view.Offset + ", field of view " + Camera.main.fieldOfView.ToString("0.0") + ", camera at " + Camera.main.transform.position);
		Scene.Out.WriteLine(At() + "Up held 1 s: flashlight " + Flash(true, 0f, 1f) + ", " + p.CharacterState + ", zoom target " + view.ZoomTarget + ", offset " + view.Offset + ", field of view " + Camera.main.fieldOfView.ToString("0.0") + ", camera at " + Camera.main.transform.position);
		Scene.Out.WriteLine(At() + "released: flashlight " + Flash(false, 0f, 0.5f) + ", zoom target " + view.ZoomTarget);
		Scene.Out.WriteLine(At() + "d-pad down held 1 s: flashlight " + Flash(false, -1f, 1f) + ", offset " + view.Offset);
		Scene.Out.WriteLine(At() + "d-pad released: flashlight " + Flash(false, 0f, 0.5f));
		// Exceptions gathered by PlayerLoop over the whole run.
		Scene.Out.WriteLine("exceptions: " + PlayerLoop.exceptions.Count);
	}
}

// Job tutorial: the tutorial scene's spawner and player; in heists, the hint the pod places as it lands with ShowTutorial on (--showtutorial 0|1, else the saved setting), chosen by what was seen and the upgrades, shown while the player stands inside.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static Scene;

public static class TutorialJob
{
	/// <summary>
	/// Builds the tutorial scene by hand and returns a MapObjectSpawner that stays disabled, so it
	/// only carries the player data, the hint label and the use-progress UI that Run and Shown
	/// read. The spawner object stays inactive while its fields are filled, because Unity holds
	/// back Awake and OnEnable of components added to an inactive object until it is activated. It
	/// is also queued in ToTellPostLoad before that happens.
	/// </summary>
	public static MapObjectSpawner Setup()
	{
		PlayerData data = HubJob.Data("Tutorial");
		GameObject spawnerObject = new GameObject("TutorialSpawner");
		spawnerObject.SetActive(false);
		spawnerObject.transform.position = new Vector3(-20f, 0f, 0f);
		TutorialSpawner spawner = spawnerObject.AddComponent<TutorialSpawner>();
		spawner.AudioControllerPrefab = PlayerLoop.Prefab("AudioController", typeof(AudioController));
		spawner.playerData = data;
		spawner.playerSpawnPoint = Part<Transform>(spawner, "PlayerSpawnPoint");
		spawner.playerSpawnPoint.position = new Vector3(-8f, 0f, 0f);
		// One controller serves as the spawner's player and as p. The steam purge shares the
		// player's new Visibility and uses one particle system for both purge layers.
		SolviLiaCharacterController p = spawner.ourPlayer = HubJob.PlayerPrefab();
		SteamPurge purge = p.steamPurge = p.gameObject.AddComponent<SteamPurge>();
		purge.toolkit = p.playerToolkit;
		purge.health = p.playerHealth;
		purge.visibility = p.playerVisibility = p.gameObject.AddComponent<Visibility>();
		purge.purgeFG = purge.purgeBG = Part<ParticleSystem>(p, "Purge");
		purge.skeletonAnim = p.bodyRoot.GetComponent<SkeletonAnimation>();
		purge.steamAudio = Part<AudioSource>(p, "SteamAudio");
		data.ToTellPostLoad.Add(spawnerObject);
		spawnerObject.SetActive(true);

		Scene.Add<PauseManager>("PauseManager").systemData = data.systemData;
		Canvas canvas = Scene.Add<Canvas>("Canvas");
		MapObjectSpawner mapo = Scene.Add<MapObjectSpawner>("MapObjectSpawner");
		mapo.enabled = false;
		mapo.playerData = data;
		mapo.highlighterGUI = Scene.Add<HighlighterGUI>("_Highlighter", canvas.transform);
		mapo.highlighterGUI.TutorialLabel = Part<Image>(mapo.highlighterGUI, "TutorialLabel");
		mapo.highlighterGUI.TutorialText = Part<Text>(mapo.highlighterGUI, "TutorialText");
		// Starts hidden, so Shown reports "no hint" until something turns the label on.
		mapo.highlighterGUI.TutorialLabel.gameObject.SetActive(false);
		mapo.useUI = Scene.Add<UseProgressUI>("UseUI", canvas.transform);
		mapo.useUI.theProgressImage = Part<Image>(mapo.useUI, "Progress");
		return mapo;
	}

	// A heist as the score sheet job builds it, ShowTutorial as --showtutorial says (the saved setting without it); the pod lands and opens.
	public static MapObjectSpawner Heist(int level, string seed, int? show)
	{
		MapObjectSpawner mapo = ScoresheetJob.Setup(level, seed);
		mapo.highlighterGUI.TutorialLabel.gameObject.SetActive(false); // the scene holds the hint label hidden
		// Without --showtutorial the saved value is left alone. It is written before Land because
		// the hint is placed while the pod lands.
		if (show != null) mapo.tileMap.systemData.SetInt("ShowTutorial", show.Value);
		SpawnJob.Land(mapo);
		return mapo;
	}

	// The hint the pod placed as it landed, 16 beside it (Teleporter.DoTutorialObject); a computer places its own where it stands.
	public static TutorialTrigger Hint()
	{
		// The expected spot is 16 units toward x = 0. A pod at (-30, 5, 0) gives (-14, 5, 0), and
		// one at (12, 5, 0) gives (-4, 5, 0). The 0.1 tolerance keeps other triggers out, and the
		// result is null when none matches.
		Vector3 pod = Object.FindObjectOfType<Teleporter>().transform.position;
		return Object.FindObjectsOfType<TutorialTrigger>().FirstOrDefault(t => Vector3.Distance(t.transform.position, pod + new Vector3(pod.x < 0 ? 16 : -16, 0, 0)) < 0.1f);
	}

	public static void Stand(SolviLiaCharacterController player, Vector3 at)
	{
		player.transform.position = at;
		// Lets the scene react to the move before the caller reads the label.
		PlayerLoop.Frames(3);
	}

	public static string Shown(MapObjectSpawner mapo)
	{
		HighlighterGUI gui = mapo.highlighterGUI;
		// A label reading "Press E\nto hack" comes back quoted as "Press E / to hack".
		return gui.TutorialLabel.gameObject.activeSelf ? "\"" + gui.TutorialText.text.Replace("\n", " / ") + "\"" : "no hint";
	}

	public static string Seen(PlayerData data)
	{
		// Entries are sorted by key as "key count", and the result is an empty string when nothing
		// was seen.
		return string.Join(", ", data.TutorialsSeen.OrderBy(k => k.Key).Select(k => k.Key + " " + k.Value));
	}

	public static void Run(Options o)
	{
		// Only 0 or 1 is accepted. An absent value gives null, which Heist leaves unapplied.
		int? show = o.Value<int?>("showtutorial", null, t => int.Parse(t), v => v == 0 || v == 1, "0 or 1");
		int level = o.Level;
		MapObjectSpawner mapo = Setup();
		PlayerData data = mapo.playerData;
		Scene.RunUntil(() => GameObject.Find("Player") != null, 1f);
		SolviLiaCharacterController player = GameObject.Find("Player").GetComponent<SolviLiaCharacterController>();
		Scene.Out.WriteLine(HubJob.At(Time.time) + "scene " + Application.loadedLevelName + ": audio controller " + (GameObject.Find("_AudioController") != null) + ", player " + player.name + " at " + player.transform.position + " facing " + player.CurrentFacingDirection + ", profile " + data.GetCharacterName());
		int exceptions = 0;
		// Three heists on the same level and seed show how the counts in TutorialsSeen change the
		// hint. Exceptions recorded so far are added to the tally before each new scene begins.
		// The loop stops at the first heist without a pod hint.
		for (int k = 0; k < 3; k++)
		{
			exceptions += PlayerLoop.exceptions.Count;
			Scene.Begin(o.Data);
			mapo = Heist(level, o.Seed, show);
			data = mapo.playerData;
			player = mapo.thePlayer;
			Vector3 start = player.transform.position;
			Teleporter pod = Object.FindObjectOfType<Teleporter>();
			TutorialTrigger trigger = Hint();
			Scene.Out.WriteLine(HubJob.At(Time.time) + "heist " + (k + 1) + " at level " + level + ": pod landed at " + pod.transform.position + " and opened, player at " + start + "; " + (trigger == null ? "no pod hint (ShowTutorial " + data.systemData.GetInt("ShowTutorial") + "); seen: " + Seen(data) : "pod hint placed at " + trigger.transform.position + "; seen: " + Seen(data)));
			if (trigger == null) break;
			for (int i = 0; i < 2; i++)
			{
				Stand(player, trigger.transform.position);
				Scene.Out.WriteLine(HubJob.At(Time.time) + "inside: " + Shown(mapo) + "; seen: " + Seen(data));
				Stand(player, start);
				Scene.Out.WriteLine(HubJob.At(Time.time) + "outside: " + Shown(mapo));
			}
			// Unity's == treats a destroyed trigger as null, so this waits up to 25 seconds for
			// the hint to be removed.
			Scene.RunUntil(() => trigger == null, 25f);
			Scene.Out.WriteLine(HubJob.At(Time.time) + "hint gone: " + (trigger == null));
			ScoresheetJob.Leave(player);
			Scene.Out.WriteLine(HubJob.At(Time.time) + "left in the pod: " + (ScoresheetJob.Sheet()?.HeistComplete.text ?? "no score sheet"));
		}
		Scene.Out.WriteLine("exceptions: " + (exceptions + PlayerLoop.exceptions.Count));
		Scene.Begin(o.Data);
		// Loading the profile from saved data in a fresh scene shows which seen counts were
		// written out.
		data = NewCharacterJob.Profile();
		data.Load();
		Scene.Out.WriteLine("saved: " + Seen(data));
	}
}

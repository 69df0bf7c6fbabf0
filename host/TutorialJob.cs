// Job tutorial: the tutorial scene's spawner and player, the pod's hints chosen by what was seen and the upgrades, shown while the player stands inside.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class TutorialJob
{
	static T Part<T>(Component owner, string name) where T : Component { return Scene.Add<T>(name, owner.transform); }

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
		mapo.highlighterGUI.TutorialLabel.gameObject.SetActive(false);
		mapo.useUI = Scene.Add<UseProgressUI>("UseUI", canvas.transform);
		mapo.useUI.theProgressImage = Part<Image>(mapo.useUI, "Progress");
		return mapo;
	}

	public static Teleporter Land(MapObjectSpawner mapo)
	{
		Scene.RunUntil(() => GameObject.Find("Player") != null, 1f);
		mapo.thePlayer = GameObject.Find("Player").GetComponent<SolviLiaCharacterController>();
		Teleporter pod = PlayerLoop.Prefab("Teleporter", typeof(Teleporter)).GetComponent<Teleporter>();
		pod.anim = Part<SkeletonAnimation>(pod, "Anim");
		pod.anim.skeletonName = "Teleporter";
		pod.SteamPurgeFX = Part<ParticleSystem>(pod, "SteamPurgeFX").gameObject;
		pod.SteamPurgeFX.SetActive(false);
		pod.ourSensor = Part<TeleporterSensor>(pod, "Sensor");
		pod.ourSensor.anim = pod.anim;
		pod.ourSensor.ourExit = pod.ourSensor.gameObject.AddComponent<Exit>();
		pod.tutTriggerPrefab = PlayerLoop.Prefab("TutorialTrigger", typeof(TutorialTrigger), typeof(BoxCollider)).GetComponent<TutorialTrigger>();
		pod.tutTriggerPrefab.collider.isTrigger = true;
		pod = Object.Instantiate(pod, new Vector3(12f, 0f, 0f), Quaternion.identity) as Teleporter;
		pod.Setup(mapo);
		return pod;
	}

	public static TutorialTrigger Hint(Teleporter pod)
	{
		pod.DoTutorialObject();
		PlayerLoop.Frame();
		return Object.FindObjectsOfType<TutorialTrigger>().LastOrDefault();
	}

	public static void Stand(SolviLiaCharacterController player, Vector3 at)
	{
		player.transform.position = at;
		PlayerLoop.Frames(3);
	}

	public static string Shown(MapObjectSpawner mapo)
	{
		HighlighterGUI gui = mapo.highlighterGUI;
		return gui.TutorialLabel.gameObject.activeSelf ? "\"" + gui.TutorialText.text.Replace("\n", " / ") + "\"" : "no hint";
	}

	public static string Seen(PlayerData data)
	{
		return string.Join(", ", data.TutorialsSeen.OrderBy(k => k.Key).Select(k => k.Key + " " + k.Value));
	}

	public static void Run(Options o)
	{
		MapObjectSpawner mapo = Setup();
		PlayerData data = mapo.playerData;
		Teleporter pod = Land(mapo);
		SolviLiaCharacterController player = mapo.thePlayer;
		Vector3 start = player.transform.position;
		Scene.Out.WriteLine(HubJob.At(Time.time) + "scene " + Application.loadedLevelName + ": audio controller " + (GameObject.Find("_AudioController") != null) + ", player " + player.name + " at " + start + " facing " + player.CurrentFacingDirection + ", profile " + data.GetCharacterName());
		foreach (string upgrade in new[] { "", "", "HackSkill" })
		{
			if (upgrade != "") data.SetUpgradeLevel(upgrade, 1);
			TutorialTrigger trigger = Hint(pod);
			if (trigger == null)
			{
				Scene.Out.WriteLine(HubJob.At(Time.time) + "no pod hint left to show" + (upgrade != "" ? " with " + upgrade : "") + "; seen: " + Seen(data));
				continue;
			}
			Scene.Out.WriteLine(HubJob.At(Time.time) + "pod hint" + (upgrade != "" ? " with " + upgrade : "") + " placed at " + trigger.transform.position + "; seen: " + Seen(data));
			for (int i = 0; i < 2; i++)
			{
				Stand(player, trigger.transform.position);
				Scene.Out.WriteLine(HubJob.At(Time.time) + "inside: " + Shown(mapo) + "; seen: " + Seen(data));
				Stand(player, start);
				Scene.Out.WriteLine(HubJob.At(Time.time) + "outside: " + Shown(mapo));
			}
			Scene.RunUntil(() => trigger == null, 25f);
			Scene.Out.WriteLine(HubJob.At(Time.time) + "hint gone: " + (trigger == null));
		}
		Scene.Out.WriteLine("exceptions: " + PlayerLoop.exceptions.Count);
		data.Save();
		Scene.Begin(o.Data);
		data = NewCharacterJob.Profile();
		data.Load();
		Scene.Out.WriteLine("saved: " + Seen(data));
	}
}

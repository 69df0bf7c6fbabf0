// Job bugs: a bug placed near a computer fills the bank; at the heist's end it is saved as a legacy bug, loaded by the next scene's profile and earns there.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class BugsJob
{
	public static MapObjectSpawner Setup(int level, string seed)
	{
		MapObjectSpawner mapo = BombsJob.Setup(level, seed, "BugCount");
		SolviLiaCharacterController p = mapo.PlayerPrefab;
		BugRigging rig = p.bugRigging = p.gameObject.AddComponent<BugRigging>();
		rig.characterController = p;
		rig.ourHealth = p.playerHealth;
		rig.playerToolkit = p.playerToolkit;
		Bug bug = rig.theBug = PlayerLoop.Prefab("Bug", typeof(Bug), typeof(Rigidbody), typeof(BoxCollider)).GetComponent<Bug>();
		bug.ourHealth = bug.gameObject.AddComponent<Health>();
		bug.skeletonAnim = Scene.Add<SkeletonAnimation>("Body", bug.transform);
		bug.text = HazardsJob.Label();
		return mapo;
	}

	public static float Nearest(Vector3 v) { return Object.FindObjectsOfType<Computer>().Min(c => Vector3.Distance(c.transform.position, v + Vector3.up * 2f)); }

	public static Bug Place(SolviLiaCharacterController player, bool near)
	{
		BombsJob.Put(player, BombsJob.Floors(player.tileMap, null).OrderBy(v => near ? Nearest(v) : -Nearest(v)).First());
		Scene.Press(KeyCode.V);
		Scene.RunUntil(() => player.bugRigging.GetBugCount() == 0, 3f);
		PlayerLoop.Frame();
		return player.playerData.activePrograms.allBugs.LastOrDefault();
	}

	public static void EndHeist(MapObjectSpawner mapo)
	{
		ActivePrograms ap = mapo.playerData.activePrograms;
		ap.StopBugCash();
		foreach (Bug b in ap.allBugs) b.DetermineChanceOfDiscovery(false, mapo.alarmManager.AreAllEnemiesDead(), mapo.alarmManager.IsAlarmOn());
		mapo.playerData.SaveLegacyBugs();
		mapo.playerData.Save();
	}

	public static PlayerData NextScene()
	{
		PlayerData data = NewCharacterJob.Profile();
		ActivePrograms ap = data.activePrograms = Scene.Add<ActivePrograms>("ActivePrograms");
		ap.playerData = data;
		ap.thisAddress = ap.gameObject.AddComponent<HouseNumber>();
		ap.thisAddress.Setup();
		ap.bugInfo = Scene.Add<Text>("BugInfo", ap.transform);
		data.Load();
		GameObject player = new GameObject("Player");
		player.SetActive(false);
		ap.Activate(player.AddComponent<SolviLiaCharacterController>());
		return data;
	}

	static string Saved<T>(PlayerData data, string key) { return ES2.Exists("SwindleData.txt?tag=" + data.SlotName + key) ? ES2.Load<T>("SwindleData.txt?tag=" + data.SlotName + key).ToString() : "-"; }

	public static void Run(Options o)
	{
		MapObjectSpawner mapo = Setup(o.Level, o.Seed);
		SolviLiaCharacterController player = BombsJob.Land(mapo);
		PlayerData data = mapo.playerData;
		ActivePrograms ap = data.activePrograms;
		BombsJob.Choose(3);
		Scene.Out.WriteLine("tool " + player.playerToolkit.GetCurrentToolDisplayName() + ", bugs " + player.bugRigging.GetBugCount() + "; bank " + data.GetBankCount());
		Bug bug = Place(player, true);
		Scene.Out.WriteLine("bug placed at " + bug.transform.position + ", computers within reach " + Object.FindObjectsOfType<Computer>().Count(c => c.GetBugCount() > 0) + ", bugs left " + player.bugRigging.GetBugCount());
		for (int i = 0; i < 3; i++)
		{
			PlayerLoop.Seconds(2f);
			Scene.Out.WriteLine(Time.time.ToString("0.0") + "s bank " + data.GetBankCount() + "; " + bug.bugStatus + ", £" + bug.GetCashPerSec() + "/s; HUD: " + ap.ToolText.text + " | " + ap.bugInfo.text.Replace("\n", " | "));
		}
		EndHeist(mapo);
		Scene.Out.WriteLine("heist over: bug chance of discovery " + bug.chanceOfDiscovery + "; saved legacy bugs " + Saved<int>(data, "LegacyBugCount") + ": cash flow " + Saved<int>(data, "_Bug_0_CashFlow") + ", address " + Saved<string>(data, "_Bug_0_Address") + ", chance " + Saved<float>(data, "_Bug_0_Chance") + "; bank " + data.GetBankCount());
		foreach (System.Exception e in PlayerLoop.exceptions) Scene.Out.WriteLine("exception: " + e);
		Scene.Begin(o.Data);
		data = NextScene();
		Scene.Out.WriteLine("next scene's profile loaded: bank " + data.GetBankCount() + ", legacy bugs: " + string.Join(", ", data.activePrograms.allLegacyBugs.Select(b => b.Address + " £" + b.cashFlow + "/s chance " + b.ChanceOfDiscovery + " " + b.bugStatus)));
		PlayerLoop.Seconds(3f);
		Scene.Out.WriteLine("3 s later: bank " + data.GetBankCount() + "; HUD: " + data.activePrograms.bugInfo.text.Replace("\n", " | "));
		Scene.RunUntil(() => data.activePrograms.allLegacyBugs[0].bugStatus == BugStatus.Discovered, 200f);
		Scene.Out.WriteLine(Time.time.ToString("0") + "s: legacy bug " + data.activePrograms.allLegacyBugs[0].bugStatus + ", bank " + data.GetBankCount());
		foreach (System.Exception e in PlayerLoop.exceptions) Scene.Out.WriteLine("exception: " + e);
	}
}

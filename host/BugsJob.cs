// Job bugs: a bug placed near a computer fills the bank; at the heist's end the score sheet saves it as a legacy bug, and the next heist (the next run on the same --data) loads it and it earns there.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Plants a bug in one heist and follows it into the save. Setup builds on BombsJob.Setup with the
/// BugCount upgrade, wires a BugRigging and a bug prefab onto the player prefab, and returns what
/// ScoresheetJob.Sheet gives. Run selects the tool with three A turns, plants a bug from the floor
/// nearest a computer when there is one, samples the bank three times two seconds apart, leaves
/// through the score sheet and reads the legacy-bug entries back from ES2 under the slot's name.
/// </summary>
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
		return ScoresheetJob.Sheet(mapo);
	}

	/// <summary>
	/// Distance from a point 2 units above the spot to the closest computer; Run calls Place only
	/// after MeleeJob.Found sees a computer.
	/// </summary>
	public static float Nearest(Vector3 v) { return Object.FindObjectsOfType<Computer>().Min(c => Vector3.Distance(c.transform.position, v + Vector3.up * 2f)); }

	public static Bug Place(SolviLiaCharacterController player, bool near)
	{
		// Negating the distance turns the ascending sort into farthest-first when near is false.
		BombsJob.Put(player, BombsJob.Floors(player.tileMap, null).OrderBy(v => near ? Nearest(v) : -Nearest(v)).First());
		Scene.Press(KeyCode.V);
		// Waits up to 3 s for the rig's bug count to reach 0, then a frame so the new bug is
		// listed in allBugs.
		Scene.RunUntil(() => player.bugRigging.GetBugCount() == 0, 3f);
		PlayerLoop.Frame();
		return player.playerData.activePrograms.allBugs.LastOrDefault();
	}

	public static ScoreSheet EndHeist(SolviLiaCharacterController player)
	{
		ScoresheetJob.Leave(player);
		return ScoresheetJob.Sheet();
	}

	public static string Legacy(ActivePrograms ap)
	{
		// A null or empty legacy list both print as "none".
		return ap.allLegacyBugs == null || ap.allLegacyBugs.Count == 0 ? "none" : string.Join(", ", ap.allLegacyBugs.Select(b => b.Address + " £" + b.cashFlow + "/s chance " + b.ChanceOfDiscovery + " " + b.bugStatus));
	}

	/// <summary>
	/// Keys are the tag prefix, the slot name and the key joined; a missing key prints "-".
	/// </summary>
	static string Saved<T>(PlayerData data, string key) { return ES2.Exists("SwindleData.txt?tag=" + data.SlotName + key) ? ES2.Load<T>("SwindleData.txt?tag=" + data.SlotName + key).ToString() : "-"; }

	public static void Run(Options o)
	{
		MapObjectSpawner mapo = Setup(o.Level, o.Seed);
		SolviLiaCharacterController player = BombsJob.Land(mapo);
		PlayerData data = mapo.playerData;
		ActivePrograms ap = data.activePrograms;
		Scene.Out.WriteLine("heist loaded: employee " + data.GetCharacterName() + ", bank " + data.GetBankCount() + ", legacy bugs: " + Legacy(ap));
		BombsJob.Choose(3);
		Scene.Out.WriteLine("tool " + player.playerToolkit.GetCurrentToolDisplayName() + ", bugs " + player.bugRigging.GetBugCount() + "; bank " + data.GetBankCount());
		Bug bug = null;
		if (MeleeJob.Found(Object.FindObjectOfType<Computer>(), "computer"))
		{
			bug = Place(player, true);
			Scene.Out.WriteLine("bug placed at " + bug.transform.position + ", computers within reach " + Object.FindObjectsOfType<Computer>().Count(c => c.GetBugCount() > 0) + ", bugs left " + player.bugRigging.GetBugCount());
			for (int i = 0; i < 3; i++)
			{
				PlayerLoop.Seconds(2f);
				Scene.Out.WriteLine(Time.time.ToString("0.0") + "s bank " + data.GetBankCount() + "; " + bug.bugStatus + ", £" + bug.GetCashPerSec() + "/s; HUD: " + ap.ToolText.text + " | " + ap.bugInfo.text.Replace("\n", " | "));
			}
		}
		ScoreSheet sheet = EndHeist(player);
		int saved = ScoresheetJob.Saved("LegacyBugCount");
		// One entry per saved legacy bug, reading index i's address, cash flow and chance keys.
		Scene.Out.WriteLine("left in the pod, " + sheet.HeistComplete.text + ": " + (bug == null ? "no bug" : "bug chance of discovery " + bug.chanceOfDiscovery) + "; bank " + data.GetBankCount() + "; saved heists done " + ScoresheetJob.Saved("TotalCompletedHeists") + ", legacy bugs " + saved + ": "
			+ string.Join(", ", Enumerable.Range(0, saved).Select(i => Saved<string>(data, "_Bug_" + i + "_Address") + " £" + Saved<int>(data, "_Bug_" + i + "_CashFlow") + "/s chance " + Saved<float>(data, "_Bug_" + i + "_Chance"))));
		foreach (System.Exception e in PlayerLoop.exceptions) Scene.Out.WriteLine("exception: " + e);
	}
}

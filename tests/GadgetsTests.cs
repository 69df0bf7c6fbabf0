/*
 * Checks the player's gadgets in a heist level that Begin sets up: the auto steam purge,
 * BotConfuse, the EMP, the teleport, the goggles with a data packet pickup, and the flashlight
 * camera. Guards, mines, cameras and packets are placed relative to the player's position, the
 * loop is advanced, and state is read back from the player's components. GadgetsJob.Choose returns
 * a space-separated list, and tests split it on spaces. A gadget missing from that list after use,
 * together with a zero percent count, is read as spent.
 */
using UnityEngine;
using Xunit;

public class GadgetsTests
{
	static SolviLiaCharacterController Begin()
	{
		Scene.Begin(TestData.Folder());
		return GadgetsJob.Setup(1, "heist");
	}

	[Fact]
	public void TheAutoPurgeHidesThePlayerFromAGuardThenRunsOutAndRechargesSlowly()
	{
		SolviLiaCharacterController p = Begin();
		GoombaBaddy guard = GadgetsJob.Guard(p.transform.position + new Vector3(16f, 0f, 0f));
		PlayerLoop.Seconds(1f);
		// Right after something is placed five units to the player's side of the guard, the purge
		// must already be running, with the player invisible and not yet seen by the guard.
		SensesJob.Place(guard.transform.position + new Vector3(-5f, 0f, 0f));
		Assert.True(p.steamPurge.UsingPurge());
		Assert.False(p.playerVisibility.GetVisibility());
		Assert.False(guard.seenPlayer);
		// Within four seconds the purge must end and visibility return. The auto purge is then
		// unavailable, so a further SensesJob.Purge call starts nothing.
		Assert.True(Scene.RunUntil(() => !p.steamPurge.UsingPurge(), 4f));
		Assert.True(p.playerVisibility.GetVisibility());
		Assert.False(p.steamPurge.IsAutoSteamPurgeAvailable());
		SensesJob.Purge();
		Assert.False(p.steamPurge.UsingPurge());
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void TheEMPSwitchesOffAMineAndACameraAndBotConfuseConfusesAGuardInRange()
	{
		SolviLiaCharacterController p = Begin();
		Vector3 at = p.transform.position;
		GoombaBaddy guard = GadgetsJob.Guard(at + new Vector3(16f, 0f, 0f));
		PlayerLoop.Seconds(1f);
		// BotConfuse has to be in the choosable list before it is used.
		Assert.Contains("BotConfuse", GadgetsJob.Choose("BotConfuse").Split(' '));
		GadgetsJob.Use(4f);
		Assert.True(guard.ourFOV.IsConfused);
		Assert.Equal(0, p.botConfuse.GetPercentCount());
		Assert.DoesNotContain("BotConfuse", GadgetsJob.Choose("BotConfuse").Split(' '));
		at = p.transform.position;
		// The mine is instantiated from the hazard prefab and given the level starter and player
		// data through Setup before any frame runs.
		Mine mine = Object.Instantiate(GadgetsJob.Mapo.hazardPlacementManager.mine, at + new Vector3(-5f, 0f, 0f), Quaternion.identity) as Mine;
		mine.Setup(GadgetsJob.Mapo.levelStarter, GadgetsJob.Mapo.playerData);
		// A security camera is placed four units right of and six above the player.
		SecCam cam = SensesJob.Camera(GadgetsJob.Mapo, at + new Vector3(4f, 6f, 0f));
		PlayerLoop.Seconds(0.5f);
		GadgetsJob.Choose("EMP");
		GadgetsJob.Use(0.1f);
		PlayerLoop.Seconds(0.5f);
		Assert.True(mine.isFriendly);
		Assert.False(cam.ourFOV.IsEnabled);
		Assert.Equal(0, p.EMP.GetPercentCount());
		Assert.DoesNotContain("EMP", GadgetsJob.Choose("EMP").Split(' '));
		Assert.Equal(ToolkitTools.LocalEMP, p.playerToolkit.GetCurrentToolkitTool());
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void ATeleportMovesSixUnitsButNotIntoAWall()
	{
		Begin();
		// Precision 1 rounds both sides to one decimal before comparing, so a move of 5.96 passes
		// as 6.0 and 5.94 fails as 5.9. Room(true) gives a wall in the way, and then the returned
		// move is zero.
		Assert.Equal(6f, GadgetsJob.Teleport(GadgetsJob.Room(false), true).x, 1);
		Assert.Equal(Vector3.zero, GadgetsJob.Teleport(GadgetsJob.Room(true), false));
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void GogglesMarkTheComputersAndADataPacketShowsAndIsPickedUp()
	{
		SolviLiaCharacterController p = Begin();
		Assert.True(p.playerToolkit.goggles.GetGogglesStatus());
		Assert.Equal(Object.FindObjectsOfType<Computer>().Length + Object.FindObjectsOfType<SecurityStation>().Length, Object.FindObjectsOfType<Marker>().Length);
		// Each marker label is the distance to its target cut down to an int, so a distance of
		// 12.7 units reads as "12m".
		Assert.All(Object.FindObjectsOfType<Marker>(), m => Assert.Equal((int)Vector3.Distance(m.GetTarget().position, p.transform.position) + "m", m.label.text));
		SensesJob.Place(p.transform.position);
		DataPacket packet = GadgetsJob.Packet(p.transform.position + new Vector3(6f, 1f, 0f));
		// The pickup is the packet's parent, so its destruction is what shows the packet was
		// collected.
		Transform pickup = packet.transform.parent;
		PlayerLoop.Seconds(0.2f);
		Assert.True(packet.particles.gameObject.activeSelf);
		// With the player one unit under the packet, the pickup must vanish within a second.
		p.transform.position = packet.transform.position + new Vector3(0f, -1f, 0f);
		Assert.True(Scene.RunUntil(() => pickup == null, 1f));
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void TheFlashlightMovesAndZoomsTheCameraAndGoesOffWhenTheDpadIsReleased()
	{
		SolviLiaCharacterController p = Begin();
		GadgetsJob.Stand(GadgetsJob.Room(false));
		Scene.RunUntil(() => p.CharacterState == CharacterState.Idle, 3f);
		CharacterTarget view = p.GetComponent<PlayerCameraCommunicator>().Target;
		// Pressing the dpad up with the flashlight returns true and sets zoom 4 and a camera
		// offset of 8 up. Releasing it returns false, and pressing down flips the offset to -8.
		Assert.True(GadgetsJob.Flash(true, 0f, 1f));
		Assert.Equal(4f, view.ZoomTarget);
		Assert.Equal(8f, view.Offset.y);
		Assert.False(GadgetsJob.Flash(false, 0f, 0.5f));
		Assert.True(GadgetsJob.Flash(false, -1f, 1f));
		Assert.Equal(-8f, view.Offset.y);
		Assert.False(GadgetsJob.Flash(false, 0f, 0.5f));
		Assert.Empty(PlayerLoop.exceptions);
	}
}

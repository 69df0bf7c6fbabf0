/*
 * Runs an electrified wall trap tied to one map tile. Setup must run before the first Update: it
 * stores the tile map, the trap's own tile, the tile one row lower that the trap depends on, and
 * the LevelStarter. Each frame Update registers the trap with the player's remote detonation once
 * the player exists. Update also shuts the trap down when the lower tile's collider turns off,
 * when TileUnder stops being a wall, when its tile is caught in an explosion, or when its Health
 * dies. Activate switches every hazard part together, and Explode, hack completion and
 * OstensiblyDestroy all turn the trap off and clear its tile.
 */
using UnityEngine;

public class ElecTrap : MonoBehaviour {

	public Health health;
	public bool isOn = true;

	private DTileMap tileMap;
	private Tile ourTile;
	public Renderer arcing;
	public bool beenHacked;
	public Light ourLight;
	public DangerZone dangerZone;

	public ParticleSystem ExplodeFX;
	private bool OstensiblyDestroyed;

	public bool remoteDetShowing;
	private BasicUILabel ourRemoteDetLabel;
	public BasicUILabel labelPrefab;
	private LevelStarter levelStarter;
	public HackableObject hackComponent;
	public SkeletonAnimation ourAnim;
	private Tile parentTile;
	public Tile TileUnder;

	private bool registeredWithPlayer;

	// Use this for initialization
	void Start () {
	
	}

	public void Setup(DTileMap t, int x, int y, LevelStarter l) {
		tileMap = t;
		ourTile = tileMap.GetTileAt(x, y);
		levelStarter = l;
		// Update disables the trap once this tile's collider is turned off.
		parentTile = tileMap.GetTile(x, y-1);
	}
	
	// Update is called once per frame
	void Update () {
	

		// The remote detonation lives on the player, so registration waits until the player has
		// spawned; the flag makes it happen once.
		if (!registeredWithPlayer && levelStarter.spawnedPlayer) {
			levelStarter.mapObjectSpawner.thePlayer.remoteDetonation.RegisterElecTrap(this);
			registeredWithPlayer = true;
		}

		// This branch turns the collider off itself, so checking collider.enabled lets it run only
		// once.
		if (!parentTile.collider.enabled && collider.enabled) {
			Activate(false);
			ourAnim.state.SetAnimation(0, "Dead_01", true);
			levelStarter.mapObjectSpawner.thePlayer.remoteDetonation.UnRegisterElecTrap(this);
			collider.enabled = false;
			audio.Stop();
		}

		// Any tile type other than Wall under the trap removes it.
		if (TileUnder.GetTileType() != TileType.Wall) {
			OstensiblyDestroy();
		}

		TileExplosionTest();

		// The same collider.enabled guard makes the death shutdown run once.
		if (health.isDead && collider.enabled) {
			levelStarter.mapObjectSpawner.thePlayer.remoteDetonation.UnRegisterElecTrap(this);
			collider.enabled = false;
			audio.Stop();
			ourAnim.state.SetAnimation(0, "Dead_01", true);
			Activate(false);
			ourTile.SetTileType(TileType.Empty);
		}

	}

	void TileExplosionTest() {

		if (tileMap == null) {
			return;
		}
		if (ourTile == null) {
			return;
		}
		// The isDead guard stops the 100-point hit from repeating on later frames.
		if (ourTile.inExplosion &&! health.isDead) {
			levelStarter.mapObjectSpawner.thePlayer.remoteDetonation.UnRegisterElecTrap(this);
			health.DoHit(100, null, null, 20f);
		}

	}

	public void Explode() {
		// Explode works only on a switched-on trap. It marks the hack component as hacked and
		// inactive, and beenHacked makes later Activate(true) calls do nothing.
		if (!isOn) {
			return;
		}
		AudioController.Play("ElecTrapShort", transform.position);
		Instantiate(ExplodeFX, transform.position, Quaternion.identity);
		Activate(false);
		beenHacked = true;
		hackComponent.isHacked = true;
		hackComponent.isActive = false;
		ourTile.SetTileType(TileType.Empty);
	}

	public void OnHackComplete() {
		beenHacked = true;
		Activate(false);
	}

	public void OstensiblyDestroy() {
		levelStarter.mapObjectSpawner.thePlayer.remoteDetonation.UnRegisterElecTrap(this);
		Activate(false);
		ourAnim.renderer.enabled = false;
		collider.enabled = false;
		OstensiblyDestroyed = true;
		ourTile.SetTileType(TileType.Empty);
	}

	public void Activate(bool on) {

		// Switching on is refused once the trap is dead or hacked, while switching off always goes
		// ahead.
		if (health.isDead && on) {
			return;
		}

		if (on && beenHacked) {
			return;
		}
		
		arcing.enabled = on;
		ourLight.enabled = on;
		dangerZone.collider.enabled = on;
		// The hack component is disabled in both directions.
		hackComponent.isActive = false;
		hackComponent.enabled = false;
		isOn = on;
		dangerZone.enabled = on;
		ourLight.enabled = on;

		if (on) {
			gameObject.tag = "Hazard";
			audio.Play();
		}
		else {
			ourTile.SetTileType(TileType.Empty);
			gameObject.tag = "Untagged";
			audio.Stop();
		}

	}

	public void ShowRemoteDetSymbol(bool on) {
		
		// Calls with the current state are ignored, so at most one label exists.
		if (on == remoteDetShowing) {
			return;
		}
		
		remoteDetShowing = on;
		if (on) {
			ourRemoteDetLabel = Instantiate(labelPrefab, transform.position, Quaternion.identity) as BasicUILabel;
			
			ourRemoteDetLabel.ourTransform.transform.SetParent(levelStarter.mapObjectSpawner.baddyPlacementManager.highlighterGUI.transform);
			// The label follows the trap 2 units above it.
			ourRemoteDetLabel.FixToPosition(transform, new Vector3(0, 2, 0));
			ourRemoteDetLabel.SetText("> run REMOTEDET.EXE");
		}
		else {
			ourRemoteDetLabel.RemoveLabel();
		}

	}
}

/*
 * Shows the end-of-heist result. Show stops the music and bug cash, marks legacy bugs discovered
 * after a basilisk theft, and starts a delayed coroutine. That coroutine tones down the camera
 * effects and spawns either the show-build sheet or the normal ScoreSheet. Both sheets read this
 * manager's references and LevelTimer; ScoreSheet also calls CalculateXPBonus and reads
 * AlarmOnWithin30Seconds, which Update keeps current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScoresheetManager : MonoBehaviour
{
    public RectTransform theCanvas;
    public GameObject theUIOverlay;
    public ScoreSheet scoreSheetPrefab;
    public ShowBuildScoresheet showBuildScoresheetPrefab;
    public PlayerData playerData;
    public GoldLabel goldLabel;
    public ActivePrograms activePrograms;
    public MusicManager musicManager;
    public NameGenerator nameGenerator;
    public CharacterGenerator characterGenerator;
    public AlarmManager alarmManager;
    public MapObjectSpawner mapObjectSpawner;
    public WideScreen wideScreen;
    public EventSystem eventSystem;
    public InstantiateMainMenu mainMenuInstantiater;
    public BaddyPlacementManager baddyPlacementManager;
    /// <summary>
    /// The wait before the sheet appears; Show sets it to 2 seconds for success and 3.2 otherwise.
    /// </summary>
    float DelayTime = 3;
    public GameObject RainFallSystem;

    public bool scoresheetShowing;

    public SENaturalBloomAndDirtyLens LensFX;
    public Bloom bloomFX;
    public CC_DoubleVision DoubleVision;
    public Vignetting vignetting;

    bool LevelTimerActive;
    public float LevelTimer;

    HeistOutcome theOutcome;

    public bool AlarmOnWithin30Seconds;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Counts only while SetLevelTimer(true) is in effect.
        if (LevelTimerActive)
            LevelTimer += Time.deltaTime;

        // Once the alarm is seen within the first 30 timer seconds, the flag stays true; nothing
        // here clears it.
        if (LevelTimer <= 30)
        {
            if (alarmManager.IsAlarmOn())
                AlarmOnWithin30Seconds = true;
        }
    }

    public void Show(HeistOutcome outcome)
    {
        // Repeated calls are ignored once the sheet has been started.
        if (scoresheetShowing)
            return;

        musicManager.StopMusic();

        wideScreen.DoWideScreen(true);

        theCanvas.gameObject.SetActive(true);
        activePrograms.StopBugCash();
        if(alarmManager.HasBasiliskInPosession && outcome == HeistOutcome.Successful) // Mark all legacy bugs to be discovered if successful
        {
            if (activePrograms.allLegacyBugs != null)
            {
                // After a successful basilisk theft, every legacy bug is marked discovered before
                // the sheet runs its own bug checks.
                foreach (LegacyBug lb in activePrograms.allLegacyBugs)
                {
                    lb.bugStatus = BugStatus.Discovered;
                }
            }
        }
        DelayTime = outcome == HeistOutcome.Successful ? 2 : 3.2f;
        theOutcome = outcome;
        // Started by name, so the string must stay in step with the method name ShowActual.
        StartCoroutine("ShowActual");
        scoresheetShowing = true;
    }

    IEnumerator ShowActual()
    {
        // During this delay the widescreen effect is on and the canvas is active; afterwards the
        // overlay is hidden and the post effects are reduced.
        yield return new WaitForSeconds(DelayTime);
        theUIOverlay.SetActive(false);
        wideScreen.DoWideScreen(false);
        LensFX.lensDirtIntensity = 0.4f;
        bloomFX.bloomIntensity = 0.25f;
        DoubleVision.amount = 0;
        vignetting.intensity = 6;
        vignetting.blur = 0.7f;
        Destroy(RainFallSystem);
        // Looked up by type name; if there is no flare layer, nothing is disabled.
        Behaviour flareLayer = (Behaviour)Camera.main.GetComponent("FlareLayer");
        if(flareLayer != null)
        flareLayer.enabled = false;

        // Show-build mode uses its own sheet with milder effect settings; otherwise the normal
        // sheet is scaled to 90 percent. In both cases Setup runs before Show, because Show relies
        // on the manager and event system.
        if (playerData.GetIsShowBuild())
        {
            ShowBuildScoresheet s = (Instantiate(showBuildScoresheetPrefab, Vector3.zero, Quaternion.identity) as ShowBuildScoresheet);
            s.transform.SetParent(theCanvas);
            s.transform.localPosition = new Vector3(0, 21, -1);
            s.transform.localScale = Vector3.one;
            s.Setup(this, eventSystem);
            s.Show(theOutcome);
            LensFX.lensDirtIntensity = 0.2f;
            bloomFX.bloomIntensity = 0.2f;
            vignetting.intensity = 1f;
            vignetting.blur = 0.1f;
        }
        else
        {
            ScoreSheet s = (Instantiate(scoreSheetPrefab, Vector3.zero, Quaternion.identity) as ScoreSheet);
            s.transform.SetParent(theCanvas);
            s.transform.localPosition = new Vector3(0, 0, -1);
            s.transform.localScale = new Vector3(0.9f, 0.9f, 1);
            s.Setup(this, eventSystem);
            s.Show(theOutcome);
        }
    }

    /// <summary>
    /// Each point of XP adds a fifth: 0 XP gives 1.0, 3 gives 1.6 and 5 gives 2.0. The floor at 1
    /// matters only for negative XP.
    /// </summary>
    public float CalculateXPBonus()
    {
        float bonus = 0;
        bonus = 1 + ((float)playerData.GetCharacterXP() / 5.0f);
        if (bonus < 1)
            bonus = 1;
        return bonus;
    }

    public void SetLevelTimer(bool on)
    {
        LevelTimerActive = on;
    }
}

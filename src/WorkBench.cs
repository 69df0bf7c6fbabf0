/*
 * Opens the skills workshop in the hub. When a hold-to-activate finishes, it freezes the player,
 * marks the hub UI as open, remembers the current camera target and points the camera at the
 * workshop UI. CloseDown restores that camera target, hides the skill UI and clears the flags.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class WorkBench : MonoBehaviour {

    public RectTransform workshopUI;
    
    private bool shopOpen;

    private CharacterTarget focus;
    private CameraTarget playerfocus;

    private float bloomIntencity;
    private Bloom bloom;

    private SolviLiaCharacterController playerController;

    public HubManager hubManager;

    void Start()
    {
        bloom = Camera.main.GetComponent<Bloom>();
        bloomIntencity = bloom.bloomIntensity;
    }

    void Update() {
        
    }

    public void HoldToActivateComplete()
    {
        // shopOpen stops a second activation while the workshop is open; CloseDown clears it.
        if (shopOpen == true) { return; }
        
        // Needs a scene object named exactly Player that carries a SolviLiaCharacterController.
        playerController = GameObject.Find("Player").GetComponent<SolviLiaCharacterController>();
        playerController.ShouldProcessCharacterInput = false;
        playerController.ShouldProcessCharacterMovement = false;

        shopOpen = true;
        hubManager.SetIsUIOpen(true);
        hubManager.isOpenUISkills = true;

        focus = new CharacterTarget();
        focus.TargetPosition = workshopUI.position;
        focus.ZoomTarget = -34;
        focus.ZoomSpeed = 50;

        // The current camera target is saved before the swap so that CloseDown can restore it.
        playerfocus = CameraManager.Instance.SelectTarget();
        CameraManager.Instance.SetTarget(focus);

        SkillUIManager.Instance.SetUIActive();
    }

    public void CloseDown()
    {
        CameraManager.Instance.SetTarget((CharacterTarget)playerfocus);

        SkillUIManager.Instance.SetUIInactive();

        hubManager.SetIsUIOpen(false);
        hubManager.isOpenUISkills = false;

        shopOpen = false;
    }

    IEnumerator ScaleBloom(bool isIn)
    {
        float timer = 0;
        while(timer <= 1)
        {
            timer += Time.deltaTime;
            bloom.bloomIntensity = Mathf.Lerp(isIn ? bloomIntencity : 0.15f,  isIn ? 0.15f : bloomIntencity, timer);
            yield return null;
        }
    }
}

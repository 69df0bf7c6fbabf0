/*
 * Each frame hands the camera to the selected target, which is always PlayerTarget, and lets that
 * target move the camera. Instance is only set in Start, so scripts that register in their own
 * Start need this one to have started first.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public static CameraManager Instance { get; private set; }
    void Start()
    {
        Instance = this;
    }

    CharacterTarget PlayerTarget;

    CameraTarget LastTarget;

    void Update()
    {
        CameraTarget target = SelectTarget();
        if (target == null)
            return;

        // OnStart runs only when the target changes, and a cutscene target being left has both of
        // its callbacks cleared.
        if (LastTarget != target)
        {
            target.OnStart(camera);
            if (LastTarget != null && LastTarget is CutsceneTarget)
            {    
                (LastTarget as CutsceneTarget).OnArrive = null;
                (LastTarget as CutsceneTarget).OnComplete = null;
            }
        }

        target.DoUpdate();

        LastTarget = target;
    }

    public CameraTarget SelectTarget()
    {
        return PlayerTarget;
    }

    public void SwitchCharacter(CharacterTarget target)
    {
        if (PlayerTarget == target)
            return;
        PlayerTarget = target;
    }

    public void SetTarget(CharacterTarget target)
    {
        PlayerTarget = target;
    }
}

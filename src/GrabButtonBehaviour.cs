/*
 * A listener entity registers this object for all four claw phase notifications. Only MovingPhase
 * turns pressable on, and the other three turn it off. StartMinigame resets the claw into the
 * moving phase. A tap in that phase moves the claw to falling and counts a GRAB_EGG daily task.
 */
using Entitas;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts a paid play and drops the claw; the button can be pressed only in the moving phase.
/// </summary>
public class GrabButtonBehaviour : MonoBehaviour, IMovingPhaseListener, IFallingPhaseListener, IGrabbingPhaseListener, IInteractingPhaseListener
{
    [SerializeField]
    private Button grabButton;

    [SerializeField]
    private GameController gameController;

    private bool pressable;

    private Entity listener;

    void Start()
    {
        // Disabled until the first moving-phase notification arrives.
        SetPressable(false);
        listener = Contexts.sharedInstance.game.CreateEntity();
        listener.AddMovingPhaseListener(this);
        listener.AddFallingPhaseListener(this);
        listener.AddGrabbingPhaseListener(this);
        listener.AddInteractingPhaseListener(this);
    }

    void OnDestroy()
    {
        // Destroying the listener entity stops notifications from reaching this object.
        if (listener != null)
            listener.Destroy();
    }

    public void StartMinigame()
    {
        gameController.ResetMinigame();
        gameController.claw.isMovingPhase = true;
    }

    public void OnGrabButtonTap()
    {
        // Ignores taps in every phase except moving.
        if (!pressable)
            return;
        gameController.claw.isMovingPhase = false;
        gameController.claw.isFallingPhase = true;
        PlayerManager.Instance.IncreaseDailyTaskWithType(DailyTaskType.GRAB_EGG);
    }

    public void MovingPhase()
    {
        SetPressable(true);
    }

    public void FallingPhase()
    {
        SetPressable(false);
    }

    public void GrabbingPhase()
    {
        SetPressable(false);
    }

    public void InteractingPhase()
    {
        SetPressable(false);
    }

    void SetPressable(bool value)
    {
        pressable = value;
        grabButton.interactable = value;
    }
}

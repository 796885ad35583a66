using DG.Tweening;
using UnityEngine;

/// <summary>
/// The loading screen's root; the fade is shorter than the 0.69s TransitionSceneManager waits
/// before destroying it.
/// </summary>
public class LoadingAnimationController : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup canvasGroup;

    public void DoTransitionOutAnimation()
    {
        canvasGroup.DOFade(0f, 0.5f);
    }
}

using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shows or hides a popup object; with no popup set it acts on its own object.
/// </summary>
public class PopupAnimationsBehaviour : MonoBehaviour
{
    [SerializeField]
    private GameObject popup;

    private GameObject Target { get { return popup != null ? popup : gameObject; } }

    public void Show()
    {
        Target.SetActive(true);
        Target.transform.localScale = new Vector3(1f, 0f, 1f);
        Target.transform.DOScaleY(1f, 0.15f).SetEase(Ease.OutBack);
    }

    public void Hide()
    {
        Target.SetActive(false);
    }
}

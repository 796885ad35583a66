/*
 * One background tied to a machine id; DoTransition fades its canvas group fully in or out over
 * transitionDuration seconds.
 */
using UnityEngine;
using DG.Tweening;

public class WorldBackgroundItemController : MonoBehaviour
{
	public string machineId;
	[SerializeField] CanvasGroup canvasGroup;
	public float transitionDuration = 0.3f;

	public void DoTransition (bool isCurrent)
	{
		float newAlpha = isCurrent ? 1 : 0;
		canvasGroup.DOFade (newAlpha, transitionDuration);
	}
}

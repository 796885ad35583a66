/*
 * Waits until initialization is ready, then hands the serialized Grid transform to
 * NotifyIndicatorManager.
 */
using System.Collections;
using UnityEngine;

public class NotifyIndicatorController : MonoBehaviour 
{
    [SerializeField]
    private Transform Grid;

    IEnumerator Start()
    {
        while (!InitializationManager.Instance.IsReady())
        {
            yield return null;
        }
        
        NotifyIndicatorManager.Instance.Init(Grid);
    }
}

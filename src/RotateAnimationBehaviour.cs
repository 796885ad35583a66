/*
 * While rotating is set, it turns its own transform about Z by degreesPerSecond times the frame
 * time, so the default half turn per second is the same at any frame rate.
 */
using UnityEngine;

public class RotateAnimationBehaviour : MonoBehaviour
{
    [SerializeField]
    private float degreesPerSecond = 180f;

    private bool rotating;

    public void StartRotation()
    {
        rotating = true;
    }

    public void StopRotation()
    {
        rotating = false;
    }

    void Update()
    {
        if (rotating)
        {
            transform.localEulerAngles += new Vector3(0f, 0f, -degreesPerSecond * Time.deltaTime);
        }
    }
}

// Stand-in for the CameraShake script: shakes its object while shakeDuration lasts, then puts it back.
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public static float shakeDuration;
    public static float shakeAmount = 0.7f;

    Vector3 restPosition;

    void OnEnable()
    {
        restPosition = transform.localPosition;
    }

    // When the shake is over the object is back at rest and the script turns itself off (it is enabled to shake).
    void Update()
    {
        if (shakeDuration > 0f)
        {
            transform.localPosition = restPosition + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * shakeAmount;
            shakeDuration -= Time.deltaTime;
        }
        else
        {
            shakeDuration = 0f;
            transform.localPosition = restPosition;
            enabled = false;
        }
    }
}

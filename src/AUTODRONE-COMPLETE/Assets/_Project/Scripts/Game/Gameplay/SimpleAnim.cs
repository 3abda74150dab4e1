using System.Collections;
using UnityEngine;

public class SimpleAnim : MonoBehaviour
{
    public enum Type
    {
        scale,
        pulse
    }

    public Type animType;
    public float startDelay;

    float speed = 6f;

    // scale: pops up once and settles at its normal size; pulse: pops again and again until OnStop.
    public void OnStart()
    {
        StopAllCoroutines();
        StartCoroutine(Play());
    }

    public void OnStop()
    {
        StopAllCoroutines();
        transform.localScale = Vector3.one;
    }

    IEnumerator Play()
    {
        if (startDelay > 0)
        {
            yield return new WaitForSeconds(startDelay);
        }

        do
        {
            yield return StartCoroutine(ScaleTo(Vector3.one * 1.2f));
            yield return StartCoroutine(ScaleTo(Vector3.one));
        }
        while (animType == Type.pulse);
    }

    IEnumerator ScaleTo(Vector3 target)
    {
        while (transform.localScale != target)
        {
            transform.localScale = Vector3.MoveTowards(transform.localScale, target, Time.deltaTime * speed);
            yield return null;
        }
    }
}

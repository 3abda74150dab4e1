using System.Collections;
using UnityEngine;

public class Trace : MonoBehaviour
{
    float speed = 150f;

    public void Push(Vector3 target)
    {
        StartCoroutine(Fly(target));
    }

    IEnumerator Fly(Vector3 target)
    {
        while (transform.position != target)
        {
            transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * speed);
            yield return null;
        }

        Destroy(gameObject);
    }
}

/*
 * Spawns the poof effect 1.5 units above the object when it is destroyed.
 */
using UnityEngine;

public class PhantomController : MonoBehaviour
{
    public GameObject poof;

    void Start()
    {
       
    }

    void OnDestroy()
    {
        Instantiate(poof, transform.position + Vector3.up * 1.5f, transform.rotation);
    }
}

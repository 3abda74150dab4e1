using System.Collections;
using UnityEngine;

public class destroyMe : MonoBehaviour
{
    public float deathtimer;
    public float stopParticles;

    // Start runs when the component is first enabled, after the caller has set the timers.
    IEnumerator Start()
    {
        Destroy(gameObject, deathtimer);

        if (stopParticles > 0)
        {
            yield return new WaitForSeconds(stopParticles);

            foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
            {
                particles.Stop();
            }
        }
    }
}

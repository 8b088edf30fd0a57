/*
 * Each LateUpdate, destroys this game object once the assigned particle system is no longer alive;
 * unassigned does nothing.
 */
using UnityEngine;

public class AutoDestructParticle : MonoBehaviour
{
    public ParticleSystem	particleSys;

    // Update is called once per frame
    void LateUpdate()
    {
        if (particleSys != null)
        {
            if (particleSys.IsAlive() == false)
            {
                Destroy(gameObject);
            }
        }
    }
}

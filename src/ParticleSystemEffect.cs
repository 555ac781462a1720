/*
 * Particle effect whose lifetime is the system's startLifetime; on expiry it is moved far below
 * the scene, cleared and stopped, and removal is deferred to a later Update.
 */
using UnityEngine;

public class ParticleSystemEffect : EffectBase 
{
    bool DestroyFlag;
    int destroyCnt;

    public override void Init()
    {
        destroyCnt = 0;
        DestroyFlag = false;
        particleSystem.Clear();
        particleSystem.Play();
        lifeTime = particleSystem.startLifetime;
        base.Init();
    }

    void Update()
    {
        if (DestroyFlag)
        {
            // With post-increment the counter reads 0, 1, 2, 3, so removal is first requested on
            // the fourth Update after the flag is set.
            if (destroyCnt++ >= 3)
            {
                base.OnDestroyEffect();
            }
        }
    }

    protected override void OnDestroyEffect()
    {
        transform.position = Vector3.down * 100000f;
        DestroyFlag = true;
        particleSystem.Clear();
        particleSystem.Stop();
    }
}

/*
 * Turret shot launched at 50 along local -x with a random vertical kick; on any collision it
 * spawns a hit effect and removes itself.
 */
using UnityEngine;

public class TurretBullet : EffectBase
{
    float force = 50;

    public override void Init()
    {
        base.Init();

        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        // The int overload of Random.Range excludes its maximum, so the vertical kick is one of -3
        // to 2.
        rigidbody.AddRelativeForce(Vector3.left * force + Vector3.up*Random.Range(-3, 3), ForceMode.VelocityChange);
    }

    void OnCollisionEnter(Collision collision)
    {
        SingletonMonoBehaviour<EffectMgr>.Instance.SetEffect<BulletHitEffect>(transform.position);
        OnDestroyEffect();
    }
}

/*
 * Tank shell launched at 40 along local -x. On any collision it spawns a bomb effect, applies a
 * blast of power 1000 within 20 units, and removes itself.
 */
using UnityEngine;

public class TankBullet : EffectBase
{
    const float canBombDistance = 20f;

    float force = 40;
    protected float bombRange = 20f;
    protected float bombPower = 1000f;

    public override void Init()
    {
        base.Init();

        // Velocities are zeroed first so the launch gives exactly 40 units per second;
        // VelocityChange ignores mass.
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        rigidbody.AddRelativeForce(Vector3.left * force, ForceMode.VelocityChange);
    }

    void OnCollisionEnter(Collision collision)
    {
        SingletonMonoBehaviour<EffectMgr>.Instance.SetEffect<BombEffect>(transform.position);
        StartBomb();
        OnDestroyEffect();
    }

    void StartBomb()
    {
        float distance =Mathf.Abs( SingletonMonoBehaviour<PlayerMgr>.Instance.GetPlayerPos().x - transform.position.x);
        // The blast is skipped when the player is more than 20 units away in x, but the bomb
        // effect still appears.
        if (distance > canBombDistance)
        {
            return;
        }

        Collider[] bombHitAry = Physics.OverlapSphere(transform.position, bombRange);
        for (int i = 0; i < bombHitAry.Length; ++i)
        {
            if (bombHitAry[i].attachedRigidbody)
            {
                bombHitAry[i].attachedRigidbody.AddExplosionForce(bombPower, transform.position, bombRange);
            }
        }
    }
}

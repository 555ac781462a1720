/*
 * Object with hit points that loses life on collisions, scaled by relative speed and by the other
 * object's tag. When life reaches zero it plays a sound, spawns one effect per configured offset
 * (or one at its centre), and reports itself to BreakableObjectMgr. A first impact counts in full,
 * while continued contact deals scaled damage on each physics step.
 */
using UnityEngine;

public class BreakableObject : MonoBehaviour
{
    public enum EffectType
    {
        Smoke,
        Glass,
        Bomb
    }
    /// <summary>
    /// Collision tags: BreakingObject damages at full rate, BreakingTire at a tenth,
    /// NoBreakingObject never damages, and any other tag damages at a tenth.
    /// </summary>
    protected const string BreakingObjectTag = "BreakingObject";
    protected const string BreakingTireTag = "BreakingTire";
    protected const string NoBreakingObjectTag = "NoBreakingObject";

    /// <summary>
    /// Local offsets for break effects; TransformDirection rotates them with the object but does
    /// not scale them, and they are then added to its position.
    /// </summary>
    [SerializeField]
    protected Vector3[] EffectPosAry;
    [SerializeField]
    protected SoundEffectMgr.SEType breakedSound;
    [SerializeField]
    protected EffectType effectType;
    [SerializeField]
    protected float life = 10;

    protected float damageModIronBall = 1f;
    protected float damageModTire = 0.1f;
    protected float damageModOther = 0.1f;

    /// <summary>
    /// Confines the body to the XY plane with rotation only around z, and puts it to sleep so it
    /// stays still until something touches it.
    /// </summary>
    public void InitSelf()
    {
        rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        rigidbody.Sleep();
    }

    void OnCollisionStay(Collision collision)
    {
        // For continued contact at speed 5, an iron ball deals 5 × 1 × 0.2 = 1 per step, a tire
        // deals 5 × 0.1 × 2 = 1, and other tags deal nothing.
        CheckCollision(collision, 0.2f, 2f, 0f);
    }

    void OnCollisionEnter(Collision collision)
    {
        CheckCollision(collision);
    }

    void CheckCollision(Collision collision, float IronBallMod = 1f, float TireMod = 1f, float OtherMod = 1f)
    {
        float velocity = collision.relativeVelocity.magnitude;
        string col_tag = collision.gameObject.tag;
        if (col_tag == BreakingObjectTag)
        {
            SetDamage(velocity * damageModIronBall * IronBallMod);
        }
        else if (col_tag == BreakingTireTag)
        {
            SetDamage(velocity * damageModTire * TireMod);
        }else if (col_tag != NoBreakingObjectTag)
        {
            SetDamage(velocity * damageModOther * OtherMod);
        }
    }

    void SetDamage(float d)
    {
        // Hits after the object has broken are ignored, so destroyByBreak runs a single time.
        if (life <= 0) return;
        life -= d;
        if (life <= 0)
        {
            destroyByBreak();
        }
    }

    protected virtual void destroyByBreak()
    {
        SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(breakedSound);
        if (EffectPosAry.Length > 0)
        {
            for (int i = 0; i <EffectPosAry.Length; ++i)
            {
                Vector3 pos = EffectPosAry[i];
                Vector3 wpos = transform.TransformDirection(pos);
                SetEffect(transform.position + wpos);
            }
        }
        else
        {
            SetEffect(transform.position);
        }
        destroySelf();
    }

    void destroySelf()
    {
        SingletonMonoBehaviour<BreakableObjectMgr>.Instance.OnBreakedObject(this);
    }


    void SetEffect(Vector3 pos)
    {
        switch (effectType)
        {
            case EffectType.Glass:
                SingletonMonoBehaviour<EffectMgr>.Instance.SetEffect<GlassBreakEffect>(pos);
                break;
            case EffectType.Smoke:
                SingletonMonoBehaviour<EffectMgr>.Instance.SetEffect<SmokeEffect>(pos);
                break;
            case EffectType.Bomb:
                SingletonMonoBehaviour<EffectMgr>.Instance.SetEffect<BombEffect>(pos);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// In the editor, a red sphere marks a kinematic body and blue spheres mark where break effects
    /// would spawn.
    /// </summary>
    void OnDrawGizmos()
    {
        if (rigidbody.isKinematic)
        {
            Gizmos.color = Color.red;

            Gizmos.DrawWireSphere(transform.position, 0.2f);
        }

        if (EffectPosAry.Length > 0)
        {
            Gizmos.color = Color.blue;
            for (int i = 0; i < EffectPosAry.Length; ++i)
            {
                Vector3 pos = EffectPosAry[i];
                Vector3 wpos = transform.TransformDirection(pos);
                Gizmos.DrawWireSphere(transform.position + wpos, 0.1f);
            }
        }
    }
}

/*
 * When a joint on this object breaks, plays the joint-break sound, spawns an effect one unit along
 * the object's up direction, and kicks the body.
 */
using UnityEngine;

public class JointBreakCheck : MonoBehaviour
{
    //!memo all break obj should have same script
    void OnJointBreak(float breakForce)
    {
        SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(SoundEffectMgr.SEType.BreakJoint);
        SingletonMonoBehaviour<EffectMgr>.Instance.SetEffect<JointBreakEffect>(this.transform.position +(this.transform.up *1f));
        // VelocityChange changes velocity directly, ignoring the body's mass.
        this.rigidbody.AddRelativeForce(this.transform.up * 30f, ForceMode.VelocityChange);
    }

}

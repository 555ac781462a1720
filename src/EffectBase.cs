/*
 * Base for timed effects: Init starts a coroutine that waits lifeTime seconds and then asks
 * EffectMgr to remove the effect, but only if its GameObject is still active.
 */
using UnityEngine;
using System.Collections;

public class EffectBase : MonoBehaviour 
{
    [SerializeField]
    protected float lifeTime = 1f;

    public virtual void Init()
    {
        StartCoroutine(DestroyAtEndOfLife());
    }

    protected virtual IEnumerator DestroyAtEndOfLife()
    {
        yield return new WaitForSeconds(lifeTime);
        OnDestroyEffect();
    }

    protected virtual void OnDestroyEffect()
    {
        if(gameObject.activeSelf)SingletonMonoBehaviour<EffectMgr>.Instance.RemoveEffect(this);
    }
}

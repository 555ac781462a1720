/*
 * Spawns pooled effects by component type. Awake creates the pool and maps each prefab's concrete
 * EffectBase subclass to that prefab. SetEffect<T> spawns the matching prefab, then places and
 * initialises it, and RemoveEffect returns it to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class EffectMgr : ManagerBase<EffectMgr>
{
	private const string POOL_NAME = "Effect";

	[SerializeField] private EffectBase[] effectPrefabs;

	private Dictionary<System.Type , EffectBase> effectDic;

	protected override void Awake()
	{
		base.Awake();

		PoolManager.Pools.Create( POOL_NAME );
		initDic();
	}

	void initDic()
	{
		effectDic = new Dictionary<System.Type, EffectBase>();

		foreach( EffectBase effect in effectPrefabs )
		{
			// Keys are each prefab's runtime type, so a lookup by T matches only that exact
			// subclass. Two prefabs of one type make Add throw.
			effectDic.Add( effect.GetType() , effect );
		}
	}

	public EffectBase SetEffect<T>(Vector3 pos , Quaternion rot , Vector3 scale ) where T : EffectBase
	{
		EffectBase effect = SetEffect<T>(pos , rot);

		effect.transform.localScale = scale;

		return effect;
	}

	public EffectBase SetEffect<T>(Vector3 pos) where T : EffectBase
	{
		return SetEffect<T>( pos , Quaternion.identity );
	}
	
	public EffectBase SetEffect<T>(Vector3 pos , Quaternion rot) where T : EffectBase
	{
		if( effectDic.ContainsKey( typeof( T ) ) )
		{
			EffectBase prefab = effectDic[ typeof(T) ];
			
			EffectBase effect = PoolManager.Pools[POOL_NAME].Spawn( prefab.transform ).GetComponent<EffectBase>();
			
			effect.transform.position = pos;
			effect.transform.rotation = rot;
			// A pooled instance may come back with a scale set by the scale overload, so scale is
			// reset here. That overload then applies its own scale afterwards.
			effect.transform.localScale = Vector3.one;
			
			effect.Init();

			return effect;
		}
		else
		{
			Debug.LogError("Effect Not Found : " + typeof(T).Name);
			return null;
		}
	}

	public void RemoveEffect(EffectBase effect)
	{
		PoolManager.Pools[POOL_NAME].Despawn(effect.transform);
	}
}

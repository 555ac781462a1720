/*
 * Base class that gives each MonoBehaviour subclass one shared instance, found lazily in the scene
 * and cached; any extra copy removes its own component on Awake.
 */
using UnityEngine;

public class SingletonMonoBehaviour< T > : MonoBehaviour where T : MonoBehaviour {
	
	//インスタンスの実体
	private static T instance;
	
	//! 破棄されているか？
	protected bool isDestroyed = false;
	
	//インスタンスの参照取得プロパティ
	public static T Instance {
		get {
			if( instance == null ) {
				instance = ( T ) FindObjectOfType( typeof( T ) );
				
				if (instance == null)
				{
					Debug.LogError( typeof ( T ) + "is nothing" );
				}
			}
			
			return instance;
		}
	}

	protected virtual void Awake()
	{
		//他のゲームオブジェクトにアタッチされているか探す
		CheckInstance();
	}
	
	protected bool CheckInstance()
	{
		if( this == Instance ) {
			return true;
		}
		
		// Destroys only this component, leaving its GameObject alive.
		Destroy( this );
		
		//自身が破棄される
		isDestroyed = true;
		
		return false;
	}
}

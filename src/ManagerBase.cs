/*
 * Base for singleton managers. Unless this instance is destroyed, Awake subscribes the overridable
 * InitTitle, InitInGame and InitResult hooks to GameEventSender, so a subclass Awake must call
 * base.Awake to get state changes.
 */
using UnityEngine;

public class ManagerBase<T> : SingletonMonoBehaviour<T> where T : MonoBehaviour
{
	protected override void Awake ()
	{
		base.Awake ();
		if(!isDestroyed)
		{
			SingletonMonoBehaviour<GameEventSender>.Instance.SetEvent(GameState.Title,InitTitle);
			SingletonMonoBehaviour<GameEventSender>.Instance.SetEvent(GameState.InGame,InitInGame);
			SingletonMonoBehaviour<GameEventSender>.Instance.SetEvent(GameState.Result,InitResult);
		}
	}

	protected virtual void Start ()
	{

	}

	protected virtual void Update()
	{
	}

	protected virtual void InitTitle( )
	{
		
	}

	protected virtual void InitInGame( )
	{
		
	}

	protected virtual void InitResult( )
	{
		
	}
}

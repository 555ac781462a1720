/*
 * Keeps one multicast callback per game state, indexed by the state's integer value, so only
 * GameState values 0 to 2 fit. Firing a state with no subscribers does nothing.
 */
using UnityEngine;

public class GameEventSender : SingletonMonoBehaviour<GameEventSender>
{
	public delegate void GameEvent();

	private GameEvent[] gameStateEvent = new GameEvent[ 3 ];


	public void OnGameStateChange( GameState state )
	{
		gameStateEvent[(int)state]?.Invoke();
	}

	public void SetEvent( GameState state , GameEvent gameEvent )
	{
		gameStateEvent[(int)state] += gameEvent;
	}
	
	public void RemoveEvent( GameState state , GameEvent gameEvent )
	{
		gameStateEvent[(int)state] -= gameEvent;
	}
}

/*
 * Kill zone trigger: a breakable object that falls in is passed to the object manager for removal,
 * and a player who enters ends the run with a fall cause.
 */
using UnityEngine;

public class BottomRemover : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
        switch (other.tag)
        {
            case "BreakableObject":
                {
                    SingletonMonoBehaviour<BreakableObjectMgr>.Instance.DestroyObject(other.attachedRigidbody.gameObject.GetComponent<BreakableObject>());
                }
                break;
            case "Player":
                SingletonMonoBehaviour<GameMgr>.Instance.OnRetire(GameOverCause.Fall);
                break;
            default:
                break;
        }
	}
}

/*
 * Stage end trigger: a collider tagged Player entering it reports the goal to GameMgr.
 */
using UnityEngine;

public class Goal : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            SingletonMonoBehaviour<GameMgr>.Instance.OnGoal();
        }
    }
}

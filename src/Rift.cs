/*
 * Moving platform that shuttles between Pos1 and Pos2 once Init starts its endless loop. The loop
 * waits Pos1StayTime, tweens a value from 0 to 1 over MoveTime, waits Pos2StayTime, then tweens
 * back. Each leg starts only if the player is within 100 units in x at that moment, and a skipped
 * leg still uses up its time. The tween value places the rigidbody by linear interpolation.
 */
using UnityEngine;
using System.Collections;

public class Rift : MonoBehaviour {

    public Transform Pos1;
    public Transform Pos2;
    public float Pos1StayTime = 3;
    public float MoveTime = 3;
    public float Pos2StayTime = 3;

    float moveableRnageX = 100;

    void Awake()
    {
    }


    public void Init()
    {
        transform.parent = null;
        StartCoroutine(MoveRoop());
    }


    IEnumerator MoveRoop()
    {
        while (true)
        {
            yield return new WaitForSeconds(Pos1StayTime);

            if(checkMove())iTween.ValueTo(gameObject, iTween.Hash("from", 0, "To", 1, "time", MoveTime, "onupdate", "OnMoveUpdate", "onupdatetarget", this.gameObject));

            yield return new WaitForSeconds(MoveTime);
            yield return new WaitForSeconds(Pos2StayTime);
            if(checkMove())iTween.ValueTo(gameObject, iTween.Hash("from", 1, "To", 0, "time", MoveTime, "onupdate", "OnMoveUpdate", "onupdatetarget", this.gameObject));

            yield return new WaitForSeconds(MoveTime);
        }
    }

    void OnMoveUpdate(float val)
    {
        // Position depends only on val, not on where the body is now. For example, val 0.5 puts it
        // at the midpoint, and a return leg after a skipped outbound leg starts at Pos2.
        Vector3 pos = Pos1.position + (Pos2.position - Pos1.position) * val;
        rigidbody.MovePosition(pos);
    }

    bool checkMove()
    {
        float playerPosX = SingletonMonoBehaviour<PlayerMgr>.Instance.GetPlayerPos().x;

        if (Mathf.Abs(playerPosX - transform.position.x) < moveableRnageX)
        {
            return true;
        }

        return false;
    }

    void OnDrawGizmos()
    {
        Vector3 offsetScale = new Vector3(7.4f, 1.8f, 1f);
        Vector3 offsetPos = new Vector3(0, -offsetScale.y/2, 0);

        if (Pos1 != null)
        {
            Gizmos.DrawWireCube(Pos1.transform.position + offsetPos, offsetScale);
        }

        if (Pos2 != null)
        {
            Gizmos.DrawWireCube(Pos2.transform.position + offsetPos, offsetScale);
        }
    }
}

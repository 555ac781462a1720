/*
 * Streams stage sections along x. The direct children are sorted by x, and every 0.3 seconds while
 * the game is InGame or Result, the section nearest the player in x and its neighbours in that
 * order stay active while all others are deactivated. Sections that become active again have their
 * rigidbodies put to sleep, as do all sections at Init. Init must run first; until then StageAry
 * is null and no check runs.
 */
using UnityEngine;
using System.Linq;

public class StageChecker : MonoBehaviour
{
    private const float checkInterval = 0.3f; 
    Transform[] StageAry;
    float NextAllowedCheckTime;

    public void Init()
    {
        GetAndSortStageAry();
        SleepAllAllRigidbody();
    }

    void GetAndSortStageAry()
    {
        System.Collections.Generic.List<Transform> l = new System.Collections.Generic.List<Transform>();
        foreach (Transform tran in transform)
        {
            l.Add(tran);
        }
        StageAry = l.ToArray();

        StageAry = StageAry.OrderBy(s => s.transform.position.x).ToArray();
    }

	void Update () 
    {
        if (SingletonMonoBehaviour<GameMgr>.Instance.state == GameState.InGame || SingletonMonoBehaviour<GameMgr>.Instance.state == GameState.Result)
        {
            ;
        }
        else
        {
            return;
        }

	    if(StageAry != null && Time.time >= NextAllowedCheckTime)
        {
            NextAllowedCheckTime = Time.time + checkInterval;
            updateCheck();
        }
	}

    void updateCheck()
    {
        Transform nearestStage;
        float nearestDistanceX;
        int nearestIndex = 0;

        Vector3 playerPos = SingletonMonoBehaviour<PlayerMgr>.Instance.GetPlayerPos();

        // Requires at least one child section, since the search starts from index 0.
        nearestStage = StageAry[0];
        nearestDistanceX = getDistanceX(playerPos, nearestStage);

        for (int i = 0; i < StageAry.Length; i++)
        {
            Transform tran = StageAry[i].transform;
            float distance = getDistanceX(playerPos, tran);

            // The >= comparison lets a later section win a tie: with distances 5, 3, 3 the nearest
            // index is 2.
            if (nearestDistanceX >= distance)
            {
                nearestIndex = i;
                nearestDistanceX = distance;
            }
        }

        for (int i = 0; i < StageAry.Length; i++)
        {
            Transform tran = StageAry[i];
            // Keeps a window of up to three sections: nearest index 0 keeps sections 0 and 1, and
            // the last index keeps itself and the one before it.
            if (i == nearestIndex || i == nearestIndex + 1 || i == nearestIndex -1)
            {
                if (!tran.gameObject.activeSelf)
                {
                    tran.gameObject.SetActive(true);
                    SleepAllRigidbody(tran);
                }
            }
            else
            {
                tran.gameObject.SetActive(false);
            }
        }
    }

    float getDistanceX(Vector3 playerPos, Transform tran)
    {
        float d = Mathf.Abs(playerPos.x - tran.position.x);

        return d;
    }

    void SleepAllRigidbody(Transform tran)
    {
        Rigidbody[] RigidbodyAry = tran.GetComponentsInChildren<Rigidbody>();
        for (int i = 0; i < RigidbodyAry.Length; i++)
        {
            RigidbodyAry[i].Sleep();
        }
    }

    void SleepAllAllRigidbody()
    {
        foreach (Transform tran in StageAry)
        {
            SleepAllRigidbody(tran.transform);
        }
    }
}

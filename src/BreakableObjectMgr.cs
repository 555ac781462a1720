/*
 * Tracks breakable objects and how much of them has been broken. Entering the title state collects
 * every object tagged BreakableObject. Each break notification raises a counter, sends the new
 * percentage to the game panel and destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class BreakableObjectMgr : ManagerBase<BreakableObjectMgr>
{
	private List<BreakableObject> breakableObjectList;

	private int breakableObjectNum;
	private int breakObjectCnt;

	protected override void InitTitle ()
	{
		base.InitTitle ();

		InitObjects ();
	}

	public void InitObjects()
	{
		breakableObjectList = new List<BreakableObject> ();

		GameObject[] breakableObjects = GameObject.FindGameObjectsWithTag("BreakableObject");

        foreach (GameObject breakableObject in breakableObjects)
		{
			BreakableObject obj = breakableObject.GetComponent<BreakableObject> ();

            // A tagged object without the component gets one added, so every tagged object counts
            // toward the total.
            if (obj == null)
            { 
                obj = breakableObject.AddComponent<BreakableObject>();
            }

			breakableObjectList.Add( obj );
            obj.InitSelf();
		}

		breakableObjectNum = breakableObjectList.Count;
	}

	protected override void InitResult ()
	{
		base.InitResult ();

		calcDestoryPercent ();
	}

	public float calcDestoryPercent( )
	{
		// The cast to float comes before the division, which avoids integer truncation: 3 broken
		// out of 12 gives 3 / 12 * 100 = 25.
		return (float)breakObjectCnt / breakableObjectNum * 100.0f;
	}

	public void OnBreakedObject(BreakableObject obj)
	{
		breakObjectCnt ++ ;
		
		float per = calcDestoryPercent();

		SingletonMonoBehaviour<GUIManager>.Instance.GetPanel<GamePanel>().SetBreakPercent(per);

		DestroyObject(obj);
	}

    public void DestroyObject(BreakableObject obj)
    {
        breakableObjectList.Remove(obj);
        Destroy(obj.gameObject);
    }
}

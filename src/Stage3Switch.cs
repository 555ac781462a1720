/*
 * One-shot switch triggered by the player: it hides DisableObjectParent, calls EndWait on the tank
 * if one is set, wakes every rigidbody under AwakeObjectParent, and turns each direct child of
 * ArrowParent to z 90 over 0.7 s.
 */
using UnityEngine;

public class Stage3Switch : MonoBehaviour
{
    [SerializeField]
    GameObject DisableObjectParent;
    [SerializeField]
    EnemyTank tank;
    [SerializeField]
    GameObject AwakeObjectParent;
    [SerializeField]
    GameObject ArrowParent;

    void OnTriggerEnter(Collider other)
    {
        switch (other.tag)
        {
            case "Player":
                onTriggerSwitch();
                break;
            default:
                break;
        }
    }

    void onTriggerSwitch()
    {
        DisableObjectParent.gameObject.SetActive(false);
        if (tank != null)
        {
            tank.EndWait();
        }

        Rigidbody[] RigidbodyAry = AwakeObjectParent.GetComponentsInChildren<Rigidbody>();

        foreach (Rigidbody body in RigidbodyAry)
        {
            body.WakeUp();
        }

        rotateArrow();
        // Deactivating itself means the switch can fire only once.
        gameObject.SetActive(false);
    }

    void rotateArrow()
    {
        for(int i=0; i<ArrowParent.transform.childCount; ++i)
        {
            Transform tran = ArrowParent.transform.GetChild(i);
            iTween.RotateTo(tran.gameObject, new Vector3(0f, 0f, 90f), 0.7f);
        }
    }
}

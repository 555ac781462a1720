/*
 * Level trigger: when a collider tagged EnemyTank enters, the EnemyTank on that collider or a
 * parent receives this trigger's configured mode through QueueAIMode, and the trigger then
 * deactivates itself so it acts only once.
 */
using UnityEngine;

public class TankAIOperator : MonoBehaviour
{
    [SerializeField]
    EnemyTankMode TankOperationMode;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "EnemyTank")
        {
            EnemyTank tank = other.GetComponentInParent<EnemyTank>();
            if (tank != null)
            {
                onTriggerEnemyTank(tank);
            }else{
				Debug.Log("cannot find tank component");
			}
        }
    }

    void onTriggerEnemyTank(EnemyTank tank)
    {
        tank.QueueAIMode(TankOperationMode);
        gameObject.SetActive(false);
    }

    void OnDrawGizmos()
    {

    }
}

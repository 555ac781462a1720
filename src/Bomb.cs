/*
 * Breakable object whose break also pushes away every rigidbody that has a collider within
 * bombRange, using an explosion force of bombPower.
 */
using UnityEngine;

public class Bomb : BreakableObject 
{
    protected float bombRange = 20f;
    protected float bombPower = 3000f;

    protected override void destroyByBreak()
    {
        base.destroyByBreak();
        // The blast follows the base break's sound, effects and manager report.
        StartBomb();
    }

    void StartBomb()
    {
        Collider[] bombHitAry = Physics.OverlapSphere(transform.position, bombRange);
        for (int i = 0; i < bombHitAry.Length; ++i)
        {
            if (bombHitAry[i].attachedRigidbody)
            {
                bombHitAry[i].attachedRigidbody.AddExplosionForce(bombPower, transform.position, bombRange);
            }
        }
    }
}

/*
 * Drives the player vehicle each frame while InGame. Horizontal mouse or slider input rotates the
 * arm within 25 to 120 degrees, and the input axis sets TankController.Vertical. Outside InGame
 * the drive is zeroed. Once HeadPartsJoint is gone, the drive is forced to 1 and one coroutine
 * ends the game five seconds later with GameOverCause.Break.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
    [SerializeField]
    GameObject Arm;

    float armZMaxRot = 120;

    float armZMinRot = 25;

    float armRotSpeed = 2;

    void Update()
    {
        if (SingletonMonoBehaviour<GameMgr>.Instance.state != GameState.InGame)
        {
            _Controller.Vertical = 0;
            return;
        }

        // A joint destroyed by breaking compares equal to null in Unity, which is how head
        // separation is detected here.
        if (HeadPartsJoint == null)
        {
            _Controller.Vertical = 1.0f;
            // The flag starts the game-over coroutine only once, although this branch runs every
            // frame.
            if (!brokeJoint)
            {
                brokeJoint = true;
                StartCoroutine(delayGameOver());
            }
        }
        else
        {
            updateMove();
        }
    }

   void updateMove()
   {
        float InputX = SingletonMonoBehaviour<InputMgr>.Instance.GetMouse().x;

        Vector3 armRot = Arm.transform.localEulerAngles;

        // InputX 0.5 at speed 2 lowers z by 1 degree per frame.
        armRot.z -= InputX * armRotSpeed;

        armRot.z = Mathf.Clamp(armRot.z, armZMinRot, armZMaxRot);
        
        Arm.transform.localEulerAngles = armRot;

        _Controller.Vertical = SingletonMonoBehaviour<InputMgr>.Instance.GetAxis().x;
    }

    [SerializeField]
    TankController _Controller;

    [SerializeField]
    Joint HeadPartsJoint;

    bool brokeJoint;


    IEnumerator delayGameOver()
    {
        yield return new WaitForSeconds(5.0f);
        // If the goal was reached during the wait, OnRetire ignores this because the state is no
        // longer InGame.
        SingletonMonoBehaviour<GameMgr>.Instance.OnRetire(GameOverCause.Break);
    }
}

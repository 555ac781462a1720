/*
 * AI for an enemy tank, driven by a queue of modes that level triggers add through QueueAIMode.
 * Each frame, the mode at the head of the queue (Normal when the queue is empty) sets the
 * controller's Vertical input and may fire. A mode leaves the queue when an aim-and-fire shot goes
 * off, when EndWait is called, or when a dequeue request arrives. Dead clears the queue, removes
 * the controller and plays a coroutine that scatters the jointed parts before destroying the tank.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class EnemyTank : MonoBehaviour
{
    const float TargetKeepDistance = 33f;
    const float ShotAllowYDistance = 2f;
    const float ShotAllowXDistance = 36f;
    const float WaitEndXDistance = 40f;
    const float ForwardMovingShotInterval = 3f;

    [SerializeField]
    TankController _Controller;
    [SerializeField]
    Transform myTran;

    [SerializeField]
    Transform firePosition;
    [SerializeField]
    FixedJoint fireJoint;
    Transform player;
    [SerializeField]
    Rigidbody bodyRigid;

    /// <summary>
    /// Only the head mode runs; later entries wait until it is dequeued.
    /// </summary>
    Queue<EnemyTankMode> aiQueue;
    float nextAllowedShotTime;

    void Start()
    {
        player = SingletonMonoBehaviour<PlayerMgr>.Instance.GetPlayerHeadTransform();
        initAI();
    }

    void Update()
    {
        updateAI();
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Fire();
        }
    }

    void initAI()
    {
        aiQueue = new Queue<EnemyTankMode>();
    }

    void updateAI()
    {
        EnemyTankMode mode;
        if (aiQueue.Count > 0)
        {
            mode = aiQueue.Peek();
        }
        else
        {
            mode = EnemyTankMode.Normal;
        }

        switch (mode)
        {
            case EnemyTankMode.AimAndFire:
                updateAimAndFire();
                break;
            case EnemyTankMode.Back:
                updateBack();
                break;
            case EnemyTankMode.WaitAndForward:
                updateWaitAndForward();
                break;
            case EnemyTankMode.Forward:
                updateForward();
                break;
            case EnemyTankMode.Dead:
                break;
            default:
                updateNormal();
                break;
        }
    }

    public void QueueAIMode(EnemyTankMode nextMode)
    {
        Debug.Log("tank ai " + nextMode);

        // DeQueueMdoe and NoAimFire act at once and are never queued.
        switch (nextMode)
        {
            case EnemyTankMode.DeQueueMdoe:
                DequeueAIMode();

                break;
            case EnemyTankMode.NoAimFire:
                FireNoAim();
                break;
            case EnemyTankMode.Dead:
                // Dead replaces whatever is queued and stays at the head, so the AI does nothing
                // further.
                DequeueAllAIMode();
                aiQueue.Enqueue(nextMode);
                startDeadEffect();
                break;
            default:
                aiQueue.Enqueue(nextMode);
                break;
        }
    }

    void DequeueAIMode()
    {
        if (aiQueue.Count > 0)
        {
            aiQueue.Dequeue();
            // Resets Vertical to 0 whenever a mode is removed; nothing changes if the queue is
            // already empty.
            setAcc(0);
        }
    }

    void DequeueAllAIMode()
    {
        while (aiQueue.Count > 0)
        {
            DequeueAIMode();
        }
    }

    void updateNormal()
    {
        float dist = Mathf.Abs(player.transform.position.x - myTran.transform.position.x);
        // If the player is at x 10 and the tank at x 40, the distance is 30, which is below 33, so
        // the tank drives with Vertical 1; at a distance of 40 it idles.
        float acc = dist < TargetKeepDistance ? 1 : 0;
        setAcc(acc);
    }

    void setAcc(float acc)
    {
        _Controller.Vertical = acc;
    }

    void updateBack()
    {
        setAcc(2);
    }

    public void FireNoAim()
    {
        Fire();
    }

    void updateAimAndFire()
    {
        // Creeps at Vertical 0.08 until the player is within 2 units of the tank vertically and
        // within 36 units of the muzzle horizontally, then fires once and leaves the mode.
        setAcc(0.08f);

        float yDistance = Mathf.Abs(player.position.y - myTran.position.y);
        float xDistance = Mathf.Abs(player.position.x - firePosition.position.x);

        if (yDistance <= ShotAllowYDistance && xDistance <= ShotAllowXDistance)
        {
            Fire();
            DequeueAIMode();
        }
    }

    void Fire()
    {
        // No shot is fired once fireJoint has been destroyed.
        if (fireJoint != null)
        {
            SingletonMonoBehaviour<EffectMgr>.Instance.SetEffect<TankBullet>(firePosition.position, firePosition.rotation);

            bodyRigid.AddForceAtPosition(Vector3.right * 300, firePosition.position, ForceMode.Impulse);
            SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(SoundEffectMgr.SEType.Bomb);
            SingletonMonoBehaviour<EffectMgr>.Instance.SetEffect<TankFireEffect>(firePosition.position, firePosition.rotation);
        }
    }

    void updateWaitAndForward()
    {
    }

    public void EndWait()
    {
        DequeueAIMode();
        // Delays the first Forward shot by 3 seconds; Forward is added behind any modes still
        // queued.
        nextAllowedShotTime = Time.time + ForwardMovingShotInterval;
        QueueAIMode(EnemyTankMode.Forward);
    }

    void updateForward()
    {
        // Drives with Vertical -0.8 and fires every 3 seconds for as long as Forward stays at the
        // head.
        setAcc(-0.8f);

        if (Time.time >= nextAllowedShotTime)
        {
            nextAllowedShotTime = Time.time + ForwardMovingShotInterval;
            Fire();
        }
    }

    void startDeadEffect()
    {
        // The queue was cleared before this call, so its final setAcc(0) still reached the
        // controller before it is destroyed.
        DestroyTankController();
        StartCoroutine(coroutineDeadEffect());
    }

    IEnumerator coroutineDeadEffect()
    {
        // For each joint in turn, its part is unparented, flung with a random XY impulse of up to
        // 400, and its joint removed. After 0.2 s a bomb sound and effect appear within 3 units,
        // then 0.3 s more pass.
        Joint[] joints = GetComponentsInChildren<Joint>();

        foreach (Joint tmp in joints)
        {
            if (tmp != null)
            {
                Vector2 force = Random.insideUnitCircle * 400;
                tmp.transform.parent = null;
                tmp.rigidbody.AddForce(force, ForceMode.Impulse);
                Destroy(tmp);
            }

            yield return new WaitForSeconds(0.2f);
            SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(SoundEffectMgr.SEType.Bomb);
            Vector3 effectPos = myTran.position + Random.insideUnitSphere * 3;
            SingletonMonoBehaviour<EffectMgr>.Instance.SetEffect<BombEffect>(effectPos);

            yield return new WaitForSeconds(0.3f);

        }

        yield return new WaitForSeconds(0.2f);

        // Final burst: five bomb effects in the same frame and one sound, then the whole tank
        // object is destroyed.
        int i = 0;
        while (i < 5)
        {
            SingletonMonoBehaviour<EffectMgr>.Instance.SetEffect<BombEffect>(myTran.position + Random.insideUnitSphere * 3);
            i++;
        }
        SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(SoundEffectMgr.SEType.Bomb);
        Destroy(gameObject);
    }

    void DestroyTankController()
    {
        TankController tankController = GetComponent<TankController>();
        if (tankController)
        {
            Destroy(tankController);
        }
    }
}

/*
 * Turret that is also a Bomb, so breaking it blasts nearby bodies, using power 2300 and range 15
 * set in Start. Outside the Wait state, while the player's head top is within 35 units in both x
 * and y, it aims its head at the player and fires TurretBullets on a cycle of intervals. Each shot
 * pushes the head back 0.5, and it then eases home.
 */
using UnityEngine;

public class Turret : Bomb
{

    [SerializeField]
    GameObject TurretHead;
    [SerializeField]
    Transform BulletSpawnPos;
    Transform playerHeadTran;
    float NextAllowedShotTime;
    
    [SerializeField]
    float[] ShotIntervals = new float[] {0.4f, 0.4f, 0.4f, 0.4f, 0.4f, 4 };
    int shotIntervalIndex;
    Vector3 headStartPos;
    float awakeRange = 35;

	void Start () 
    {
        bombPower = 2300;
        bombRange = 15;
        headStartPos = TurretHead.transform.localPosition;
        playerHeadTran = SingletonMonoBehaviour<PlayerMgr>.Instance.GetPlayerHeadTopTransform();
        Debug.Log(playerHeadTran);
	}
	
	void Update () 
    {
        if (SingletonMonoBehaviour<GameMgr>.Instance.state == GameState.Wait)
        {
            return;
        }

        if (Mathf.Abs(playerHeadTran.transform.position.x - transform.position.x) < awakeRange)
        {
            if (Mathf.Abs(playerHeadTran.transform.position.y - transform.position.y) < awakeRange)
            {

                UpdateTurret();
                updateShot();
            }
        }
        	
	}

    protected void UpdateTurret()
    {
        float minAngle = -40;
        float maxAngle = 35;

        Vector3 pos1 = TurretHead.transform.position;
        Vector3 pos2 = playerHeadTran.position;
        // Angle of the vector from the player to the head: a player level with the head and to its
        // left gives 0; one 10 left and 10 below gives 45, which is clamped to 35.
        float angle = Mathf.Atan2(pos1.y - pos2.y, pos1.x - pos2.x) * Mathf.Rad2Deg;

        angle = Mathf.Clamp(angle, minAngle, maxAngle);

        Vector3 eulerAngle = TurretHead.transform.localEulerAngles;
        eulerAngle.z = angle;
        TurretHead.transform.localEulerAngles = eulerAngle;
    }

    void updateShot()
    {
        if (Time.time >= NextAllowedShotTime)
        {
            // The default intervals give six shots 0.4 s apart, then a 4 s pause before the cycle
            // repeats.
            NextAllowedShotTime = Time.time + ShotIntervals[shotIntervalIndex];
            shotIntervalIndex = (shotIntervalIndex + 1) % ShotIntervals.Length;
            Shot();
            SetRecoil();
        }

        updateRecoil();
    }

    void Shot()
    {
        SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(SoundEffectMgr.SEType.Shot);
        SingletonMonoBehaviour<EffectMgr>.Instance.SetEffect<TurretBullet>(BulletSpawnPos.position, BulletSpawnPos.rotation);
    }

    void SetRecoil()
    {
        TurretHead.transform.localPosition = headStartPos + Vector3.right * 0.5f;
    }

    void updateRecoil()
    {
        // Closes 30% of the remaining gap each frame, so the return speed depends on frame rate.
        TurretHead.transform.localPosition = Vector3.Lerp(TurretHead.transform.localPosition, headStartPos, 0.3f);
    }
}

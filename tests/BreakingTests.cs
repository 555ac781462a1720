/*
 * Checks how stage objects break and what they set off. Objects break when driven into, when a
 * bomb goes off, when turret bullets hit, when a rift moves, and when a switch frees the bridge
 * and the enemy tank. Direct collision calls check damage, and the sound and effect managers are
 * checked on their own. Each test starts on the fresh title scene built by GameTest's constructor.
 * The helpers count active objects by name, unlock a stage by saving the previous stage's clear
 * flag and restarting, and step frames until a condition holds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BreakingTests : GameTest
{
    /// <summary>
    /// Counts only objects active in the hierarchy, so an effect that has ended and been
    /// deactivated no longer counts even though its object still exists.
    /// </summary>
    static int Active(string name) => Engine.Objects.Count(g => g.name == name && g.activeInHierarchy);

    void Unlock(int stage)
    {
        // Stage N's button opens when the clear flag of stage N-1 is saved, so the flag is written
        // to disk and the host restarted before the button is clicked; StartTests shows
        // StageClear1 opening Stage2Button.
        PlayerPrefs.SetInt("StageClear" + (stage - 1), 1);
        PlayerPrefs.Save();
        Host.Start();
        Do("click Stage" + stage + "Button");
    }

    void FramesUntil(System.Func<bool> done)
    {
        // Steps one frame at a time for at most 600 frames, then asserts the condition, so a
        // condition that never comes true fails the test instead of ending the loop quietly.
        for (int i = 0; i < 600 && !done(); i++) Do("frames 1");
        Assert.True(done());
    }

    [Fact]
    public void DrivingIntoObjectsBreaksThemWithEffectAndSound()
    {
        Do("click Stage0Button", "key D down");
        FramesUntil(() => Find("Stage0Crate0") == null);
        // One broken object out of the stage's total reads 16.67 on the percent label.
        Assert.Equal("16.67", Text("BreakPercentText"));
        Assert.Equal("BreakBlock", Get<AudioSource>("SoundEffectMgr").lastOneShot.name);
        Assert.Equal(1, Active("SmokeEffectPrefab"));
        // Releasing the key and waiting 40 frames lets the smoke effect end and deactivate.
        Do("key D up", "frames 40");
        Assert.Equal(0, Active("SmokeEffectPrefab"));
    }

    [Fact]
    public void ABreakingBombPushesWhatIsNear()
    {
        // Putting the tank at x 62 places it by the bomb, so holding D drives into it.
        Do("click Stage0Button", "move PlayerTank 62 1", "key D down");
        FramesUntil(() => Find("Stage0Bomb") == null);
        // One more frame lets the explosion's push show up in the neighbouring crate's velocity.
        Do("frames 1");
        Assert.True(Get<Rigidbody>("Stage0Crate2").velocity.x > 1);
        Assert.Equal(1, Active("BombEffectPrefab"));
    }

    [Fact]
    public void ATurretNearTheTankAimsAndItsBulletsHitAndVanish()
    {
        // At the start position the turret is out of range, so for 30 frames no bullet is active.
        Unlock(1);
        Do("frames 30");
        Assert.Equal(0, Active("TurretBulletPrefab"));
        // Within 12 frames of the tank reaching x 10, the head has turned away from zero and at
        // least one bullet is live.
        Do("move PlayerTank 10 1", "frames 12");
        Assert.NotEqual(0, Find("Stage1TurretHead").transform.localEulerAngles.z);
        Assert.True(Active("TurretBulletPrefab") > 0);
        FramesUntil(() => Active("BulletHitEffectPrefab") > 0);
        // Back at x 0 and after 90 frames, every bullet has hit something or vanished.
        Do("move PlayerTank 0 1", "frames 90");
        Assert.Equal(0, Active("TurretBulletPrefab"));
    }

    [Fact]
    public void ARiftMovesToAndFroNearTheTank()
    {
        Unlock(2);
        // Rift phases traced by frame count: at 270 frames it is on its way between y 1 and 5, at
        // 370 it rests at y 6, and at 770 it is back at y 0.
        Do("frames 270");
        float y = Find("Stage2Rift").transform.position.y;
        Assert.True(y > 1 && y < 5);
        Do("frames 100");
        Assert.Equal(6, Find("Stage2Rift").transform.position.y, 2);
        Do("frames 400");
        Assert.Equal(0, Find("Stage2Rift").transform.position.y, 2);
    }

    [Fact]
    public void TheSwitchWakesTheBridgeAndSendsTheEnemyTankWhichShootsAndDies()
    {
        Unlock(3);
        // The tank is set down at x 16 and then x 19, and one frame later the barrier is off and
        // the bridge's rigidbody is awake.
        Do("move PlayerTank 16 1", "frames 30", "move PlayerTank 19 1", "frames 1");
        Assert.False(Find("Stage3Barrier").activeSelf);
        Assert.False(Get<Rigidbody>("Stage3Bridge").IsSleeping());
        // The bridge rotates until it passes 200.5 degrees and settles at 201, while the arrow
        // reads 90.
        FramesUntil(() => Find("Stage3Bridge").transform.eulerAngles.z > 200.5f);
        Assert.Equal(201, Find("Stage3Bridge").transform.eulerAngles.z, 0);
        Assert.Equal(90, Find("Stage3Arrow0").transform.eulerAngles.z, 1);
        // A fired bullet is any TankBulletPrefab with no parent other than the one Find returns,
        // so the lookup object itself never satisfies the wait.
        FramesUntil(() => Engine.Objects.Any(g => g.name == "TankBulletPrefab" && g.transform.parent == null && g != Find("TankBulletPrefab")));
        Assert.True(X("EnemyTank") < 69);
        // With the enemy tank moved to x 46, within 300 frames it is destroyed and its turret is
        // left behind unparented.
        Do("move EnemyTank 46 1", "frames 300");
        Assert.Null(Find("EnemyTank"));
        Assert.Null(Find("EnemyTurret").transform.parent);
    }

    [Fact]
    public void TheBottomRemoverRemovesAFallenObject()
    {
        // A crate moved to y -10 is removed within one frame, and unlike the player falling, this
        // does not end the game.
        Do("click Stage0Button", "move Stage0Crate0 6 -10", "frames 1");
        Assert.Null(Find("Stage0Crate0"));
        Assert.Equal(GameState.InGame, State);
    }

    [Fact]
    public void DamageDependsOnTheOtherTagAndTheContactAndBreaksOnce()
    {
        var crate = Get<BreakableObject>("Stage0Crate1");
        void Hit(string tag, bool stay, float speed)
        {
            // A Collision is built by setting its relative velocity and the other object's tag
            // through reflection, then passed straight to the crate's enter or stay handler.
            var collision = new Collision();
            typeof(Collision).GetProperty("relativeVelocity").SetValue(collision, new Vector3(speed, 0, 0));
            typeof(Collision).GetProperty("gameObject").SetValue(collision, new GameObject { tag = tag });
            Call(crate, stay ? "OnCollisionStay" : "OnCollisionEnter", collision);
        }
        float life = 10;
        // Each row gives the tag, enter or stay, and the damage expected at speed 2. Life starts
        // at 10 and the damage adds up: 2 + 0.2 + 0.2 + 0 + 0.4 + 0.4 + 0 = 3.2, leaving 6.8.
        foreach (var (tag, stay, damage) in new[] { ("BreakingObject", false, 2f), ("BreakingTire", false, 0.2f), ("Untagged", false, 0.2f),
            ("NoBreakingObject", false, 0f), ("BreakingObject", true, 0.4f), ("BreakingTire", true, 0.4f), ("Untagged", true, 0f) })
        {
            Hit(tag, stay, 2);
            life -= damage;
            Assert.Equal(life, (float)Field(crate, "life"), 3);
        }
        // Two hard hits in one physics step, before the crate is gone: one break.
        Hit("BreakingObject", false, 10);
        Hit("BreakingObject", false, 10);
        // Still one break counted and one smoke effect, matching the single break in the first
        // test.
        Assert.Equal("16.67", Text("BreakPercentText"));
        Assert.Equal(1, Active("SmokeEffectPrefab"));
    }

    [Fact]
    public void ASoundWaitsThreeFramesUnlessItHasAHigherPriority()
    {
        var sounds = SingletonMonoBehaviour<SoundEffectMgr>.Instance;
        AudioSource audio = sounds.GetComponent<AudioSource>();
        sounds.Set(SoundEffectMgr.SEType.Button);
        // Button has just played, so BreakBlock in the same frame is dropped and the count stays
        // 1; Bomb then plays over it, making 2.
        sounds.Set(SoundEffectMgr.SEType.BreakBlock);
        Assert.Equal(1, audio.oneShots);
        sounds.Set(SoundEffectMgr.SEType.Bomb);
        Assert.Equal(2, audio.oneShots);
        // Two frames on, Button is still refused; on the third frame it plays, making 3.
        Do("frames 2");
        sounds.Set(SoundEffectMgr.SEType.Button);
        Assert.Equal(2, audio.oneShots);
        Do("frames 1");
        sounds.Set(SoundEffectMgr.SEType.Button);
        Assert.Equal(3, audio.oneShots);
    }

    [Fact]
    public void ThePoolReusesAnEffectThatHasEnded()
    {
        var effects = SingletonMonoBehaviour<EffectMgr>.Instance;
        // Two requests made together get different objects, because the first is still playing.
        EffectBase first = effects.SetEffect<HitEffect>(Vector3.zero), second = effects.SetEffect<HitEffect>(Vector3.zero);
        Assert.NotSame(first, second);
        Do("frames 70");
        Assert.False(first.gameObject.activeSelf || second.gameObject.activeSelf);
        // After 70 frames both have ended, so the next request reuses one of them and no third
        // instance is made; the name count stays at three.
        EffectBase again = effects.SetEffect<HitEffect>(Vector3.one);
        Assert.True(again == first || again == second);
        Assert.True(again.gameObject.activeSelf);
        Assert.Equal(3, Engine.Objects.Count(g => g.name == "HitEffectPrefab"));
    }
}

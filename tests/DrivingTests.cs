/*
 * Covers driving and the tank's moving parts. Keyboard and touch controls move the tank, and the
 * slider turns the arm. The track links, rollers, springs and cloth move only while driving, and
 * stage sections switch as the tank advances. Progress is read from the distance label rather than
 * the tank's position.
 */
using UnityEngine;
using Xunit;

public class DrivingTests : GameTest
{
    /// <summary>
    /// Parses the distance label, so these checks depend on it showing a plain number.
    /// </summary>
    float Distance => float.Parse(Text("DistanceText"));

    [Fact]
    public void KeysDriveForwardAndBackAndReleasingStops()
    {
        // On the title screen, before a stage is chosen, holding D leaves the tank at x 0.
        Do("key D down", "frames 30");
        Assert.Equal(0, X("PlayerTank"));
        Do("key D up", "click Stage0Button", "key D down", "frames 60");
        float forward = Distance;
        Assert.True(forward > 1.5f);
        // Twenty frames after release the tank has stopped; thirty more frames leave the distance
        // unchanged.
        Do("key D up", "frames 20");
        float stopped = Distance;
        Do("frames 30");
        Assert.Equal(stopped, Distance);
        // Half a second of reverse must take back more than 0.5 m of the stopped distance.
        Do("key LeftArrow down", "frames 30", "key LeftArrow up");
        Assert.True(Distance < stopped - 0.5f);
        Do("mouse 5 0");
        Assert.Equal(50, Find("Arm").transform.localEulerAngles.z, 1);
    }

    [Fact]
    public void TouchKeysDriveAndTheSliderTurnsTheArm()
    {
        // A touch at (288, 96) works as the forward key, and one at (96, 96) works as reverse.
        Do("click Stage0Button", "touch 0 288 96 Began", "frames 60");
        Assert.True(Distance > 1.5f);
        Do("touch 0 288 96 Ended", "frames 20", "touch 0 96 96 Began", "frames 60", "touch 0 96 96 Ended");
        Assert.True(Distance < 1f);

        Transform arm = Find("Arm").transform;
        // Dragging the slider touch from 768 to 896 turns the arm to 25 degrees; dragging back to
        // 640 gives 120 degrees; on release the slider returns to x 0.9.
        Do("touch 1 768 96 Began", "touch 1 896 96 Moved", "frames 20");
        Assert.Equal(25, arm.localEulerAngles.z, 1);
        Do("touch 1 640 96 Moved", "frames 60");
        Assert.Equal(120, arm.localEulerAngles.z, 1);
        Do("touch 1 640 96 Ended", "frames 60");
        Assert.Equal(0.9f, X("SwipeSlider"), 2);
    }

    [Fact]
    public void TracksRollersAndSpringsMoveOnlyWhileDriving()
    {
        Do("click Stage0Button", "frames 2");
        Transform link = Get<TracksController>("Tracks").transform.GetChild(6);
        // The link's position is measured relative to the tank, so the tank's own movement is
        // taken out and only track motion counts.
        Vector3 linkAt = link.position - Find("PlayerTank").transform.position;
        Quaternion rollerAt = Find("Roller").transform.localRotation;
        float springY = Find("TrackSpring").transform.localPosition.y;
        Do("key D down", "frames 40");
        Assert.NotEqual(linkAt, link.position - Find("PlayerTank").transform.position);
        Assert.NotEqual(rollerAt.x, Find("Roller").transform.localRotation.x);
        Assert.NotEqual(springY, Find("TrackSpring").transform.localPosition.y);
        // After 320 idle frames everything has settled, so a further 30 frames must leave link,
        // roller and cloth exactly where they were.
        Do("key D up", "frames 320");
        linkAt = link.position;
        rollerAt = Find("Roller").transform.localRotation;
        Vector3 clothAt = Find("Cloth1").transform.localPosition;
        Do("frames 30");
        Assert.Equal(linkAt, link.position);
        Assert.Equal(rollerAt.x, Find("Roller").transform.localRotation.x);
        Assert.Equal(clothAt, Find("Cloth1").transform.localPosition);
    }

    [Fact]
    public void SectionsFollowTheTank()
    {
        Do("click Stage0Button", "frames 30");
        Assert.True(Find("Stage0Section1").activeSelf);
        Assert.False(Find("Stage0Section2").activeSelf);
        // At the start, section 1 is on and section 2 off; after a jump to x 62, section 0 is off
        // and section 3 on.
        Do("move PlayerTank 62 1", "frames 30");
        Assert.False(Find("Stage0Section0").activeSelf);
        Assert.True(Find("Stage0Section3").activeSelf);
    }
}

/*
 * Result screen that shows GameMgr's result text and guards tap-to-restart and tweet behind a time
 * lock.
 */
using UnityEngine;

public class ResultPanel : GUIPanel
{
    public const float LazyOpenTime = 1.0f;

    public const float LazyLazyOpenTime = 0.3f;

    [SerializeField]
    UILabel ResultText;

    float buttonLockTime;

    public GameFeatUI gameFeatUI;

    public override void OnOpen()
    {
        base.OnOpen();

        // A longer lock set as the result began (the interstitial's) stays.
        if (buttonLockTime < Time.time + LazyLazyOpenTime)
            buttonLockTime = Time.time + LazyLazyOpenTime;
    }

    public void LockButtonLazyTime()
    {
        // Locks for 1.3 s from now; called before OnOpen, this longer lock survives OnOpen's
        // check.
        buttonLockTime = Time.time + LazyOpenTime + LazyLazyOpenTime;

    }

    public void OnTapResultPanel()
    { 
        // Both actions are ignored until buttonLockTime; opened at Time.time 10 with no earlier
        // lock, taps work from 10.3.
        if (Time.time >= buttonLockTime)
        {
            SingletonMonoBehaviour<GameMgr>.Instance.RebootGame();
        }
    }

    public void OnPressTweetButton()
    {
        if (Time.time >= buttonLockTime)
        {
            SingletonMonoBehaviour<GameMgr>.Instance.Tweet();
        }
    }

    public void SetResultText(string text)
    {
        ResultText.text = text;
    }
}

/*
 * In-game HUD that turns on the virtual pad when opened, shows distance and destruction percent,
 * and lets the player give up.
 */
using UnityEngine;

public class GamePanel : GUIPanel
{
    [SerializeField]
    UILabel DistanceText;

    [SerializeField]
    UILabel BreakPercentText;

    [SerializeField]
    VirtualPad virtualPad;

    public override void OnOpen()
    {
        base.OnOpen();
        virtualPad.gameObject.SetActive(true);
        virtualPad.OnOpen();
    }

    public void OnPressRetireButton()
    {
        // GameMgr.OnRetire ignores this unless the game is in progress.
        SingletonMonoBehaviour<GameMgr>.Instance.OnRetire(GameOverCause.Retire);
    }

    public void SetDistance(float d)
    {
        // Two decimals, rounded: 3.456 shows as 3.46.
        DistanceText.text = d.ToString("0.00");
    }

    public void SetBreakPercent(float d)
    {
        BreakPercentText.text = d.ToString("0.00");
    }
}

/*
 * Title screen. On open it restores the saved volume from PlayerPrefs, enables stage buttons by
 * saved clears and hides the full-screen button. A stage button closes the panel, prepares the
 * stage in StageMgr, then starts play through GameMgr.
 */
using UnityEngine;

public class TitlePanel : GUIPanel
{
    int currentVolume;

    [SerializeField]
    UILabel VolumeText;

    [SerializeField]
    GameObject FullScreenButton;

    public GameFeatUI gameFeatUI;

    [SerializeField]
    UIButton[] stageButtons;

    public override void OnOpen()
    {
        base.OnOpen();

        LoadVolume();
        SetVolume();
        SetStageButtonEnable();

        FullScreenButton.SetActive(false);
    }

    /// <summary>
    /// Coroutine that jumps into stage 3 one frame end after it starts.
    /// </summary>
    System.Collections.IEnumerator testCreateStage()
    {
        yield return new WaitForEndOfFrame();
        OnPressStage3Button();
    }

    public void OnPressStage0Button()
    {
        InitStage(0);
    }

    public void OnPressStage1Button()
    {
        InitStage(1);
    }

    public void OnPressStage2Button()
    {
        InitStage(2);
    }

    public void OnPressStage3Button()
    {
        InitStage(3);
    }

    private void InitStage(int stageNum)
    {
        // CloseSelf does not change the game state, so OnInitGame still sees Title and accepts the
        // start.
        CloseSelf();
        // Set before OnInitGame so the stage objects are ready when play begins.
        SingletonMonoBehaviour<StageMgr>.Instance.SetCurrentStage(stageNum);
        SingletonMonoBehaviour<GameMgr>.Instance.OnInitGame();
    }

    public void OnPressFullScreenButton()
    {
        SingletonMonoBehaviour<GameMgr>.Instance.ToggleFullScreen();
    }

    public void VolumeUp()
    {
        // May pass 10 here; SetVolume clamps it, so pressing up at 10 keeps 10 but still plays the
        // test sound.
        currentVolume++;
        SetVolume();
        testSound();
    }

    public void SetVolumeDown()
    {
        currentVolume--;
        SetVolume();
        testSound();
    }

    private void SetVolume()
    {
        currentVolume = Mathf.Clamp(currentVolume, 0, 10);
        VolumeText.text = currentVolume.ToString();
        // Ten steps mapped to the global listener volume: 3 gives 0.3.
        AudioListener.volume = currentVolume / 10.0f;
        // Every change, clamped, is written straight back to PlayerPrefs.
        SaveVolume();
    }

    private void testSound()
    {
        SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(SoundEffectMgr.SEType.BreakBlock);
    }

    private void LoadVolume()
    {
        // Falls back to 3 when no volume has been stored.
        currentVolume = PlayerPrefs.GetInt("Volume", 3);
    }

    private void SaveVolume()
    {
        PlayerPrefs.SetInt("Volume", currentVolume);
    }

    void SetStageButtonEnable()
    {
        // iのスタート位置 -> ボタンが一つずれているため、1から始める
        for (int stageNum = StageMgr.StageMax, i = 1; i < stageNum; i++)
        {
            // Button i unlocks when stage i - 1 is cleared; with StageMax 4, buttons 1 to 3 follow
            // stages 0 to 2, and button 0 keeps its scene state.
            bool isClear = SingletonMonoBehaviour<SaveMgr>.Instance.LoadStageClear(i - 1);
            UIButton button = stageButtons[i];
            button.isEnabled = isClear;
        }
    }


}

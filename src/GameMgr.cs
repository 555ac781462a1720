/*
 * Runs the game's state machine: Title, then InGame, then Result. Each transition sets the state,
 * notifies GameEventSender and swaps GUI panels. A stage start is accepted only from Title. The
 * goal and retire calls are accepted only while InGame, so whichever arrives first ends the run
 * and later ones are ignored. On entering Result it records elapsed time, destruction percent and
 * distance, computes the score and fills the ResultPanel text, which Tweet later reuses with a
 * screenshot.
 */
using UnityEngine;
using System.Collections;

public class GameMgr : SingletonMonoBehaviour<GameMgr>
{
    #region TipText
    /// <summary>
    /// Format strings set in the Inspector and used by GetResultText.
    /// </summary>
    [SerializeField]
    string FailDistanceStr;

    /// <summary>
    /// Indexed by the GameOverCause value cast to int, so its order must match that enum.
    /// </summary>
    [SerializeField]
    string[] FailReasonStrAry;

    [SerializeField]
    string CompSecondStr;

    [SerializeField]
    string ScoreStr;

    [SerializeField]
    string BreakStr;
    #endregion

    /// <summary>
    /// Time.time at OnInitGame; resultTime is measured from it.
    /// </summary>
    float gameStartTime;
    float resultTime;
    float resultPercent;
    float resultDistance;
    int resultScore;

    /// <summary>
    /// Changed only through SetState; the guards in OnInitGame, OnGoal and OnRetire read it.
    /// </summary>
    public GameState state { get; private set; }


    public GameResultCause resultCause { get; private set; }

    public GameOverCause gameOverCause { get; private set; }

    #region PanelState

    void Start()
    {
        OnInitTitle();
        Application.targetFrameRate = 60;
    }


    void SetState(GameState nextState)
    {
        state = nextState;
    }

    public void OnInitTitle()
    {
        SetState(GameState.Title);
        // Listeners are notified after the state is stored, so they read the new value.
        SingletonMonoBehaviour<GameEventSender>.Instance.OnGameStateChange(GameState.Title);

        //title & start
        SingletonMonoBehaviour<GUIManager>.Instance.Open<TitlePanel>();
    }

    public void OnInitGame()
    {
        // Only a start from the title is accepted, so a second start request during play is
        // ignored.
        if (state != GameState.Title) return;

        //game stay
        SetState(GameState.InGame);
        SingletonMonoBehaviour<GameEventSender>.Instance.OnGameStateChange(GameState.InGame);

        SingletonMonoBehaviour<GUIManager>.Instance.Open<GamePanel>();

        gameStartTime = Time.time;
    }

    public void OnGoal()
    {
        //stage goal事処理
        if (state != GameState.InGame)
            return;
        // The state check above makes a goal after a retire, or a second goal, do nothing.
        resultCause = GameResultCause.Clear;

        // Saves the clear flag for StageMgr.CurrentStage before the result is built.
        SingletonMonoBehaviour<StageMgr>.Instance.OnClearStage();

        OnInitResult();
    }

    public void OnRetire(GameOverCause currentGameOverCause)
    {
        // Both Player's delayed break and GamePanel's retire button call in; OnInitResult leaves
        // InGame, so only the first call counts.
        if (state != GameState.InGame)
            return;

        resultCause = GameResultCause.GameOver;
        gameOverCause = currentGameOverCause;

        OnInitResult();
    }

    void OnInitResult()
    {
        SetState(GameState.Result);
        SingletonMonoBehaviour<GameEventSender>.Instance.OnGameStateChange(GameState.Result);
        //タイム測定の記録
        resultTime = Time.time - gameStartTime;
        resultPercent = SingletonMonoBehaviour<BreakableObjectMgr>.Instance.calcDestoryPercent();
        resultDistance = SingletonMonoBehaviour<PlayerMgr>.Instance.calcDistance();

        // Must run after the three result values above are set, because calcScore reads them.
        resultScore = calcScore();

        //panel Clear score								
        SingletonMonoBehaviour<GUIManager>.Instance.GetPanel<ResultPanel>().SetResultText(GetResultText(true));
        // The result text was set on the panel before it is opened; GamePanel is closed first.
        SingletonMonoBehaviour<GUIManager>.Instance.Close<GamePanel>();
        SingletonMonoBehaviour<GUIManager>.Instance.Open<ResultPanel>();
    }

    /// <summary>
    /// Example: a clear in 45.5 s with resultPercent 30 and resultDistance 12 gives (600 - 45.5) *
    /// 100 = 55450, plus 30 * 200 = 6000, plus 12 * 50 = 600, total 62050. A game over gets no time
    /// bonus.
    /// </summary>
    int calcScore()
    {
        int clearScore = 0;
        int breakScore = (int)(resultPercent * 200);
        int distanceScore = (int)(resultDistance * 50);

        if (resultCause == GameResultCause.Clear)
        {
            clearScore = (int)((600 - resultTime) * 100);

            // The upper bound is the value itself, so this clamp only floors it: runs over 600 s
            // give 0 instead of a negative bonus.
            clearScore = Mathf.Clamp(clearScore, 0, clearScore);
        }
        return clearScore + breakScore + distanceScore;

    }

    public string GetResultText(bool lineBreak)
    {
        // Result text is passed true for line breaks; Tweet passes false so the parts run together
        // on one line.
        string breakChar = lineBreak ? "\n" : string.Empty;
        string text = string.Empty;
        // CurrentStage is zero-based, so the text shows stage 1 for index 0.
        int stagenum = SingletonMonoBehaviour<StageMgr>.Instance.CurrentStage + 1;

        if (resultCause == GameResultCause.Clear)
        {
            // CompSecondStr gets the time as {0}, formatted 00.00 so 5.5 s reads 05.50, and the
            // stage as {1}.
            text += string.Format(CompSecondStr, resultTime.ToString("00.00"), stagenum) + breakChar;
        }
        else
        {
            text += string.Format(FailDistanceStr, resultDistance.ToString("00.00"), stagenum) + breakChar;
            // Adds the reason line for the stored gameOverCause.
            text += FailReasonStrAry[(int)gameOverCause] + breakChar;

        }

        // Destruction percent and score lines appear for both clear and game over.
        text += string.Format(BreakStr, resultPercent.ToString("00.00")) + " " + breakChar;
        text += string.Format(ScoreStr, resultScore) + breakChar;
        return text;
    }

    [SerializeField]
    string TweetPreStr;

    [SerializeField]
    string TweetEndStr;

    public void Tweet()
    {
        string text = TweetPreStr + GetResultText(false) + " " + TweetEndStr;
        Debug.Log("tweeting " + text);


        // A coroutine is needed because the screenshot must wait for the frame to finish
        // rendering.
        StartCoroutine(shareSNS(text));
    }

    /// <summary>
    /// Captures the screen to a PNG in persistentDataPath, then passes the text and image path to
    /// SocialConnector.Share.
    /// </summary>
    IEnumerator shareSNS(string text)
    {
        string url = string.Empty;
        string fileName = Application.persistentDataPath + "/screenShot.png";
        yield return new WaitForEndOfFrame();
        // Waiting for end of frame lets ReadPixels read a finished frame instead of one still
        // being drawn.
        yield return new WaitForEndOfFrame();
        Texture2D latestTakeTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        latestTakeTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        latestTakeTexture.Apply();
        byte[] bytes = latestTakeTexture.EncodeToPNG();
        // The texture is destroyed once its PNG bytes are taken, so repeated tweets do not keep
        // textures alive.
        Destroy(latestTakeTexture);
        System.IO.File.WriteAllBytes(fileName, bytes);

        // Two more frames pass after the file is written, before sharing.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        SocialConnector.Share(text, url, fileName);
    }

    #endregion

    #region OSUtil

    public void RebootGame()
    {
        // Reloading the current scene resets every object in it, which returns the game to the
        // title through Start.
        Application.LoadLevel(Application.loadedLevel);
    }

    public void ToggleFullScreen()
    {
        Screen.fullScreen = !Screen.fullScreen;
    }

    public void NavigateToAnotherGame()
    {
        // Opens an external page in the system browser.
        Application.OpenURL("http://studio.example/SmartPhone.php");
    }

    #endregion
}

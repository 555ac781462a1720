/*
 * Keeps one stage object active at a time and prepares it when chosen. SetCurrentStage activates
 * the stage, resets breakable objects, then initializes the stage's StageChecker and every Rift
 * inside it. GameMgr reads CurrentStage for the result text, and it is the index saved on a clear.
 */
using UnityEngine;

public class StageMgr : SingletonMonoBehaviour<StageMgr>
{

    public const int StageMax = 4;

    [SerializeField]
    GameObject[] StageAry;

    public int CurrentStage { get; private set; }


    /// <summary>
    /// Starts with stage 0 shown and the others hidden.
    /// </summary>
    protected override void Awake()
    {
        //Init StageLightUp
        setStageActiveAndDisableOther(0);
    }

    private void setStageActiveAndDisableOther(int activeStageNum)
    {
        for (int i = 0; i < StageAry.Length; i++)
        {
            // An index outside StageAry matches no i, so every stage would be disabled.
            setStageEnable(i, i == activeStageNum);
        }
    }

    private void setStageEnable(int stageNum, bool isActive)
    {
        StageAry[stageNum].SetActive(isActive);
    }


    public void SetCurrentStage(int stageNum)
    {
        CurrentStage = stageNum;

        // The stage is activated before the lookups below, since GetComponentInChildren skips
        // inactive objects by default.
        setStageActiveAndDisableOther(stageNum);

        SingletonMonoBehaviour<BreakableObjectMgr>.Instance.InitObjects();
        InitStageChecker(stageNum);
        InitRifts(stageNum);
    }

    void InitStageChecker(int stageNum)
    {
        GameObject stage = StageAry[stageNum];
        StageChecker checker = stage.GetComponentInChildren<StageChecker>();
        // Each stage must hold a StageChecker, as the lookup gives null when none is found.
        checker.Init();
    }
    
    void InitRifts(int stageNum)
    {
        GameObject stage = StageAry[stageNum];
        Rift[] rifts = stage.GetComponentsInChildren<Rift>();
        foreach (Rift rift in rifts)
        {
            rift.Init();
        }
    }

    public void OnClearStage()
    {
        Debug.Log("stage Clear Saved");
        // Saved under the zero-based index that TitlePanel reads back.
        SingletonMonoBehaviour<SaveMgr>.Instance.SaveStageClear(CurrentStage);
    }
}

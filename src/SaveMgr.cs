/*
 * Stores per-stage clear flags in a SaveSettingFile created in Awake, under keys "StageClear"
 * followed by the stage number.
 */
using UnityEngine;

public class SaveMgr : ManagerBase<SaveMgr>
{
    const string ClearKey = "StageClear";
    const int clearDefault = 0;

    SaveSettingFile settingSave;

    protected override void Awake()
    {
        base.Awake();
        settingSave = new SaveSettingFile("savefile.txt");
    }

    public void ResetSave()
    {
        settingSave.ResetSave();
    }

    public void SaveStageClear(int stageNum)
    {
        settingSave.Save(ClearKey + stageNum, 1);
    }

    public bool LoadStageClear(int stageNum)
    {
        // Any stored value other than 1 reads as not cleared; clearDefault is passed as the
        // fallback.
        return settingSave.Load(ClearKey + stageNum, clearDefault) == 1;
    }
}

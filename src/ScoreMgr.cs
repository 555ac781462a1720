/*
 * Running score, reset to zero by the in-game initialization hook and increased by AddScore.
 */
using UnityEngine;

public class ScoreMgr : ManagerBase<ScoreMgr>
{
    public int Score {get; private set;}

    protected override void InitInGame()
    {
        base.InitInGame();
        Score = 0;
    }

    public void AddScore(int addNum)
    {
        Score += addNum;
    }
}

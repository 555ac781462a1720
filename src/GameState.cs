public enum GameState
{
    Title,
    InGame,
    Result,
    Wait,
}

public enum GameResultCause
{
    Clear,
    GameOver,
}

public enum GameOverCause
{
    Retire,
    Break,
    Fall,
}

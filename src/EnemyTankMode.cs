public enum EnemyTankMode
{
    Normal,
    AimAndFire,
    Back,
    WaitAndForward,
    Forward,
    Dead,
    DeQueueMdoe,
    NoAimFire,
}

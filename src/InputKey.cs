public enum InputKey
{
    Left,
    Right,
}

/// <summary>
/// An edge of the screen (ScreenBorders).
/// </summary>
public enum BorderType
{
    Bottom,
    Left,
    Right,
    Top
}

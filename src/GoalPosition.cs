/// <summary>
/// The side of the pitch a goal stands on.
/// </summary>
public enum GoalPosition
{
    Left,
    Right
}

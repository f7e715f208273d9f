/// <summary>
/// Four movement directions, implicitly numbered 0 to 3 in declaration order.
/// </summary>
public enum MoveType
{
    Up,
    Down,
    Right,
    Left
}

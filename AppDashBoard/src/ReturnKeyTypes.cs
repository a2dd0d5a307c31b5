/// <summary>
/// Return-key styles numbered 0 through 4, with no None member.
/// </summary>
public enum ReturnKeyTypes
{
    Go = 0,
    Next = 1,
    Done = 2,
    Send = 3,
    Search = 4,
}

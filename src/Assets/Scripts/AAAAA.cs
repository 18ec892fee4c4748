/// <summary>
/// A plain value type holding one public field of type BBBB.
/// </summary>
public struct AAAAA {
    public BBBB JJ;
}

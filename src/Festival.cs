/// <summary>
/// Lists festivals; Christmas is its single member.
/// </summary>
public enum Festival {
    Christmas   
}

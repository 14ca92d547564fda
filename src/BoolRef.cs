/// <summary>
/// A bool that a message receiver can set for the sender.
/// </summary>
public class BoolRef
{
    public bool val;
}

/// <summary>
/// An ad network with its weight in the priority draw.
/// </summary>
public class AdsTypeVal
{
    public AdsType type;
    public int val;

    public AdsTypeVal(AdsType type, int val)
    {
        this.type = type;
        this.val = val;
    }
}

/// <summary>
/// Ad networks by name; the last member, num, equals the count of those before it.
/// </summary>
public enum AdsType
{
    Reign,
    AppLovin,
    AdinCube,
    num,
}

/// <summary>
/// An enum with no named members.
/// </summary>
public enum eBuilding
{
}

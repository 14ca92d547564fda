public enum eBuilding
{
}

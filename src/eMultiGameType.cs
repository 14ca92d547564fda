/// <summary>
/// Multiplayer game types with a prefixed name; Commands parses "eMultiGameType" followed by PvP or
/// PvE.
/// </summary>
public enum eMultiGameType
{
    eMultiGameTypePvP,
    eMultiGameTypePvE,
}

/// <summary>
/// The multiplayer session's states, with none as the default value.
/// </summary>
public enum SessionState
{
    none,
    searchingLanSession,
    waitingForSessionsListFromMaster,
    joiningToSession,
    restarting,
    inSession,
}

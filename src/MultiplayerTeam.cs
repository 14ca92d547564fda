/// <summary>
/// The two multiplayer teams; TeamA is the enum's default value.
/// </summary>
public enum MultiplayerTeam
{
    TeamA,
    TeamB,
}

/// <summary>
/// Scene names.
/// </summary>
public class LoadingLevel
{
    public static string levelStart = "Start";
    public static string levelMainMenu = "MainMenu";
    // The multiplayer battle, loaded by every peer when the session starts.
    public static string levelMultiplayer = "MultiplayerBattle";
}

// Stand-in for the Steamworks manager: no Steam client runs here, so it never initializes.
public static class SteamManager
{
    public static bool Initialized
    {
        get { return false; }
    }
}

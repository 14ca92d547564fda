namespace HomeNet
{
    /// <summary>
    /// Enum representing the possible causes of Session.Destroyed occuring.
    /// </summary>
    public enum SessionDestroyCause
    {
        /// <summary>
        /// GameSession.Destroy was called locally.
        /// This could have been done by your code, or by MatchmakingService
        /// automatically.
        /// This is the most common reason for destruction
        /// </summary>
        DestroyCalled,
        /// <summary>
        /// GameSession.GracefulDestroy was called locally.
        /// </summary>
        GracefulDestroyCalled,
        /// <summary>
        /// GameSession.JoinSession failed because the server
        /// did not respond with a confirmation that it saw us, but it did respond with a rejection
        /// that we couldn't join because the session wasn't enabled.
        /// </summary>
        JoinSessionFailedTimeout,
        /// <summary>
        /// GameSession.JoinSession failed immediately because the
        /// receiving server responded immediately with a rejection saying this session is full.
        /// </summary>
        JoinSessionFailedMaxPlayersInSession,
        /// <summary>
        /// GameSession.JoinSession failed immediately because the
        /// receiving server responded immediately with a rejection saying this session is not
        /// accepting new players.
        /// </summary>
        JoinSessionFailedNewPlayersDisabled,
        /// <summary>
        /// The player was connected as a NetRole.Player
        /// to a Server that has shut down for any reason.
        /// </summary>
        ConnectionToServerTimeout,
        /// <summary>
        /// The session has been closed because the remote server has disconnected.
        /// This only applies to NetRole.Player.
        /// </summary>
        ServerDisconnected
    }
}

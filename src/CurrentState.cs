/// <summary>
/// Lists eleven serializable state values, numbered implicitly from zero in declaration order.
/// </summary>
[System.Serializable]
public enum CurrentState
{
	failedInfo,
	failedInfoRegisterServer,
	startScreen,
	createSessionScreen,
	creatingSessionInfo,
	discoveringServerOnLAN,
	waitingForSessionsListInfo,
	sessionsListScreen,
	connectingToSessionInfo,
	launchSessionScreen,
	startingGameInfo,
}

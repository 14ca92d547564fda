/*
 * Renders the waiting screen shown while a multiplayer session is searched for or filled.
 * UpdateInfo rebuilds the whole text on each call: a summary of the player's own session, then
 * either a searching message or the joined remote players with a count of those still missing. It
 * can also fill buttons offering other sessions from the master host list. Update calls it every
 * 0.7 seconds after advancing the animated dots, and OnEnable resets the dots and the
 * other-sessions timer. otherSessionsMatchingTier, set inside UpdateInfo, decides which request
 * OnJoinOtherSession sends to the session.
 */
using UnityEngine;

[System.Serializable]
public class MultiplayerWaitForStartScreen : MonoBehaviour {

	public MultiplayerSession	session;

	public TextMesh				textSession;
	public TextMesh				textTips;
	public TextMesh[]			sessionsButtonsTexts;
	/// <summary>
	/// Seconds that other-session buttons stay offered while the player is alone.
	/// </summary>
	public int					showOtherSessionsMaxTimeSec;

	protected string		dotsSuffix;
	protected float		nextDotTime;

	/// <summary>
	/// Once true, the other-sessions section stays hidden until OnEnable clears it.
	/// </summary>
	protected bool			otherSessionsWereNotDisplayed;
	/// <summary>
	/// Zero means the display timer has not started.
	/// </summary>
	protected float		showOtherSessionsStartTime;
	/// <summary>
	/// Whether the first listed host's ship tier is within the allowed difference of the player's
	/// own tier.
	/// </summary>
	protected bool			otherSessionsMatchingTier;

	public MultiplayerWaitForStartScreen()
	{
		showOtherSessionsMaxTimeSec		= 30;
		dotsSuffix						= " .";
	}

	public virtual void Start () {
		textTips.gameObject.SetActive(false);
		for(int idx = 0; idx < sessionsButtonsTexts.Length; ++idx)
			sessionsButtonsTexts[idx].gameObject.transform.parent.gameObject.SetActive(false);
		UpdateInfo();
	}

	public virtual void OnEnable () {
		dotsSuffix							= " .";
		nextDotTime							= Time.time;
		otherSessionsWereNotDisplayed		= false;
		showOtherSessionsStartTime			= 0;
	}

	public virtual void Update () {
		const float	dotsDelay = 0.7f;

		// The dots grow " ." to " .." to " ..." and then " ....". Length 5 exceeds 4, so the next
		// step resets to " .".
		if(Time.time - nextDotTime > dotsDelay)
		{
			nextDotTime = Time.time;
			
			dotsSuffix += ".";
			if(dotsSuffix.Length > 4)
				dotsSuffix = " .";
			UpdateInfo();
		}
	}

	public virtual void UpdateInfo() {
		string	info, otherSessionsInfo		= string.Empty;
		// Starts at 1 to count the local player.
		int		numPlayers					= 1;

		string	shipTypeStr, shipTierStr, gameTypeStr, playerNumStr;
		info = string.Empty;

		// my session section
		if(session.GetGameConfig() != null)
		{
			shipTypeStr		= Trl.Get("tShipType_" + System.Enum.GetName(typeof(eShipType), session.GetGameConfig().localPlayerShip.type));
			// The tier table is indexed by the ship type's integer value.
			shipTierStr		= ShipData.tier[ (int) session.GetGameConfig().localPlayerShip.type ].ToString();
			gameTypeStr		= Trl.Get("tNetGameType_" + System.Enum.GetName(typeof(eMultiGameType), session.GetGameConfig().gameType));

			if(session.GetGameConfig().gameType == eMultiGameType.eMultiGameTypePvE)
				playerNumStr	= Trl.GetFormat("tNetPlayerCountFormat", (session.GetGameConfig().playersCount).ToString(), (session.GetGameConfig().playersCount).ToString());
			else
				playerNumStr	= Trl.GetFormat("tNetPlayerCountFormat", (session.GetGameConfig().playersCount / 2).ToString(), (session.GetGameConfig().playersCount / 2).ToString());

			otherSessionsInfo	= Trl.GetFormat("tNetOtherSessionFormat", shipTypeStr, shipTierStr, gameTypeStr, playerNumStr);
			
			info += otherSessionsInfo;
			info += "\n";
			// The joined players' list below starts empty.
			otherSessionsInfo = string.Empty;
		}

		// In these search and join states only the searching text is shown, and every session
		// button is hidden.
		if(session.GetGameConfig() != null
			&& (session.GetCurrentSessionState() == SessionState.searchingLanSession 
				|| session.GetCurrentSessionState() == SessionState.waitingForSessionsListFromMaster 
				|| session.GetCurrentSessionState() == SessionState.joiningToSession
				|| session.GetCurrentSessionState() == SessionState.restarting))
			{
				info += Trl.Get("tNetSearchingForSessions") + dotsSuffix;

				for(int idx = 0; idx < sessionsButtonsTexts.Length; ++idx)
					sessionsButtonsTexts[idx].gameObject.transform.parent.gameObject.SetActive(false);
			}
		else
		{
			if(MultiplayerGame.instance)
			{
				for(int idx = 0; idx < MultiplayerGame.instance.GetPlayers().Count; ++idx)
				{
					// The local player is skipped. Remote players with no selected ship are
					// neither listed nor counted.
					if(MultiplayerGame.instance.GetPlayers()[idx] == MultiplayerGame.instance.GetLocalPlayer())
						continue;

					if(MultiplayerGame.instance.GetPlayers()[idx].selectedShips.Count > 0)
					{
						if(otherSessionsInfo.Length > 0)
							otherSessionsInfo += "\n";
						otherSessionsInfo += MultiplayerGame.instance.GetPlayers()[idx].name
							+ " - " + Trl.Get("tShipType_" + System.Enum.GetName(typeof(eShipType), MultiplayerGame.instance.GetPlayers()[idx].selectedShips[0].type));
						++numPlayers;
					}
				}
			}

			if(otherSessionsInfo.Length > 0)
			{
				info += Trl.Get("tNetJoinedPlayersLabel");
				info += "\n";
				info += otherSessionsInfo;
				info += "\n";
			}

			// waiting for
			if(session.GetGameConfig() != null &&  session.GetGameConfig().playersCount > numPlayers)
			{
				if(session.GetGameConfig().playersCount - numPlayers > 1)
					info += Trl.GetFormat("tNetWaitingForRemainingPlayerMulti", (session.GetGameConfig().playersCount - numPlayers).ToString()) + dotsSuffix;
				else
					info += Trl.Get("tNetWaitingForRemainingPlayerOne") + dotsSuffix;
			}
			else
				info += Trl.Get("tNetStartingGame") + dotsSuffix;




			// other sessions section
			if(!otherSessionsWereNotDisplayed &&  numPlayers <= 1 
				&& session.GetListHostsFromMaster() != null && session.GetListHostsFromMaster().Count > 0 
				&& session.GetListHostsFromMaster()[0].customParams.Length >= 2
				&& session.GetGameConfig() != null)
			{
				// This section runs only while the player is alone and the first host carries at
				// least two custom params. The first pass records the time. Once the limit passes,
				// the flag is latched, but this pass still draws the buttons.
				if(showOtherSessionsStartTime == 0)
					showOtherSessionsStartTime	= Time.time;
				else if(Time.time - showOtherSessionsStartTime > showOtherSessionsMaxTimeSec)
					otherSessionsWereNotDisplayed	= true;
					
				MultiplayerGameConfig	gameConfig	= session.GetSessionConfigFromCustomParams(session.GetListHostsFromMaster()[0].customParams[1]);

				int		shipTier, myShipTier;
				shipTier		= ShipData.tier[ (int) gameConfig.localPlayerShip.type ];
				myShipTier		= ShipData.tier[ (int) session.GetGameConfig().localPlayerShip.type ];

				// Only the first host decides the tier match, and the result applies to every
				// listed host. Example: tiers 3 and 5 with an allowed difference of 1 do not
				// match.
				otherSessionsMatchingTier		= Mathf.Abs(shipTier - myShipTier) <= MultiplayerConfig.shipsTierAllowedDifference;

				int		displayingIdx = 0;
				for(int idx = 0; idx < session.GetListHostsFromMaster().Count; ++idx)
				{
					if(displayingIdx >= sessionsButtonsTexts.Length)
						break;

					if(session.GetListHostsFromMaster()[idx].customParams.Length < 2)
						continue;

					gameConfig	= session.GetSessionConfigFromCustomParams(session.GetListHostsFromMaster()[idx].customParams[1]);

					// When the tiers do not match, a host is shown only if the player owns an
					// available ship within that host's tier plus or minus the allowed difference.
					if(!otherSessionsMatchingTier && !Player.HaveShipsManifestsAvailableForMultiplayerMatchingTier(ShipData.tier[ (int) gameConfig.localPlayerShip.type ] - MultiplayerConfig.shipsTierAllowedDifference, ShipData.tier[ (int) gameConfig.localPlayerShip.type ] + MultiplayerConfig.shipsTierAllowedDifference))
						continue;

					sessionsButtonsTexts[displayingIdx].gameObject.transform.parent.gameObject.SetActive(true);

					shipTypeStr		= Trl.Get("tShipType_" + System.Enum.GetName(typeof(eShipType), gameConfig.localPlayerShip.type));
					shipTierStr		= ShipData.tier[ (int) gameConfig.localPlayerShip.type ].ToString();
					gameTypeStr		= Trl.Get("tNetGameType_" + System.Enum.GetName(typeof(eMultiGameType), gameConfig.gameType));

					if(gameConfig.gameType == eMultiGameType.eMultiGameTypePvE)
						playerNumStr	= Trl.GetFormat("tNetPlayerCountFormat", (gameConfig.playersCount).ToString(), (gameConfig.playersCount).ToString());
					else
						playerNumStr	= Trl.GetFormat("tNetPlayerCountFormat", (gameConfig.playersCount / 2).ToString(), (gameConfig.playersCount / 2).ToString());

					otherSessionsInfo	= Trl.GetFormat("tNetOtherSessionFormat", shipTypeStr, shipTierStr, gameTypeStr, playerNumStr);

					sessionsButtonsTexts[displayingIdx].text	= otherSessionsInfo;
					// The button receives the host-list index, not the display slot, so a skipped
					// host does not shift the index passed back to OnJoinOtherSession.
					sessionsButtonsTexts[displayingIdx].gameObject.transform.parent.gameObject.SendMessage("MUI_SetParam", idx);
					++displayingIdx;
				}

				// If no host qualified, the section is hidden until the next OnEnable.
				if(displayingIdx == 0)
					otherSessionsWereNotDisplayed	= true;

				else if(otherSessionsMatchingTier)
				{
					info += "\n\n";
					info += Trl.Get("tNetInfoOtherSessionOnMasterMatchingShip");
				}
				else
				{
					info += "\n\n";
					info += Trl.Get("tNetInfoOtherSessionOnMasterNotMatchingShip");
				}

				// Hides the buttons left over after the last filled slot.
				for(; displayingIdx < sessionsButtonsTexts.Length; ++displayingIdx)
					sessionsButtonsTexts[displayingIdx].gameObject.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				// Any failed condition also latches the flag. After a second player joins, the
				// section does not return even if that player leaves.
				otherSessionsWereNotDisplayed	= true;
				for(int idx = 0; idx < sessionsButtonsTexts.Length; ++idx)
					sessionsButtonsTexts[idx].gameObject.transform.parent.gameObject.SetActive(false);
			}
		}

		textSession.text	= info;
	}

	/// <summary>
	/// With a matching tier the session restarts and joins directly. Otherwise it first asks for a
	/// ship to be selected.
	/// </summary>
	public virtual void OnJoinOtherSession(int idx) {
		if(otherSessionsMatchingTier)
			session.OnRestartAndJoinOtherSession(idx, false);
		else
			session.SelectShipAndJoinOtherSession(idx);
	}

	public virtual void OnBack() {
		session.OnBackFromWaitForStartScreen();
	}

}

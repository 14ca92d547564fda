/*
 * Drives a multiplayer lobby screen. It lays out the players from MultiplayerGame.instance on
 * fixed rows of text and team buttons, and turns clicks on those rows into team, ready,
 * ship-selection and start requests. Every method that maps players to rows walks the player list
 * in the same order: the local player first, then the others in list order. That way a row number
 * means the same player in UpdatePlayers, GetPlayerIndexOnLineNum, OnSetTeam and OnStart. A
 * refused action makes the control that needs attention blink instead of going ahead. Rows are
 * refreshed on enable and whenever OnGameChangedPlayers arrives while the screen is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Debug = UnityEngine.Debug;

[Serializable]
public class MultiplayerLaunchSessionScreen : MonoBehaviour
{
    /// <summary>
    /// Owning session, used here only to report the back action.
    /// </summary>
    public MultiplayerSession	session;
    
    /// <summary>
    /// Per-row widgets indexed by row number; the other three row arrays must be at least as long
    /// as playersTexts, since every row up to its length gets written.
    /// </summary>
    public TextMesh[]			playersTexts;
    public TextMesh[]			playersShipsTexts;
    public GameObject[]			playersTeamAButtons;
    public GameObject[]			playersTeamBButtons;
    
    public GameObject			selectShipsButton;
    public GameObject			startButton;
    /// <summary>
    /// Mirrors the local player's ready flag; OnReady reads it after a click and may reset it.
    /// </summary>
    public CloudSave_Checkbox	readyCheckbox;
    
    /// <summary>
    /// Value sent with every StartBlinkTime message from this screen.
    /// </summary>
    protected float				notReadyBlinkTime = 3f;
    
    public MultiplayerLaunchSessionScreen()
	{
		notReadyBlinkTime = 3.0f;
	}
    
	//-- Methods ---------------------------------------
    
    public virtual void Start()
	{
	}
    
    //--------------------------------------------------

    public virtual void OnEnable()
	{
        // Refresh on show, because OnGameChangedPlayers ignores changes while the screen is
        // inactive.
        UpdatePlayers();
	}
    //--------------------------------------------------

    public virtual void Update()
	{
	}
	
	//--------------------------------------------------

    public virtual void UpdatePlayers()
    {
        int			 i;
		int			 line;
		MultiplayerPlayer localPlayer = null;

		line = 0;
        if(MultiplayerGame.instance)
        {
            // First pass puts the local player on row 0, which OnSetTeam and OnReady rely on.
            for(i=0; i<MultiplayerGame.instance.GetPlayers().Count; i++)
            {
                if(MultiplayerGame.instance.GetPlayers()[i].networkNum == MultiplayerGame.instance.LocalPlayerNum())
                {
                    localPlayer = MultiplayerGame.instance.GetPlayers()[i];
                    UpdatePlayer(line, i);
                    line++;
                }
            }
                  
            // Second pass fills the following rows with the remaining players in list order; with
            // players at indices 0, 1 and 2 and the local one at 1, rows 0, 1 and 2 show players
            // 1, 0 and 2.
            for(i=0; i<MultiplayerGame.instance.GetPlayers().Count; i++)
            {
                if(MultiplayerGame.instance.GetPlayers()[i].networkNum != MultiplayerGame.instance.LocalPlayerNum())
                {
                    UpdatePlayer(line, i);
                    line++;
                }
            }
        }
        // Rows past the player count are hidden; with no game instance, all rows are hidden.
        for(; line<playersTexts.Length; line++)
        {
            UpdatePlayer(line, -1);
        }
        
        // The checkbox is only synced when the local player is found in the list.
        if(localPlayer != null) { readyCheckbox.isChecked = localPlayer.isReady; }
        
        // Only the server sees the start button.
        if(MultiplayerGame.instance) { startButton.gameObject.SetActive(MultiplayerGame.instance.IsServer()); }
    }
    
    //--------------------------------------------------

    public virtual void UpdatePlayer(int idxLine, int idxPlayer)
    {
        // No game instance, an index of -1, or an index out of range hides the whole row.
        if(!MultiplayerGame.instance || idxPlayer<0 || idxPlayer>=MultiplayerGame.instance.GetPlayers().Count)
        {
            playersTexts[idxLine].gameObject.SetActive(false);
            playersShipsTexts[idxLine].gameObject.SetActive(false);
            playersTeamAButtons[idxLine].SetActive(false);
            playersTeamBButtons[idxLine].SetActive(false);
        }
        else
        {
            MultiplayerPlayer player = MultiplayerGame.instance.GetPlayers()[idxPlayer];
            
            playersTexts[idxLine].gameObject.SetActive(true);
            playersTexts[idxLine].text = player.name;
            // Ready players get a translated suffix after their name.
            if(player.isReady) { playersTexts[idxLine].text += " " + Trl.Get("tNetPlayerInfoReady"); }
            
            playersShipsTexts[idxLine].gameObject.SetActive(true);
            playersShipsTexts[idxLine].text = Trl.Get("tNetPlayerInfoShipsLabel") + " ";
            
            // Groups the selected ships by type in first-seen order, with a parallel list holding
            // each group's count.
            List<MultiplayerShipInfo> shipsList = new List<MultiplayerShipInfo>();
            List<int> shipsNum = new List<int>();
            
            for(int i=0; i<player.selectedShips.Count; i++)
            {
                int id;
                for(id=0; id<shipsList.Count; id++)
                {
                    if(shipsList[id].type == player.selectedShips[i].type)
                    {
                        shipsNum[id]++;
                        break;
                    }
                }
                // The inner loop ran to the end without a match, so this type starts a new group
                // with a count of 1.
                if(id >= shipsList.Count)
                {
                    shipsList.Add(player.selectedShips[i]);
                    shipsNum.Add(1);
                }
            }
            
            for(int i=0; i<shipsList.Count; i++)
            {
                if(i>0) { playersShipsTexts[idxLine].text += ", "; }
                // The count only shows when it is above one: selected types X, Y, X give "2x X,
                // Y", with each name translated from the tShipType_ key built from its enum name.
                if(shipsNum[i]>1) { playersShipsTexts[idxLine].text += shipsNum[i] + "x "; }
                playersShipsTexts[idxLine].text += Trl.Get("tShipType_" + Enum.GetName(typeof(eShipType), shipsList[i].type));
            }
            
            // The server may change any player's team; a client may change only its own.
            bool canChangeTeam = MultiplayerGame.instance.IsServer() || player.networkNum == MultiplayerGame.instance.LocalPlayerNum();
            playersTeamAButtons[idxLine].SetActive(true);
            playersTeamBButtons[idxLine].SetActive(true);
            playersTeamAButtons[idxLine].SendMessage("SetEnabled", canChangeTeam);
            playersTeamBButtons[idxLine].SendMessage("SetEnabled", canChangeTeam);
            // Both buttons first get the enabled state; then only the one matching the player's
            // current team stays visible, so each row shows a single team toggle.
            playersTeamAButtons[idxLine].SetActive(player.team==MultiplayerTeam.TeamA);
            playersTeamBButtons[idxLine].SetActive(player.team==MultiplayerTeam.TeamB);
        }
    }
    
    //--------------------------------------------------

    public virtual int GetPlayerIndexOnLineNum(int idxLine)
    {
		int			 i;
		int			 line;
        // Reverse of the row layout in UpdatePlayers: returns the player list index shown on a
        // row, or -1 when there is no game or the row is empty. Both loops must keep the same
        // order as UpdatePlayers.
        if(!MultiplayerGame.instance) { return(-1); }
        line = 0;
        for(i=0; i<MultiplayerGame.instance.GetPlayers().Count; i++)
        {
            if(MultiplayerGame.instance.GetPlayers()[i].networkNum == MultiplayerGame.instance.LocalPlayerNum())
            {
                if(line == idxLine) { return(i); }
                line++;
            }
        }
              
        for(i=0; i<MultiplayerGame.instance.GetPlayers().Count; i++)
        {
            if(MultiplayerGame.instance.GetPlayers()[i].networkNum != MultiplayerGame.instance.LocalPlayerNum())
            {
                if(line == idxLine) { return(i); }
                line++;
            }
        }
        
        return(-1);
    }

    //--------------------------------------------------

    public virtual void OnGameChangedPlayers()
    {
        // An inactive screen skips the refresh; OnEnable does it when the screen is shown again.
        if(!gameObject.activeSelf) { return; }
        UpdatePlayers();
    }
    
    //--------------------------------------------------

    public virtual void OnClickTeamA(int lineIdx)
    {
        // The A button is only visible while the row's player is in TeamA, so clicking it asks to
        // move to TeamB; the B button does the reverse.
        OnSetTeam(lineIdx, MultiplayerTeam.TeamB);
    }
    
    //--------------------------------------------------

    public virtual void OnClickTeamB(int lineIdx)
    {
        OnSetTeam(lineIdx, MultiplayerTeam.TeamA);
    }

    //--------------------------------------------------

    public virtual void OnSetTeam(int lineIdx, MultiplayerTeam team)
    {
        // Row 0 is the local player; a ready local player cannot change team, so the ready
        // checkbox blinks instead.
        if(lineIdx==0)
        {
            if(MultiplayerGame.instance && MultiplayerGame.instance.IsLocalPlayerReady())
            {
                readyCheckbox.gameObject.BroadcastMessage("StartBlinkTime", notReadyBlinkTime);
            }
            else if(MultiplayerGame.instance)
            {
                MultiplayerGame.instance.SetLocalPlayerTeam(team);
            }
        }
        else if(MultiplayerGame.instance && MultiplayerGame.instance.IsServer())
        {
            // Other rows change only on the server, which looks up the row's player and sets its
            // team by network number.
            int idxPlayer = GetPlayerIndexOnLineNum(lineIdx);
            if(idxPlayer < 0) { return; }
            MultiplayerGame.instance.SetPlayerTeam(MultiplayerGame.instance.GetPlayers()[idxPlayer].networkNum, team);
        }
    }

    //--------------------------------------------------

    public virtual void OnSelectShips()
    {
        // Nothing happens until a game config exists.
        if(!MultiplayerGame.instance || MultiplayerGame.instance.GetGameConfig()==null) { return; }
        
        // Ships are locked while the local player is ready; the checkbox blinks to ask them to
        // unready first.
        if(MultiplayerGame.instance && MultiplayerGame.instance.IsLocalPlayerReady())
        {
            readyCheckbox.gameObject.BroadcastMessage("StartBlinkTime", notReadyBlinkTime);
        }
        else
        {
            gameObject.SetActive(false);
            // Swaps this screen for the ship selection screen held by the session singleton.
            MultiplayerSession.instance.selectShipsScreen.gameObject.SetActive(true);
        }
    }
    
    //--------------------------------------------------

    public virtual void OnBack()
    {
        session.OnBackFromLaunchSessionScreen();
    }
    
    //--------------------------------------------------

    public virtual void OnReady()
    {
        if(MultiplayerGame.instance)
        {
            // Ready cannot be set with zero selected ships: the checkbox is cleared and the local
            // ships text and select button blink.
            if(readyCheckbox.isChecked && MultiplayerGame.instance.GetLocalPlayerSelectedShipsCount()==0)
            {
                playersShipsTexts[0].SendMessage("StartBlinkTime", notReadyBlinkTime);
                selectShipsButton.SendMessage("StartBlinkTime", notReadyBlinkTime);
                readyCheckbox.isChecked = false;
            }
            else
            {
                MultiplayerGame.instance.SetLocalPlayerReady(readyCheckbox.isChecked);
            }
        }
    }
    
    //--------------------------------------------------

    public virtual void OnStart()
    {
        // Start is refused unless every player is ready; with no game instance, only the checkbox
        // blinks.
        if(!MultiplayerGame.instance || !MultiplayerGame.instance.AreAllPlayersReady())
        {
            readyCheckbox.gameObject.BroadcastMessage("StartBlinkTime", notReadyBlinkTime);
            if(MultiplayerGame.instance)
            {
                int i, line=0;
                // Same row order as UpdatePlayers, so each unready player's name row blinks.
                for(i=0; i<MultiplayerGame.instance.GetPlayers().Count; i++)
                {
                    if(MultiplayerGame.instance.GetPlayers()[i].networkNum == MultiplayerGame.instance.LocalPlayerNum())
                    {
                        if(!MultiplayerGame.instance.GetPlayers()[i].isReady)
                        {	playersTexts[line].gameObject.SendMessage("StartBlinkTime", notReadyBlinkTime); }
                        line++;
                    }
                }
                      
                for(i=0; i<MultiplayerGame.instance.GetPlayers().Count; i++)
                {
                    if(MultiplayerGame.instance.GetPlayers()[i].networkNum != MultiplayerGame.instance.LocalPlayerNum())
                    {
                        if(!MultiplayerGame.instance.GetPlayers()[i].isReady)
                        {	playersTexts[line].gameObject.SendMessage("StartBlinkTime", notReadyBlinkTime); }
                        line++;
                    }
                }
            }
        }
        else
        {
            // With more than one player, both teams need at least one member; a single player
            // starts without a team check.
            if(MultiplayerGame.instance.GetPlayers().Count > 1)
            {
                if(MultiplayerGame.instance.CountPlayersInTeam(MultiplayerTeam.TeamA)==0
                    ||
                    MultiplayerGame.instance.CountPlayersInTeam(MultiplayerTeam.TeamB)==0
                    )
                {
                    if(MultiplayerGame.instance)
                    {
                        // Walks the rows in UpdatePlayers order and blinks each player's visible
                        // team button: the A button for TeamA members, otherwise the B button.
                        int i, line=0;
                        for(i=0; i<MultiplayerGame.instance.GetPlayers().Count; i++)
                        {
                            if(MultiplayerGame.instance.GetPlayers()[i].networkNum == MultiplayerGame.instance.LocalPlayerNum())
                            {
                                if(MultiplayerGame.instance.GetPlayers()[i].team==MultiplayerTeam.TeamA)
                                {
	                                playersTeamAButtons[line].gameObject.SendMessage("StartBlinkTime", notReadyBlinkTime);
                                } else {
	                                playersTeamBButtons[line].gameObject.SendMessage("StartBlinkTime", notReadyBlinkTime);
                                }
                                line++;
                            }
                        }
                              
                        for(i=0; i<MultiplayerGame.instance.GetPlayers().Count; i++)
                        {
                            if(MultiplayerGame.instance.GetPlayers()[i].networkNum != MultiplayerGame.instance.LocalPlayerNum())
                            {
                                if(MultiplayerGame.instance.GetPlayers()[i].team==MultiplayerTeam.TeamA)
                                {
	                                playersTeamAButtons[line].gameObject.SendMessage("StartBlinkTime", notReadyBlinkTime);
                                } else {
	                                playersTeamBButtons[line].gameObject.SendMessage("StartBlinkTime", notReadyBlinkTime);
                                }
                                line++;
                            }
                        }
                    }
                    return;
                }
            }
            
            
            
            // Reached only when all players are ready and either the teams are both filled or
            // there is a single player.
            MultiplayerGame.instance.StartGame();
        }
    }
}

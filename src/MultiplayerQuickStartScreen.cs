/*
 * Builds and edits the multiplayer game configuration for a quick-start menu, then hands it to the
 * session. InitGameConfig creates the config once. It fills in the map, player count, game type,
 * LAN flag, player name and ship from PlayerPrefs and the player's data, and falls back to
 * defaults when a saved value is missing or not in the allowed lists. The UI callbacks change one
 * field each and then call UpdateItemsFromGameConfig to redraw every label. OnStartGame checks the
 * name through ReadPlayerName, saves the choices with StoreSelectedShip and passes the config to
 * the session. Most methods use gameConfig without a null check, so InitGameConfig must have run
 * first.
 */
using UnityEngine;

[System.Serializable]
public class MultiplayerQuickStartScreen : MonoBehaviour {

	public MultiplayerSession	session;


	public GameObject			selectedShipButton;
	public TextMesh				selectedShipName;

	public GameObject			playersCntPrev;
	public GameObject			playersCntNext;
	public TextMesh				playersCntValue;	

	public GameObject			gameTypePrev;
	public GameObject			gameTypeNext;
	public TextMesh				gameTypeValue;

	public CloudSave_Checkbox	lanOnlyCheckbox;

	public MUI_InputText		playerNameInput;
	/// <summary>
	/// Update reacts only when the input text differs from this value.
	/// </summary>
	public string				prevPlayerName;
	protected MultiplayerGameConfig	gameConfig;
	/// <summary>
	/// Kept beside gameConfig because the label needs the ship's own name, which
	/// gameConfig.localPlayerShip does not hold.
	/// </summary>
	protected string			shipName;

	public MultiplayerQuickStartScreen()
	{
		shipName		= string.Empty;
	}

	public virtual void Start () {
		InitGameConfig();
	}

	/// <summary>
	/// In Unity OnEnable runs before Start, so the config is created here too. Calling it again is
	/// harmless, since InitGameConfig returns once the config exists, which also means prefs are
	/// not reloaded when the screen is re-enabled.
	/// </summary>
	public virtual void OnEnable () {
		InitGameConfig();
		UpdateItemsFromGameConfig();
		
		playerNameInput.text = gameConfig.localPlayerName;
		prevPlayerName = playerNameInput.text;
	}

	public virtual void Update () {
		// The check runs only on devices with a touch keyboard. prevPlayerName is updated only
		// when a name is rejected, so an accepted edited name is checked again on every frame.
		if(playerNameInput.text != prevPlayerName && TouchScreenKeyboard.isSupported)
		{
			if(!MultiplayerSession.FilterBadWordPlayerName(playerNameInput.text))
			{
				playerNameInput.text = Trl.Get("tNetDefaultPlayerName");
				
				prevPlayerName = playerNameInput.text;
				session.ShowInappropriatePlayerNameMessage();
			}
		}
	}

	public virtual void InitGameConfig() {
		if(gameConfig != null)	// already created?
			return;
		
		gameConfig = new MultiplayerGameConfig();

		// A non-negative test map forces the map. Otherwise Random.Range on ints excludes its
		// upper bound, so the +1 makes maxMap reachable: with min 1 and max 3 it picks 1, 2 or 3.
		if(MultiplayerConfig.useTestMap >= 0)
			gameConfig.map = MultiplayerConfig.useTestMap;
		else
		gameConfig.map = Random.Range(MultiplayerConfig.minMap, (MultiplayerConfig.maxMap + 1));

		if(PlayerPrefs.HasKey("NetConfig_PlayersCount"))
		{
			gameConfig.playersCount = PlayerPrefs.GetInt("NetConfig_PlayersCount");
			int idx;
			// When no entry matches, the loop ends with idx equal to Length, which triggers the
			// default. Example: a stored 5 against an allowed list {2,4,6} leaves idx at 3, so the
			// default is used.
			for(idx = 0; idx < MultiplayerConfig.playersCount.Length; ++idx)
				if(gameConfig.playersCount == MultiplayerConfig.playersCount[idx])
					break;
			if(idx >= MultiplayerConfig.playersCount.Length)
				gameConfig.playersCount = MultiplayerConfig.defaultPlayersCount;
		}
		else
			gameConfig.playersCount = MultiplayerConfig.defaultPlayersCount;

		if(PlayerPrefs.HasKey("NetConfig_GameType"))
		{
			// The stored int is cast to the enum and checked against the allowed list in the same
			// way as the player count.
			gameConfig.gameType = (eMultiGameType) PlayerPrefs.GetInt("NetConfig_GameType");
			int idx;
			for(idx = 0; idx < MultiplayerConfig.gameTypes.Length; ++idx)
				if(gameConfig.gameType == MultiplayerConfig.gameTypes[idx])
					break;
			if(idx >= MultiplayerConfig.gameTypes.Length)
				gameConfig.gameType = MultiplayerConfig.defaultGameType;
		}
		else
			gameConfig.gameType = MultiplayerConfig.defaultGameType;

		if(PlayerPrefs.HasKey("NetConfig_OnlyLANSession"))
			gameConfig.onlyLANSession = PlayerPrefs.GetInt("NetConfig_OnlyLANSession") != 0;
		else
			gameConfig.onlyLANSession = false;

		// An empty net name means the translated default name is shown.
		if(Player.netName.Length > 0)
			gameConfig.localPlayerName = Player.netName;
		else
			gameConfig.localPlayerName = Trl.Get("tNetDefaultPlayerName");

		gameConfig.localPlayerShip = new MultiplayerShipInfo();
		Manifest[] manifests = Player.GetShipsManifestsAvailableForMultiplayer();
		int selUID		= -1;
		int selLocalIdx	= -1;
		
		if(PlayerPrefs.HasKey("NetConfig_SelectedShip"))
		{
			selUID = PlayerPrefs.GetInt("NetConfig_SelectedShip");
			for(int idx = 0; idx < manifests.Length; ++idx)
				if(manifests[idx].uid == selUID)
				{
					selLocalIdx	= idx;
					break;
				}
		}
		
		// With no valid saved ship, the first manifest is taken and an active ship overrides it.
		// For [A, B active, C] the result is 1; with none active it is 0; with no manifests it
		// stays -1.
		if(selLocalIdx < 0)
		{
			for(int idx = 0; idx < manifests.Length; ++idx)
			{
				if(selLocalIdx < 0)
					selLocalIdx = idx;
				if(manifests[idx].activeShip)
				{
					selLocalIdx = idx;
					break;
				}
			}
		}

		if(selLocalIdx >= 0)
		{
			Manifest m = manifests[ selLocalIdx ];
			
			gameConfig.localPlayerShip.type			= ShipData.Get(m.typeID).type;
			gameConfig.localPlayerShip.localIndex	= selLocalIdx;
			gameConfig.localPlayerShip.uid			= m.uid;
			gameConfig.localPlayerShip.save			= m.GetSaveString();

			shipName				= m.myName;
		}
		else
		{
			// A uid of -1 marks "no ship", and UpdateItemsFromGameConfig then blanks the name
			// label.
			gameConfig.localPlayerShip.uid			= -1;
			shipName				= string.Empty;
		}
	}

	public virtual void StoreSelectedShip() {
		if(gameConfig == null)
			return;

		PlayerPrefs.SetInt("NetConfig_PlayersCount", gameConfig.playersCount);
		PlayerPrefs.SetInt("NetConfig_GameType", (int) gameConfig.gameType);
		PlayerPrefs.SetInt("NetConfig_OnlyLANSession", gameConfig.onlyLANSession ? 1 : 0);

		// Only a positive uid is saved, so -1 or 0 keeps whatever ship was stored before.
		if(gameConfig.localPlayerShip != null && gameConfig.localPlayerShip.uid > 0)
		{
			PlayerPrefs.SetInt("NetConfig_SelectedShip", gameConfig.localPlayerShip.uid);
		}
	}

	public virtual void UpdateItemsFromGameConfig() {
		if(gameConfig.localPlayerShip.uid < 0)
			selectedShipName.text	= string.Empty;
		else
			selectedShipName.text	= shipName + " - " + Trl.Get("tShipType_" + System.Enum.GetName(typeof(eShipType), gameConfig.localPlayerShip.type));
		if(gameObject.activeSelf)
			selectedShipName.gameObject.SendMessage("TextChanged");

		// PvE shows the full count in both slots. Other types halve it with integer division, so 4
		// gives "2","2" and 5 also gives "2","2".
		if(gameConfig.gameType == eMultiGameType.eMultiGameTypePvE)
			playersCntValue.text	= Trl.GetFormat("tNetPlayerCountFormat", gameConfig.playersCount.ToString(), gameConfig.playersCount.ToString());
		else
			playersCntValue.text	= Trl.GetFormat("tNetPlayerCountFormat", (gameConfig.playersCount / 2).ToString(), (gameConfig.playersCount / 2).ToString());
		gameTypeValue.text			= Trl.Get("tNetGameType_" + System.Enum.GetName(typeof(eMultiGameType), gameConfig.gameType));
		lanOnlyCheckbox.isChecked	= gameConfig.onlyLANSession;
	} 

	public virtual void OnSelectShip() {
		session.OnSelectShip();
	}

	public virtual void OnSelectCargoShop() {
		session.OnSelectCargoShop();
	}

	public virtual bool IsShipSelected(eShipType type, int localIndex) {
		return (type == gameConfig.localPlayerShip.type && localIndex == gameConfig.localPlayerShip.localIndex);
	}

	public virtual void SetSelectedShip(bool selected, Manifest m, int idx) {
		if(!selected)
			return;

		gameConfig.localPlayerShip.type			= ShipData.Get(m.typeID).type;
		gameConfig.localPlayerShip.localIndex	= idx;
		gameConfig.localPlayerShip.uid			= m.uid;
		gameConfig.localPlayerShip.save			= m.GetSaveString();
		
		shipName				= m.myName;

		UpdateItemsFromGameConfig();
	}

	public virtual Manifest GetSelectedShipManifestForShop() {
		// A uid of 0 returns null. A negative uid is still passed to the lookup.
		if(gameConfig.localPlayerShip.uid == 0)
			return null;
		
		return Player.FindManifestByUID(gameConfig.localPlayerShip.uid);
	}

	/// <summary>
	/// A value that is not found leaves idx at Length. Then +1 wraps to 0 and -1 gives Length-1.
	/// Both ends wrap: with length 3, idx 2 plus 1 becomes 0.
	/// </summary>
	public virtual void OnScrollPlayersCount(int dir) {
		int idx;
		for(idx = 0; idx < MultiplayerConfig.playersCount.Length; ++idx)
			if(gameConfig.playersCount == MultiplayerConfig.playersCount[idx])
				break;
		
		idx += dir;
		if(idx < 0)
			idx = MultiplayerConfig.playersCount.Length - 1;
		if(idx >= MultiplayerConfig.playersCount.Length)
			idx = 0;
		
		gameConfig.playersCount	= MultiplayerConfig.playersCount[idx];
			
		UpdateItemsFromGameConfig();
	}

	public virtual void OnScrollGameType(int dir) {
		int idx;
		for(idx = 0; idx < MultiplayerConfig.gameTypes.Length; ++idx)
			if(gameConfig.gameType == MultiplayerConfig.gameTypes[idx])
				break;
		
		idx += dir;
		if(idx < 0)
			idx = MultiplayerConfig.gameTypes.Length - 1;
		if(idx >= MultiplayerConfig.gameTypes.Length)
			idx = 0;
		
		gameConfig.gameType	= MultiplayerConfig.gameTypes[idx];
		
		UpdateItemsFromGameConfig();
	}

	public virtual void OnSwitchLanOnlyGame(bool on) {
		gameConfig.onlyLANSession	= on;
		UpdateItemsFromGameConfig();
	}

	public virtual bool ReadPlayerName() {
		string pName	= playerNameInput.text;
		// The name is cut to 16 characters before it is filtered.
		if(pName.Length > 16)
			pName	= pName.Substring(0, 16);
		
		if(!MultiplayerSession.FilterBadWordPlayerName(pName))
		{
			playerNameInput.text = Trl.Get("tNetDefaultPlayerName");
			return false;
		}

		// Typing the default name stores an empty net name, so the default stays translated. An
		// empty input still gets the default name in the config.
		string	newName	= pName == Trl.Get("tNetDefaultPlayerName") ? string.Empty : pName;
		if(newName != Player.netName)
			Player.SetNetName(newName);

		if(pName.Length == 0)
			pName	= Trl.Get("tNetDefaultPlayerName");
		
		gameConfig.localPlayerName = pName;
		return true;
	}

	public virtual void OnStartGame() {
		// For a rejected name, ReadPlayerName has already reset the text, and nothing is saved or
		// started.
		if(!ReadPlayerName())
			session.ShowInappropriatePlayerNameMessage();
		else
		{
			StoreSelectedShip();
			session.QuickStartGame(gameConfig);
		}
	}

	public virtual void OnBack() {
		session.OnBackFromQuickStartScreen();
	}

}

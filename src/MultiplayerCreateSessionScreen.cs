/*
 * Runs a screen for setting up a multiplayer session with five settings: map, player cap, ship
 * cap, max ship type and game type. Each setting has a prev/next button pair and a TextMesh label.
 * OnEnable loads defaults, overrides them with any values saved in PlayerPrefs (clamped into
 * range), and refreshes the display. Each scroll handler clamps its new value and calls
 * UpdateItems, which greys out buttons at the range ends and fills in the labels. OnCreateSession
 * saves the settings and passes the resolved values to the session.
 */
using System;
using UnityEngine;

[Serializable]
public class MultiplayerCreateSessionScreen : MonoBehaviour
{
    /// <summary>
    /// Receives the create request and the back navigation from this screen.
    /// </summary>
    public MultiplayerSession session;

    public GameObject mapPrev;
    public GameObject mapNext;
    public TextMesh mapValue;

    public GameObject maxPlayersCntPrev;
    public GameObject maxPlayersCntNext;
    public TextMesh maxPlayersCntValue;

    public GameObject maxShipsCntPrev;
    public GameObject maxShipsCntNext;
    public TextMesh maxShipsCntValue;

    public GameObject maxShipTypePrev;
    public GameObject maxShipTypeNext;
    public TextMesh maxShipTypeValue;

    public GameObject gameTypePrev;
    public GameObject gameTypeNext;
    public TextMesh gameTypeValue;

    /// <summary>
    /// NonSerialized, so Unity keeps no stored value for these fields; OnEnable rebuilds them from
    /// defaults and PlayerPrefs each time the screen is shown.
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public int map;

    [NonSerialized]
    [HideInInspector]
    public int maxPlayersCount;

    [NonSerialized]
    [HideInInspector]
    public int maxShipsCount;

    /// <summary>
    /// This and gameTypeIndex are positions in the MultiplayerConfig arrays, not the enum values
    /// themselves. They are turned into values only in UpdateItems and OnCreateSession.
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public int maxShipTypeIndex;

    [NonSerialized]
    [HideInInspector]
    public int gameTypeIndex;

    /// <summary>
    /// The counts start at their minimums here, but OnEnable replaces them through ResetToDefault
    /// before anything is shown.
    /// </summary>
    public MultiplayerCreateSessionScreen()
    {
        map = MultiplayerConfig.defaultMap;
        maxPlayersCount = MultiplayerConfig.minPlayersCount;
        maxShipsCount = MultiplayerConfig.minShipsCount;
    }

    public virtual void Start()
    {
    }

    public virtual void ResetToDefault()
    {
        map = MultiplayerConfig.defaultMap;
        maxPlayersCount = MultiplayerConfig.defaultPlayersCount;
        maxShipsCount = MultiplayerConfig.defaultShipsCount;

        // Index 0 is the fallback if defaultMaxShipType is not found in the array.
        maxShipTypeIndex = 0;

        var shipTypeSlot = 0;

        for (; shipTypeSlot < MultiplayerConfig.maxShipTypes.Length; ++shipTypeSlot)
        {
            if (MultiplayerConfig.defaultMaxShipType == MultiplayerConfig.maxShipTypes[shipTypeSlot])
            {
                maxShipTypeIndex = shipTypeSlot;
                break;
            }
        }

        gameTypeIndex = 0;

        var gameTypeSlot = 0;

        for (; gameTypeSlot < MultiplayerConfig.gameTypes.Length; ++gameTypeSlot)
        {
            if (MultiplayerConfig.defaultGameType == MultiplayerConfig.gameTypes[gameTypeSlot])
            {
                gameTypeIndex = gameTypeSlot;
                break;
            }
        }

        // Saved values take priority over the defaults above. Clamping keeps a stale or
        // out-of-range stored value usable: for example, a saved index larger than the array's
        // last position becomes Length - 1.
        if (PlayerPrefs.HasKey("Net_Config_Map")) map = Mathf.Clamp(PlayerPrefs.GetInt("Net_Config_Map"), MultiplayerConfig.minMap, MultiplayerConfig.maxMap);
        if (PlayerPrefs.HasKey("Net_Config_MaxPlayers")) maxPlayersCount = Mathf.Clamp(PlayerPrefs.GetInt("Net_Config_MaxPlayers"), MultiplayerConfig.minPlayersCount, MultiplayerConfig.maxPlayersCount);
        if (PlayerPrefs.HasKey("Net_Config_MaxShips")) maxShipsCount = Mathf.Clamp(PlayerPrefs.GetInt("Net_Config_MaxShips"), MultiplayerConfig.minShipsCount, MultiplayerConfig.maxShipsCount);
        if (PlayerPrefs.HasKey("Net_Config_MaxShipType")) maxShipTypeIndex = Mathf.Clamp(PlayerPrefs.GetInt("Net_Config_MaxShipType"), 0, MultiplayerConfig.maxShipTypes.Length - 1);
        if (PlayerPrefs.HasKey("Net_Config_GameType")) gameTypeIndex = Mathf.Clamp(PlayerPrefs.GetInt("Net_Config_GameType"), 0, MultiplayerConfig.gameTypes.Length - 1);
    }

    /// <summary>
    /// The ship type and game type are saved as array indexes, so reordering those config arrays
    /// changes what a saved value selects.
    /// </summary>
    public virtual void SaveConfig()
    {
        PlayerPrefs.SetInt("Net_Config_Map", map);
        PlayerPrefs.SetInt("Net_Config_MaxPlayers", maxPlayersCount);
        PlayerPrefs.SetInt("Net_Config_MaxShips", maxShipsCount);
        PlayerPrefs.SetInt("Net_Config_MaxShipType", maxShipTypeIndex);
        PlayerPrefs.SetInt("Net_Config_GameType", gameTypeIndex);
    }

    public virtual void OnEnable()
    {
        // The reset must come first so that UpdateItems shows the loaded values.
        ResetToDefault();
        UpdateItems();
    }

    public virtual void Update()
    {
    }

    public virtual void UpdateItems()
    {
        // A button is disabled at its range end: with map equal to minMap, only Next stays
        // enabled. DontRequireReceiver lets an object without a SetEnabled handler ignore the
        // message.
        mapPrev.SendMessage("SetEnabled", map > MultiplayerConfig.minMap, SendMessageOptions.DontRequireReceiver);
        mapNext.SendMessage("SetEnabled", map < MultiplayerConfig.maxMap, SendMessageOptions.DontRequireReceiver);

        // The label key is built from the number, so map 2 looks up "tNetMap_2".
        mapValue.text = Trl.Get("tNetMap_" + map);

        maxPlayersCntPrev.SendMessage("SetEnabled", maxPlayersCount > MultiplayerConfig.minPlayersCount, SendMessageOptions.DontRequireReceiver);
        maxPlayersCntNext.SendMessage("SetEnabled", maxPlayersCount < MultiplayerConfig.maxPlayersCount, SendMessageOptions.DontRequireReceiver);

        maxPlayersCntValue.text = "" + maxPlayersCount;

        maxShipsCntPrev.SendMessage("SetEnabled", maxShipsCount > MultiplayerConfig.minShipsCount, SendMessageOptions.DontRequireReceiver);
        maxShipsCntNext.SendMessage("SetEnabled", maxShipsCount < MultiplayerConfig.maxShipsCount, SendMessageOptions.DontRequireReceiver);

        maxShipsCntValue.text = "" + maxShipsCount;

        maxShipTypePrev.SendMessage("SetEnabled", maxShipTypeIndex > 0, SendMessageOptions.DontRequireReceiver);
        maxShipTypeNext.SendMessage("SetEnabled", maxShipTypeIndex < MultiplayerConfig.maxShipTypes.Length - 1,
            SendMessageOptions.DontRequireReceiver);

        // The label key uses the enum member's name, "tShipType_" followed by the name of the
        // selected eShipType.
        maxShipTypeValue.text =
            Trl.Get(
                "tShipType_" +
                Enum.GetName(typeof(eShipType), MultiplayerConfig.maxShipTypes[maxShipTypeIndex]));

        gameTypePrev.SendMessage("SetEnabled", gameTypeIndex > 0, SendMessageOptions.DontRequireReceiver);
        gameTypeNext.SendMessage("SetEnabled", gameTypeIndex < MultiplayerConfig.gameTypes.Length - 1, SendMessageOptions.DontRequireReceiver);

        gameTypeValue.text =
            Trl.Get(
                "tNetGameType_" +
                Enum.GetName(typeof(eMultiGameType), MultiplayerConfig.gameTypes[gameTypeIndex]));
    }

    /// <summary>
    /// val is added as a step and the result is clamped, so scrolling past either end leaves the
    /// value at that end.
    /// </summary>
    public virtual void OnScrollMap(int val)
    {
        map = Mathf.Clamp(map + val, MultiplayerConfig.minMap, MultiplayerConfig.maxMap);

        UpdateItems();
    }

    public virtual void OnScrollMaxPlayers(int val)
    {
        maxPlayersCount = Mathf.Clamp(maxPlayersCount + val, MultiplayerConfig.minPlayersCount, MultiplayerConfig.maxPlayersCount);

        UpdateItems();
    }

    public virtual void OnScrollMaxShips(int val)
    {
        maxShipsCount = Mathf.Clamp(maxShipsCount + val, MultiplayerConfig.minShipsCount, MultiplayerConfig.maxShipsCount);

        UpdateItems();
    }

    /// <summary>
    /// Clamping to Length - 1 keeps the index valid for the array lookups in UpdateItems and
    /// OnCreateSession.
    /// </summary>
    public virtual void OnScrollMaxShipType(int val)
    {
        maxShipTypeIndex = Mathf.Clamp(maxShipTypeIndex + val, 0, MultiplayerConfig.maxShipTypes.Length - 1);

        UpdateItems();
    }

    public virtual void OnScrollGameType(int val)
    {
        gameTypeIndex = Mathf.Clamp(gameTypeIndex + val, 0, MultiplayerConfig.gameTypes.Length - 1);

        UpdateItems();
    }

    /// <summary>
    /// The settings are saved before the session is created, so the next visit to this screen
    /// starts with the same choices.
    /// </summary>
    public virtual void OnCreateSession()
    {
        SaveConfig();

        // The stored indexes are mapped back to the actual ship type and game type values here.
        session.CreateSession(map, maxPlayersCount, maxShipsCount, MultiplayerConfig.maxShipTypes[maxShipTypeIndex],
            MultiplayerConfig.gameTypes[gameTypeIndex], false);
    }

    /// <summary>
    /// Leaving the screen is handed to the session object; nothing is saved on this path.
    /// </summary>
    public virtual void OnBack()
    {
        session.OnBackFromCreateSessionScreen();
    }

    public virtual void Main()
    {
    }
}

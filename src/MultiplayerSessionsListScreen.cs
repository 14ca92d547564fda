/*
 * Shows a scrolling window of joinable sessions taken from the list that
 * MultiplayerSession.instance returns. FillHostsFromMasterServer copies the sessions that still
 * have free player slots into hosts, and FillHosts draws them into a fixed set of line clones.
 * InitLines builds those clones once, starting at firstHostIndex. Update polls the source list and
 * refills the window when its count changes. StepScroll then turns drag or held-button input into
 * whole-line steps through ScrollLines. Clicks map a line slot back to a host and ask session to
 * join it.
 */
using System;
using Boo.Lang.Runtime;
using HomeNet;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class MultiplayerSessionsListScreen :MonoBehaviour
{
	public MultiplayerSession session;
	public GameObject firstLine;
	public GameObject nextLine;
	/// <summary>
	/// Number of line clones InitLines builds, so at most this many hosts are visible at once.
	/// </summary>
	public int maxLinesCount = 8;
	public float scrollSpeed = 5f;
	public bool scaleScrollSpeed;
	public GameObject buttonScrollUp;
	public GameObject buttonScrollDown;
	public GameObject infoNoSession;
	public GameObject buttonSearchAgain;
	internal virtual void  Start()
	{
	}
	
	internal virtual void  OnEnable()
	{
		FillHostsFromMasterServer();
		DebugLogHosts();
		FillHosts(0);
	}
	
	internal virtual void  Update()
	{
		var lastHostsFromMaster = MultiplayerSession.instance.GetListHostsFromMaster();
		// Only a change in the raw entry count, full sessions included, triggers a refresh.
		if (lastHostsFromMaster != null && lastHostsFromMaster.Count != lastHostsFromMasterCount) {
			InitLines();
			// Measured before refetching, so the check below can see whether hidden hosts below
			// the window are new.
			var lastHostsExists = firstHostIndex + (((lines) != null
				? lines.Count
				: 0)) < (((hosts) != null
				? hosts.Count
				: 0));
			FillHostsFromMasterServer();
			var hostsExists = firstHostIndex + (((lines) != null
				? lines.Count
				: 0)) < (((hosts) != null
				? hosts.Count
				: 0));
			// Shows the down button when new hidden hosts appear below the window; the visible
			// lines are then refilled, so a line joins the host it shows.
			if (hostsExists && !lastHostsExists) {
				buttonScrollDown.SetActive(true);
				buttonScrollDown.SendMessage("SetEnabled", firstHostIndex + lines.Count < hosts.Count, SendMessageOptions.DontRequireReceiver);
			}
			FillHosts(firstHostIndex);
		}
		// Runs every frame, whether or not the list changed.
		StepScroll();
	}

	/// <summary>
	/// Counts every source entry, so it can differ from hosts.Count.
	/// </summary>
	private int lastHostsFromMasterCount;
	public virtual void  InitLines()
	{
		// Clones are built only once per component; later calls keep the existing lines.
		if (lines != null)
			return;
		lines = new System.Collections.Generic.List<MultiplayerSessionLine>();
		var o = new Vector3();
		// Line spacing is the vertical gap from firstLine's host text to nextLine. For example,
		// host text at 0.1 and nextLine at -0.3 give y = -0.4 and lineSize = 0.4.
		var y = nextLine.transform.position.y - firstLine.GetComponent<MultiplayerSessionLine>().host.gameObject.transform.position.y;
		lineSize = Mathf.Abs(y);
		GameObject go = null;
		for (var i = 0; i < maxLinesCount; i++) {
			
			// Clone i sits at firstLine's position plus i times y.
			go = (GameObject) Instantiate(firstLine, firstLine.transform.position + o, firstLine.transform.rotation);
			go.transform.parent = firstLine.transform.parent;
			go.transform.localScale = firstLine.transform.localScale;
			var ml = go.GetComponent<MultiplayerSessionLine>();
			ml.gameObject.SendMessage("MUI_SetParam", i);
			ml.gameObject.SetActive(false);
			lines.Add(ml);
			o.y += y;
		}

		// The template keeps no click function or collider and is hidden, so only the clones take
		// input.
		firstLine.SendMessage("MUI_SetFunction", string.Empty);
		Destroy(firstLine.GetComponent<BoxCollider>());
		firstLine.SetActive(false);
		nextLine.SetActive(false);
	}
	
	private int firstHostIndex;
	/// <summary>
	/// Holds only sessions with playersCount below maxPlayersCount.
	/// </summary>
	private System.Collections.Generic.List<NetSessionInfo> hosts = new System.Collections.Generic.List<NetSessionInfo>();
	public virtual void  FillHosts(int firstIndex)
	{
		var i = default(int);
		InitLines();
		
		firstHostIndex = firstIndex;
		if (firstHostIndex < 0)
			firstHostIndex = 0;
		// Clamps the start so the window never ends with blank lines. With 10 hosts and 8 lines, a
		// request for 5 becomes 2, showing hosts 2 to 9. With 3 hosts the start becomes 0.
		if (hosts.Count - firstHostIndex < lines.Count) firstHostIndex = Mathf.Max(hosts.Count - lines.Count, 0);
		
		for (i = 0; i < lines.Count; ++i)
			if (firstHostIndex + i >= hosts.Count) 
				lines[i].gameObject.SetActive(false);
			else if (hosts[firstHostIndex + i].customParams.Length < 2) {
				// customParams[0] is the shown host name and customParams[1] is the comma list, so
				// a host with fewer than two entries gets a hidden line.
				Debug.LogError("Invalid customParams in host");
				lines[i].gameObject.SetActive(false);
				continue;
			} else {
				var mapName = Trl.Get("tNetSessionsLabelMap");
				var gameTypeName = Trl.Get("tNetSessionsLabelGameType");
				var playersCountName = Trl.Get("tNetSessionsLabelPlayers");
				var maxShipsCountName = Trl.Get("tNetSessionsLabelShips");
				var maxShipTypeName = Trl.Get("tNetSessionsLabelMaxShipType");
				lines[i].host.text = Trl.Get("tNetSessionsLabelHostName") + " " + hosts[firstHostIndex + i].customParams[0];
				// Fields used are 0 map index, 2 ship count shown as is, 3 ship type and 4 game
				// type, so the indexing expects at least five fields.
				var sessionParams = hosts[firstHostIndex + i].customParams[1].Split(","[0]);
				var mapIdx = UnityBuiltins.parseInt(sessionParams[0]);
				var gameType = ((eMultiGameType) UnityBuiltins.parseInt(sessionParams[4]));
				var shipType = ((eShipType) UnityBuiltins.parseInt(sessionParams[3]));
				lines[i].map.text = mapName + " " + Trl.Get("tNetMap_" + mapIdx);
				lines[i].gameType.text = gameTypeName + " " + Trl.Get("tNetGameType_" + Enum.GetName(typeof(eMultiGameType), gameType));
				lines[i].playerCount.text = playersCountName + " " + (hosts[firstHostIndex + i].playersCount) + "/" + (hosts[firstHostIndex + i].maxPlayersCount);
				lines[i].maxShipsCount.text = maxShipsCountName + " " + sessionParams[2];
				lines[i].maxShipType.text = maxShipTypeName + " " + Trl.Get("tShipType_" + Enum.GetName(typeof(eShipType), shipType));
				lines[i].gameObject.SetActive(true);
			}
		// Scroll buttons appear only when hosts outnumber lines. Up is enabled when firstHostIndex
		// is above 0, and down is enabled when rows remain below the window.
		var vis = hosts.Count > lines.Count;
		if (vis) {
			buttonScrollUp.SetActive(true);
			buttonScrollUp.SendMessage("SetEnabled", firstHostIndex > 0, SendMessageOptions.DontRequireReceiver);
			buttonScrollDown.SetActive(true);
			buttonScrollDown.SendMessage("SetEnabled", firstHostIndex + (((lines) != null
				? lines.Count
				: 0)) < (((hosts) != null
				? hosts.Count
				: 0)), SendMessageOptions.DontRequireReceiver);
		} else {
			buttonScrollUp.SetActive(false);
			buttonScrollDown.SetActive(false);
		}
		// An empty list shows the no-session notice and the search-again button; both objects are
		// optional.
		if (hosts.Count > 0) {
			if (infoNoSession)
				infoNoSession.SetActive(false);
			if (buttonSearchAgain)
				buttonSearchAgain.SetActive(false);
		} else {
			if (infoNoSession)
				infoNoSession.SetActive(true);
			if (buttonSearchAgain)
				buttonSearchAgain.SetActive(true);
		}
	}

	/// <summary>
	/// Carries scroll distance across frames and is cleared on any frame without input.
	/// </summary>
	float scrollSum;
	public virtual void  StepScroll()
	{
		var offset = 0f;
		if (MUI_Input.drag)
			offset = MUI_Input.vDrag.y;
		var buttonDown = new BoolRef();
		buttonDown.val = false;
		buttonScrollUp.SendMessage("IsDown", buttonDown, SendMessageOptions.DontRequireReceiver);
		if (buttonDown.val) {
			// Zero means not held, and the first held frame stores Time.time. Holding a button
			// scrolls only after 0.2 s. The down check runs last, so it wins if both buttons are
			// held.
			if (scrollUpPressTime == 0.0f)
				scrollUpPressTime = Time.time;
			if (Time.time - scrollUpPressTime > 0.2f)
				offset = -scrollSpeed * Time.deltaTime * 15;
		} else
			scrollUpPressTime = 0.0f;
		buttonDown.val = false;
		buttonScrollDown.SendMessage("IsDown", buttonDown, SendMessageOptions.DontRequireReceiver);
		if (buttonDown.val) {
			if (scrollDownPressTime == 0.0f)
				scrollDownPressTime = Time.time;
			if (Time.time - scrollDownPressTime > 0.2f)
				offset = scrollSpeed * Time.deltaTime * 15;
		} else
			scrollDownPressTime = 0.0f;
		if (offset == 0f) {
			scrollSum = 0;
			return;
		}
		var scale = 1.0f;
		if (scaleScrollSpeed)
			scale = 1.0f / MUI_data.scale;
		// scrollSpeed also enters the button offset, so it is applied twice there. With
		// scrollSpeed 5, deltaTime 0.02 and scale 1, the button adds 5*0.02*15*5/1080, about
		// 0.0069, per frame.
		scrollSum += offset * scale * scrollSpeed / Screen.height;
		if (Mathf.Abs(scrollSum) <= lineSize)
			return;
		// A pressed line gets Up and is released before the refill, because it will then show a
		// different host.
		if (MUI_Input.MUIObject) {
			for (var li = 0; li < lines.Count; li++)
				if (MUI_Input.MUIObject == lines[li].gameObject)
				{
					MUI_Input.MUIObject.SendMessage("Up", SendMessageOptions.DontRequireReceiver);
					MUI_Input.MUIObject = null;
					break;
				}
		}
		// At most one line moves per frame, and any excess stays in scrollSum.
		if (scrollSum < 0) {
			scrollSum += lineSize;
			ScrollLines(-1);
		}
		else {
			scrollSum -= lineSize;
			ScrollLines(1);
		}
	}
	
	private float lineSize;
	private float scrollUpPressTime;
	private float scrollDownPressTime;
	System.Collections.Generic.List<MultiplayerSessionLine> lines;
	/// <summary>
	/// Applies the same clamping as FillHosts and redraws only if the start actually moves, so
	/// scrolling past either end does nothing.
	/// </summary>
	public virtual void  ScrollLines(int count)
	{
		var val = firstHostIndex + count;
		if (val < 0)
			val = 0;
		if (hosts.Count - val < lines.Count) val = Mathf.Max(hosts.Count - lines.Count, 0);
		if (val != firstHostIndex)
			FillHosts(val);
	}
	
	public virtual void  DebugLogHosts()
	{
		for (var i = 0; i < hosts.Count; i++) {
			DevConsole.Log("Host: address=" + hosts[i].hostAddress + " gameName=" + (((hosts[i].customParams.Length > 0) ? hosts[i].customParams[0] : string.Empty)) + " comment=" + (((hosts[i].customParams.Length > 1) ? hosts[i].customParams[1] : string.Empty)));
		}
	}
	
	public virtual void  FillHostsFromMasterServer()
	{
		// Without a MultiplayerSession instance, hosts keeps its previous contents.
		if (!MultiplayerSession.instance)
			return;
		var hostsBuf = MultiplayerSession.instance.GetListHostsFromMaster();
		lastHostsFromMasterCount = hostsBuf == null ? 0 : hostsBuf.Count;
		hosts.Clear();
		for (var i = 0; i < ((hostsBuf == null) ? 0 : hostsBuf.Count); i++)
			if (hostsBuf[i].playersCount < hostsBuf[i].maxPlayersCount)
				hosts.Add(hostsBuf[i]);
	}
	
	public virtual void  OnClickLine(int idx)
	{
		// idx is a window slot, so adding firstHostIndex gives the host index; out-of-range values
		// are ignored.
		idx += firstHostIndex;
		if (idx < 0 || idx >= hosts.Count)
			return;
		session.JoinToSession(hosts[idx]);
	}
	
	public virtual void  OnSearchAgain()
	{
		if (MultiplayerSession.instance)
			MultiplayerSession.instance.OnJoinSession();
	}
	
	public virtual void  OnBack()
	{
		session.OnBackFromSessionListScreen();
	}
}

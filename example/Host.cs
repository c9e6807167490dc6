// The example program's host: it plays the Unity player's part (loads the levels, runs the frames, takes a player's input) and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds whichever of the menu or the match the last level load built; Engine.sceneLoader calls
/// Build on every load, so these fields are replaced whenever a command ends up loading a level.
/// </summary>
public class Host
{
	public MainMenu menu;			//the menu, on level 0
	public Cards_GameUI ui;			//the match's screen, on levels 1 and 2
	
	public Host (int? _seed)
	{
		// Without a seed, Random keeps its unseeded default generator, so deals differ from run to
		// run.
		if (_seed.HasValue) UnityEngine.Random.InitState(_seed.Value);
		Time.timeScale = 1;
		// The loader must be set before Engine.Load(0), because Load calls it to build level 0;
		// level loads requested later during a frame reach Build through it too.
		Engine.sceneLoader = Build;
		Engine.Load(0);
		// Lets Start methods and whatever they Invoke settle before the first screen is printed.
		Run(0);
	}
	
	/// <summary>
	/// Null on level 0, where Build leaves ui null; the implicit bool conversion also treats a
	/// destroyed ui as absent.
	/// </summary>
	public Cards_GameLogic game { get { return ui ? ui.game : null; } }
	
	private void Build (int _level)
	{
		// Exactly one of menu and ui is set: level 0 gives the menu, level 1 a match with the
		// computer opponent, and any other level a two-player match.
		menu = _level == 0 ? Scenes.BuildMenu() : null;
		ui = _level == 0 ? null : Scenes.BuildMatch(_level == 1);
	}
	
	//does what a player would for one typed line, lets the frames run and returns the screen
	public string Command (string _line)
	{
		// Repeated spaces are dropped, so an empty line gives the verb "", which falls through to
		// unknown command.
		string[] _words = _line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string _verb = _words.Length > 0 ? _words[0] : "";
		int _number = 0;
		// _number stays 0 when there is no second word, so "pick" alone picks slot 0 and "wait"
		// alone adds no extra time; words after the second are ignored.
		if (_words.Length > 1 && !int.TryParse(_words[1], out _number)) return "not a number: " + _words[1] + "\n";
		
		// The range check comes before the menu check, so "play 5" on a match level reports no
		// level rather than no menu.
		if (_verb == "play" && (_number < 0 || _number > 2)) return "no level " + _number + "\n";
		else if (_verb == "play" && menu) menu.LoadLevel(_number);
		else if (_verb == "play") return "no menu on this level\n";
		else if (_verb == "wait") Run(_number);
		else if (!ui && Array.IndexOf(new[] { "draw", "take", "rclick", "enter", "pick", "esc", "pause", "restart", "menu" }, _verb) >= 0) return "no match on this level\n";
		else if (_verb == "draw") ui.Manual_DrawCard();
		else if (_verb == "take") ui.Manual_Take();
		else if (_verb == "rclick") Input.Click(1, Input.mousePosition);
		else if (_verb == "enter") Input.Press(KeyCode.Return);
		else if (_verb == "esc") Input.Press(KeyCode.Escape);
		else if (_verb == "pause") ui.Pause();
		else if (_verb == "restart") ui.Restart();
		else if (_verb == "menu") ui.LoadLevel(0);
		else if (_verb == "pick")
		{
			// game is non-null here, because the ui check above has already returned on the menu
			// level.
			Transform _slot = Slot(game.playerTurn ? ui.enemyCards : ui.playerCards, _number);	//the row the current player steals from
			if (_slot == null) return "no slot " + _number + "\n";
			// The click goes to the slot's rect centre in screen pixels; Input keeps it for the
			// next frame only.
			Input.Click(0, (_slot as RectTransform).position);
		}
		else return "unknown command: " + _line.Trim() + "\n";
		// Each accepted command ends here, so the input set above is read in the first of these
		// frames and cleared at its end.
		Run(0);
		return Screen();
	}
	
	//runs _seconds of frames, then frames until nothing has been due for a second, the game is paused, or 120 s have passed
	public void Run (float _seconds)
	{
		// _seconds * 60 frames of 1/60 s each, e.g. "wait 2" runs 120 frames before the settle
		// loop starts.
		for (int i = 0; i < _seconds * 60; i++) Engine.Frame();
		int _idle = 0;
		// Settling ends after 60 frames in a row with no pending Invoke, or at the 7200-frame cap;
		// running coroutines do not count as pending.
		for (int i = 0; i < 120 * 60 && _idle < 60; i++)
		{
			Engine.Frame();
			// At timeScale 0 game time stops, so a pending Invoke never comes due and the loop
			// would otherwise run all 7200 frames.
			if (Time.timeScale <= 0) break;
			_idle = Engine.invokePending ? 0 : _idle + 1;
		}
	}
	
	private static Transform Slot (Transform _row, int _index)
	{
		// Slots are matched by the SuitSlot_ name that GenerateSlots gives; an index past the last
		// slot gives null.
		for (int i = 0; i < _row.childCount; i++)
			if (_row.GetChild(i).gameObject.name == "SuitSlot_" + _index) return _row.GetChild(i);
		return null;
	}
	
	public string Screen ()
	{
		StringBuilder _screen = new StringBuilder();
		_screen.AppendLine("-- level " + Application.loadedLevel + " --");
		// On level 0 only the two toggles are printed.
		if (menu)
		{
			_screen.AppendLine("music " + (menu.musicToggleUI.isOn ? "on" : "off") + ", sound " + (menu.soundToggleUI.isOn ? "on" : "off"));
			return _screen.ToString();
		}
		if (ui.messageUI.gameObject.activeSelf) _screen.AppendLine("message: " + ui.messageUI.text);
		// enemyAI picks the labels: against the computer the rows read opponent and player, in a
		// two-player match player 2 and player 1; "<- pick" marks each row whose Outline is
		// enabled.
		_screen.AppendLine((game.enemyAI ? "opponent: " : "player 2: ") + Row(game.enemyCards) + (ui.enemyCards.GetComponent<Outline>().enabled ? "  <- pick" : ""));
		_screen.AppendLine((game.enemyAI ? "player:   " : "player 1: ") + Row(game.playerCards) + (ui.playerCards.GetComponent<Outline>().enabled ? "  <- pick" : ""));
		List<string> _pool = new List<string>();
		// Only the first inPool entries are read, also bounded by the array length, and null
		// entries are skipped; a negative suit marks a special card, which is printed as its
		// SpecialCardType name.
		for (int i = 0; i < game.inPool && i < game.poolCards.Length; i++)
			if (game.poolCards[i] != null) _pool.Add(game.poolCards[i].suit < 0 ? ((SpecialCardType) (-game.poolCards[i].suit)).ToString() : game.poolCards[i].suit + ":" + game.poolCards[i].nominal);
		_screen.AppendLine("pool:     " + string.Join("  ", _pool));
		_screen.AppendLine("score " + ui.playerScoreUI.text + " : " + ui.enemyScoreUI.text + "  pool " + ui.poolScoreUI.text + "  remaining " + ui.remainCardsUI.text + "  rounds won " + ui.winScoreUI.text + " : " + ui.loseScoreUI.text);
		// Line breaks in a panel's text print as " / "; [button] shows when the panel's first
		// child is active, which Dialog makes the button.
		foreach (GameObject _panel in new[] { ui.winPanel, ui.losePanel, ui.pausePanel })
			if (_panel.activeSelf) _screen.AppendLine("panel " + _panel.name + ": " + _panel.GetComponent<Text>().text.Replace("\n", " / ") + (_panel.transform.GetChild(0).gameObject.activeSelf ? " [button]" : ""));
		_screen.AppendLine("TAKE " + (ui.takeButton.gameObject.activeSelf ? "shown" : "hidden") + ", music " + (ui.musicToggleUI.isOn ? "on" : "off") + ", sound " + (ui.soundToggleUI.isOn ? "on" : "off"));
		return _screen.ToString();
	}
	
	//each slot's top card as suit:nominal, with how many cards lie under it
	private static string Row (List<Card>[] _slots)
	{
		List<string> _row = new List<string>();
		for (int i = 0; i < _slots.Length; i++)
			_row.Add(_slots[i].Count == 0 ? i + ":-" : i + ":" + _slots[i][0].nominal + (_slots[i].Count > 1 ? "(+" + (_slots[i].Count - 1) + ")" : ""));
		return string.Join("  ", _row);
	}
}

// The levels the scripts load, built in code as the Unity editor would have saved them: 0 the menu, 1 a match against the computer, 2 a match of two players. Missing art is a blank placeholder.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	public static MainMenu BuildMenu ()
	{
		MainMenu _menu = new GameObject("Menu").AddComponent<MainMenu>();
		_menu.audioManager = AudioManager(_menu.gameObject);
		_menu.musicToggleUI = new GameObject("MusicToggle").AddComponent<Toggle>();
		_menu.soundToggleUI = new GameObject("SoundToggle").AddComponent<Toggle>();
		return _menu;
	}
	
	//a match; without the computer opponent it is a match of two players. The generator has built the table when it returns, as the editor's generate step does
	public static Cards_GameUI BuildMatch (bool _enemy)
	{
		RectTransform _root = Panel("Canvas", null, 0, 0, 0, 0);
		_root.offsetMax = new Vector2(800, 600);
		
		GameObject _object = new GameObject("Game");
		Cards_GameLogic _game = _object.AddComponent<Cards_GameLogic>();
		_game.winTotalScore = 3;
		_game.deckCards = new System.Collections.Generic.List<Card>();		//the empty list Unity's saved scene holds
		
		Cards_Generator _generator = _object.AddComponent<Cards_Generator>();
		_generator.suits = new Suit[] { new Suit { color = Color.red }, new Suit { color = Color.green }, new Suit { color = Color.yellow }, new Suit { color = new Color(0, 0, 1) } };
		_generator.specialCards = new SpecialCardInfo[] { Special(SpecialCardType.Fail), Special(SpecialCardType.StealCard), Special(SpecialCardType.StealToPool) };
		_generator.cardCover = new Sprite();
		_generator.enemyPanel = Panel("EnemyPanel", _root, 0, 0.7f, 1, 1);
		_generator.poolPanel = Panel("PoolPanel", _root, 0, 0.35f, 1, 0.65f);
		_generator.playerPanel = Panel("PlayerPanel", _root, 0, 0, 1, 0.3f);
		_generator.controlPanel = Panel("ControlPanel", _generator.poolPanel, 0, 0, 1, 1);
		_generator.slotPrefab = Prefab("Slot", typeof(Image));
		_generator.slotPrefab.offsetMax = new Vector2(100, 140);
		_generator.cardPrefab = Prefab("Card", typeof(Image), typeof(Text));
		_generator.specialCardPrefab = Prefab("SpecialCard", typeof(Image));
		
		Cards_GameUI _ui = _object.AddComponent<Cards_GameUI>();
		_ui.game = _game;
		_ui.audioManager = AudioManager(_object);
		_ui.playerCards = _generator.playerPanel;
		_ui.enemyCards = _generator.enemyPanel;
		_ui.takeButton = Panel("TakeButton", _generator.controlPanel, 0, 0, 1, 0.5f).gameObject.AddComponent<Button>();
		_ui.musicToggleUI = Panel("MusicToggle", _root, 0, 0, 0, 0).gameObject.AddComponent<Toggle>();
		_ui.soundToggleUI = Panel("SoundToggle", _root, 0, 0, 0, 0).gameObject.AddComponent<Toggle>();
		_ui.winPanel = Dialog("WinPanel", _root);
		_ui.losePanel = Dialog("LosePanel", _root);
		_ui.pausePanel = Dialog("PausePanel", _root);
		_ui.pausePanel.GetComponent<Text>().text = "PAUSE";
		_ui.losePanel.GetComponent<Text>().text = "YOU LOSE";
		_ui.messageUI = Label("Message", _root);
		_ui.playerScoreUI = Label("PlayerScore", _root);
		_ui.enemyScoreUI = Label("EnemyScore", _root);
		_ui.poolScoreUI = Label("PoolScore", _root);
		_ui.remainCardsUI = Label("RemainCards", _root);
		_ui.winScoreUI = Label("WinScore", _root);
		_ui.loseScoreUI = Label("LoseScore", _root);
		
		if (_enemy)
		{
			_game.enemyAI = _object.AddComponent<Cards_EnemyAI>();
			_game.enemyAI.randomness = 0.2f;
			_game.enemyAI.riskFactor = 5;
		}
		
		_generator.Generate();
		return _ui;
	}
	
	private static SimpleAudioManager AudioManager (GameObject _object)
	{
		SimpleAudioManager _audio = _object.AddComponent<SimpleAudioManager>();
		foreach (System.Reflection.FieldInfo _field in typeof(SimpleAudioManager).GetFields())
			if (_field.FieldType == typeof(AudioClip)) _field.SetValue(_audio, new AudioClip { name = _field.Name });	//blank clip named after its field
		return _audio;
	}
	
	private static SpecialCardInfo Special (SpecialCardType _type)
	{
		return new SpecialCardInfo { caption = _type.ToString(), type = _type, quantity = 2 };
	}
	
	private static RectTransform Panel (string _name, Transform _parent, float _xMin, float _yMin, float _xMax, float _yMax)
	{
		RectTransform _panel = (RectTransform) new GameObject(_name).transform;
		_panel.SetParent(_parent);
		_panel.anchorMin = new Vector2(_xMin, _yMin);
		_panel.anchorMax = new Vector2(_xMax, _yMax);
		return _panel;
	}
	
	//an Image with a child Image (the suit or special mark) and, where asked, a child of another kind
	private static RectTransform Prefab (string _name, params System.Type[] _children)
	{
		RectTransform _prefab = Panel(_name, null, 0, 0, 0, 0);
		_prefab.gameObject.AddComponent<Image>();
		_prefab.gameObject.SetActive(false);
		foreach (System.Type _child in _children)
		{
			GameObject _part = Panel(_child.Name, _prefab, 0, 0, 1, 1).gameObject;
			if (_child == typeof(Image)) _part.AddComponent<Image>(); else _part.AddComponent<Text>();
		}
		return _prefab;
	}
	
	//a hidden panel with its Text and a button child
	private static GameObject Dialog (string _name, Transform _parent)
	{
		GameObject _dialog = Panel(_name, _parent, 0.25f, 0.25f, 0.75f, 0.75f).gameObject;
		_dialog.AddComponent<Text>();
		Panel("Button", _dialog.transform, 0.4f, 0, 0.6f, 0.2f).gameObject.AddComponent<Button>();
		_dialog.SetActive(false);
		return _dialog;
	}
	
	private static Text Label (string _name, Transform _parent)
	{
		return Panel(_name, _parent, 0, 0, 0, 0).gameObject.AddComponent<Text>();
	}
}

using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Mirrors Cards_GameLogic onto the UI. It reacts only when gameEvent changes, so the same event is
/// shown twice only if the value changes in between, even to None.
/// </summary>
[System.Serializable]
public class Cards_GameUI : MonoBehaviour
{
	public Cards_GameLogic game;
	public SimpleAudioManager audioManager;
	public RectTransform playerCards;	//Player cards panel RectTransform for highlight
	public RectTransform enemyCards;	//Enemy cards panel RectTransform for highlight
	public Button takeButton;
	public Toggle musicToggleUI;
	public Toggle soundToggleUI;
	public GameObject pausePanel;
	public GameObject winPanel;
	public GameObject losePanel;
	public Text messageUI;
	public Text playerScoreUI;	//Player Score
	public Text enemyScoreUI;	//Enemy Score
	public Text poolScoreUI;	//Pool Score (Current round score)
	public Text remainCardsUI;	//Remain Cards
	public Text winScoreUI;		//total game score (x)
	public Text loseScoreUI;	//total game score (y)
	
	private GameEvent oldGameEvent;
	private Outline playerCardsHighlight;
	private Outline enemyCardsHighlight;
	
	private Text winPanelText;
	private Text losePanelText;
    
	
	public void Start()
	{
		if (!game) game = GetComponent<Cards_GameLogic>();
		if (!game) Debug.LogError("No GameLogic component assigned to GameUI script!");
		
		if (!winPanel) Debug.LogWarning("No winPanel assigned to GameUI script!"); else winPanelText = winPanel.GetComponent<Text>();
		if (!losePanel) Debug.LogWarning("No losePanel assigned to GameUI script!"); else losePanelText = losePanel.GetComponent<Text>();
		
		if (playerCards)	//if Player Cards defined
		{
			// The Outline is added at runtime and stays disabled; HighlightCards turns it on only
			// while a special card pick is active.
			playerCardsHighlight = playerCards.gameObject.AddComponent<Outline>();	//add Highlight effect
			playerCardsHighlight.effectColor = Color.yellow;						//set color for Highlight effect
			playerCardsHighlight.enabled = false;									//diactivate Highlight effect
		}
		else Debug.LogWarning("No playerCards assigned to GameUI script!  <Higlight disabled>");
		
		if (enemyCards)		//if Enemy Cards defined
		{
			enemyCardsHighlight = enemyCards.gameObject.AddComponent<Outline>();		//add Highlight effect
			enemyCardsHighlight.effectColor = Color.yellow;							//set color for Highlight effect
			enemyCardsHighlight.enabled = false;									//diactivate Highlight effect
		}
		else Debug.LogWarning("No enemyCards assigned to GameUI script!  <Higlight disabled>");
		
		if (audioManager)	//if Audio Manager defined
		{
			// Prepare runs first, so the toggles below show the player states it leaves.
			audioManager.Prepare();					//Prepare Music and Sound players

			if (musicToggleUI) musicToggleUI.isOn = audioManager.musicPlayer.enabled;	//setup music toggle according to music source state
			if (soundToggleUI) soundToggleUI.isOn = audioManager.soundPlayer.enabled;	//setup sound toggle according to sound source state
		}
		else Debug.LogWarning("No audioManager assigned to GameUI script!  <Audio disabled>");
	}
	
	public void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape)) Pause();	//Pause by "ESC" key
		
		//process game event if it is and it's not an old event (if the event has changed)
		if (game.gameEvent != GameEvent.None && game.gameEvent != oldGameEvent)		
		{
			switch (game.gameEvent)
			{
				case GameEvent.Start:	//game started
				break;
				
				case GameEvent.PullCard: // new card was pulled in the middle of round
						if (audioManager) audioManager.PlaySound(audioManager.drawCard);	//play card draw sound
				break;
				
				case GameEvent.Fail: //player failed to add a card
						ShowMessage("FAIL", Color.red);												//display fail message	
						if (audioManager) audioManager.PlaySound(audioManager.fail);				//play fail sound
				break;
				
				case GameEvent.Take:	//player stopped this round (TAKE)
						if (audioManager) audioManager.PlaySound(audioManager.take);				//play take sound
				break;
				
				case GameEvent.PassTurn: 	//next player turn
						if (!game.enemyAI) ShowMessage("PLAYER " + (game.playerTurn?"1":"2") + "  TURN", Color.green); //display message about player turn in PvP mode
						else if (game.playerTurn) ShowMessage("YOUR TURN", Color.green);								//display message about player turn in PvE mode (player's turn only)
						// Only PvE hides the TAKE button. In PvP both players share it, so it
						// stays visible.
						if (takeButton && game.enemyAI) takeButton.gameObject.SetActive(game.playerTurn);			//hide TAKE button if not player's turn in PvE mode
						if (audioManager) audioManager.PlaySound(audioManager.turn);				//play turn sound
				break;
				
				case GameEvent.Win: //winner was picked in current round
						// In PvP a round Win means player 1 won; Lose below reuses this same panel
						// for player 2.
						if (winPanelText) winPanelText.text = game.enemyAI?"YOU WIN":"PLAYER 1 WINS";		//display win/player1 win message
						ShowWithChildren(winPanel, false);								//show WIN panel
						if (audioManager) audioManager.PlayMusicOnce(audioManager.musicWin);	//play win music once
				break;
				
				case GameEvent.Lose: //current round was loss for the player
						if (!game.enemyAI) 
						{
							if (winPanelText) winPanelText.text = "PLAYER 2 WINS";						//display player2 win message
							ShowWithChildren(winPanel, false);							//show WIN panel
						}
						else ShowWithChildren(losePanel, false);						//show LOSE panel
						if (audioManager) audioManager.PlayMusicOnce(audioManager.musicLose);	//play lose music once
				break;
				
				case GameEvent.Restart:	//new round begin (new deal)
						ShowMessage("NEW ROUND", Color.yellow);			//display restart message
						winPanel.SetActive(false);						//hide win panel
						losePanel.SetActive(false);						//hide lose panel
						if (audioManager) audioManager.PlayMusic(audioManager.musicMain);	//play game music
				break;
				
				case GameEvent.GameOver: //end of game
						if (!game.enemyAI)	//end of PvP game
						{
							// A tie in totalScore goes to player 2 here, and to the opponent in
							// the PvE branch below.
							if (winPanelText) winPanelText.text = "GAME OVER\n "+((game.totalScore.x > game.totalScore.y)?"PLAYER 1":"PLAYER 2")+"  WINS!";	//display player who won the game
							ShowWithChildren(winPanel, true);																									//show winPanel
							if (audioManager) audioManager.PlayMusicOnce(audioManager.musicWin);																//play win music (it does not matter who actually won, so play win music for both wins and loses)
						}
						else if (game.totalScore.x > game.totalScore.y) 	//if player won the game in PvE
						{
							if (winPanelText) winPanelText.text = "YOU WIN!";						//dispaly player win message (because game won in PvE)
							ShowWithChildren(winPanel, true);										//display winPanel
							if (audioManager) audioManager.PlayMusicOnce(audioManager.musicWin);	//play win music
						}
						else		//if game lost in PvE
						{
							if (losePanelText) losePanelText.text = "OPPONENT WINS!";				//display lose message
							ShowWithChildren(losePanel, true);										//display losePanel
							if (audioManager) audioManager.PlayMusicOnce(audioManager.musicLose);	//play lose music
						}
				break;
				
				case GameEvent.SpecialCard:	 //special card situation
						// Special cards store the negated SpecialCardType as their suit, so
						// negating it back gives the type. The card that triggered the event is
						// the last one in the pool, at inPool-1, so inPool must be at least 1
						// here.
						switch((SpecialCardType)(-game.poolCards[game.inPool-1].suit))	//Special card type (opposite of suit)
						{
							case SpecialCardType.Fail:
									ShowMessage("FAIL", Color.red);						//display fail message
							break;
							
							case SpecialCardType.StealCard:
							case SpecialCardType.StealToPool:
									if (game.playerTurn || !game.enemyAI) ShowMessage("Pick a card", Color.yellow);		//display message about picking a Card
		 							if (audioManager) audioManager.PlaySound(audioManager.special);						//play special card happen sound
		 							// The mover picks from the other side's slots, so on the
		 							// player's turn the enemy cards glow, and the reverse.
		 							if (game.playerTurn) StartCoroutine(HighlightCards(enemyCardsHighlight, 1));		//highlight opponent's Cards
									else StartCoroutine(HighlightCards(playerCardsHighlight, 1));						//highlight player's Cards
							break;
						}
				break;
			}
			
			// totalScore is shown rounded up, e.g. 12.2 displays as 13.
			if (winScoreUI) winScoreUI.text = Mathf.Ceil(game.totalScore.x).ToString();
			if (loseScoreUI) loseScoreUI.text = Mathf.Ceil(game.totalScore.y).ToString();
			if (playerScoreUI) playerScoreUI.text = game.playerScore.ToString();				//Player Score
			if (enemyScoreUI) enemyScoreUI.text = game.enemyScore.ToString();					//Enemy Score
			if (poolScoreUI) poolScoreUI.text = game.poolScore.ToString();						//Pool Score (Current round score)
			if (remainCardsUI) remainCardsUI.text = game.remainCards.ToString();				//Remain Cards
		}
		
		// This runs every frame, including for None. A None frame between two equal events
		// therefore lets the second one fire.
		oldGameEvent = game.gameEvent;		//setup current event as old one
	}
	
	//Highlight Cards along with message about picking a card for special card cases
    public IEnumerator HighlightCards(Outline _highlight, float _speed)	
	{
		if (!_highlight) yield break;	//do nothing in case Highlight not defined
		_highlight.enabled = true;		//enable Highlight
		
		Color startColor = _highlight.effectColor;	//current Highlight effect color (_highlight color)
		// Each run restarts at alpha 0.1, wherever a previous pulse stopped.
		startColor.a = 0.1f;						//set Alpha
		_highlight.effectColor = startColor;		//assign new color (with transparency 0.1) to _hightlight
		while(game.gameEvent == GameEvent.SpecialCard)	//while special card event is active
		{
			Color color = _highlight.effectColor;
			color.a += _speed * Time.deltaTime;	//current alpha value + (highlight appear speed) * time
			_highlight.effectColor = color;			//set color to _higlight
			
			// Alpha pulses between 0.1 and 0.9 until the event leaves SpecialCard. With _speed 1
			// one sweep takes about 0.8 s. Time.deltaTime is 0 while paused, so the pulse freezes.
			if (_highlight.effectColor.a >= 0.9f || _highlight.effectColor.a <= 0.1f)	//check if highlight has reached one of possible alpha limits
			{
				if (_highlight.effectColor.a >= 0.9f) //if highlight has reached max value in previous/current iteration
				{
					Color maxColor = _highlight.effectColor;
					// Pulling alpha just inside the limit stops the next frame's check from
					// flipping the direction again before alpha has moved away.
					maxColor.a = 0.89f;				//max value - 0.01
					_highlight.effectColor = maxColor;
				}
				else //if highlight has reached min value in previous/current iteration
				{
					Color minColor = _highlight.effectColor;
					minColor.a = 0.11f;				//min value + 0.01
					_highlight.effectColor = minColor;
				}
				_speed = -_speed;				//change highlight direction (disappear/appear)
			}
			yield return null;					//wait for the next frame
		}
		_highlight.enabled = false;				//diactivate highlight
	}
	
	//display message on screen
	public void ShowMessage(string _text, Color _color)
	{
		if (messageUI) 					//if message panel defined
		{
			messageUI.text = _text;			//assign text
			messageUI.color = _color;		//assign color
			messageUI.gameObject.SetActive(true);	//enable object
		}
	}
	
	//open game object and enable/disable all of it's children
	public void ShowWithChildren(GameObject _object, bool _enableChildren)
	{
		_object.SetActive(true);			//enable parent
		// Every child gets the same state. Round results pass false to show only the panel itself,
		// and game over passes true to show its children too.
		for(var i = 0; i < _object.transform.childCount; i++) _object.transform.GetChild(i).gameObject.SetActive(_enableChildren);	//toggle children state
	}
	
	//draw new card manually (UI button in enemyAI=false mode)
	public void Manual_DrawCard()
	{
		// In PvE input counts only on the player's turn; in PvP both players use the same
		// controls.
		if (game.playerTurn || !game.enemyAI) game.PullCard();	//call game's PullCard()
	}
	
	//take current round results manually (UI button in enemyAI=false mode)
	public void Manual_Take()
	{
		if (game.playerTurn || !game.enemyAI) game.Take();		//call game's Take()
	}
	
	//switch Pause ON/OFF
	public void Pause()
	{
		// Any positive timeScale counts as running. Resuming always sets 1, not a previous value.
		if (Time.timeScale > 0) //if game is not paused
	    {
	    	Time.timeScale = 0;					//pause game
	    	if (pausePanel) pausePanel.SetActive(true);	//enable pausePanel
	    }
	    else					//if game is already paused
	    {
	    	Time.timeScale = 1;					//run game
	    	if (pausePanel) pausePanel.SetActive(false);//diactivate pausePanel
	    }
	}
	
	//load level #levelid
	public void LoadLevel(int _levelId)
	{
		// timeScale survives a scene load, so it is reset here or the new level would start
		// paused.
		Time.timeScale = 1;				//unpause
		Application.LoadLevel(_levelId);//load level with #_levelId
	}
	
	//restart current level
	public void Restart()
	{
		Time.timeScale = 1;							//unpause
		LoadLevel(Application.loadedLevel);			//load current level
	}
}

/*
 * Plays the card game end to end through a seeded Host, typing the same text commands the example
 * program reads, and checks both the game state and the screen text each command returns. Console
 * output is redirected into a per-test StringWriter so that sounds and logs can be asserted on.
 * Helpers rig the deck before a draw: Next moves a chosen card to the front, Deck prunes it, and
 * Frames advances engine frames. Most tests start through Play: level 1 is a match against the
 * computer, level 2 a match of two players.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

//Each test plays the scenes example/ builds through the stand-in's frames, seeded, with the commands a player types
public class CardsTests : IDisposable
{
	private readonly StringWriter output = new StringWriter();		//sounds and logs printed while a test plays
	/// <summary>
	/// The writer in place before the test; Dispose puts it back so later output reaches the real
	/// console again.
	/// </summary>
	private readonly TextWriter console = Console.Out;
	
	public CardsTests () { Console.SetOut(output); }
	public void Dispose () { Console.SetOut(console); }
	
	/// <summary>
	/// Seed 7 makes the shuffled deck the same on every run; the level is loaded by the command a
	/// player would type.
	/// </summary>
	private static Host Play (int _level)
	{
		Host _host = new Host(7);
		_host.Command("play " + _level);
		return _host;
	}
	
	private static Predicate<Card> Regular (int _suit, int _nominal) { return c => c.suit == _suit && c.nominal == _nominal; }
	/// <summary>
	/// A special card carries the negated value of its type as its suit; its nominal is not
	/// checked.
	/// </summary>
	private static Predicate<Card> Special (SpecialCardType _type) { return c => c.suit == -(int) _type; }
	
	//the next draw takes the first deck card that matches
	private static void Next (Cards_GameLogic _game, Predicate<Card> _card)
	{
		Card _next = _game.deckCards.Find(_card);
		_game.deckCards.Remove(_next);
		_game.deckCards.Insert(0, _next);
		_game.remainCards = 1;
	}
	
	/// <summary>
	/// Returns the screen text the draw command prints, which most assertions search.
	/// </summary>
	private static string Draw (Host _host, Predicate<Card> _card)
	{
		Next(_host.game, _card);
		return _host.Command("draw");
	}
	
	//leaves only these cards in the deck
	private static void Deck (Cards_GameLogic _game, params Predicate<Card>[] _cards)
	{
		// A card stays if any predicate matches it, and the kept cards keep their order.
		_game.deckCards.RemoveAll(c => !_cards.Any(p => p(c)));
		// Keeps the remaining count equal to the pruned list; for example, Deck(game, Regular(0,
		// 5), Regular(1, 5)) leaves 2.
		_game.remainCards = _game.deckCards.Count;
	}
	
	private static void Frames (float _seconds)
	{
		// Sixty frames per second: 0.4 s runs 24 frames and 1.2 s runs 72.
		for (int i = 0; i < _seconds * 60; i++) Engine.Frame();
	}
	
	[Fact]
	public void GenerateBuildsDeckSlotsAndGameLogic ()
	{
		// The Host is built only for its setup; its result is discarded and the match scene is
		// built directly.
		new Host(7);
		Cards_GameLogic game = Scenes.BuildMatch(true).game;
		Cards_Generator generator = game.GetComponent<Cards_Generator>();
		
		// Four suits of six nominals (2 to 7, line below), plus three special types with quantity
		// 2 each, as Scenes.Special sets them.
		Assert.Equal(4 * 6 + 3 * 2, game.deckCards.Count);
		Assert.Equal(new[] { 2, 3, 4, 5, 6, 7 }, game.deckCards.Where(c => c.suit == 3).Select(c => c.nominal));
		Assert.Equal(2, game.deckCards.Count(Special(SpecialCardType.StealToPool).Invoke));
		// Each suit's nominals sum to 2+3+4+5+6+7 = 27; special cards add nothing.
		Assert.Equal(4 * 27, game.startDeckScore);
		Assert.Equal(new[] { 4, 4, 3 }, new[] { game.playerSlots.Length, game.enemySlots.Length, game.poolSlots.Length });
		Assert.Equal(3, game.inPool);
		Assert.True(game.playerSlots[0].x < game.playerSlots[1].x && game.playerSlots[0].y == game.playerSlots[1].y && game.playerSlots[0].y < game.poolSlots[0].y && game.poolSlots[0].y < game.enemySlots[0].y);
		Assert.Equal("Deck", generator.poolPanel.GetChild(generator.poolPanel.childCount - 1).gameObject.name);
		// Child 1 is suit 1's slot, green in Scenes' suit order; its last Image is the suit mark,
		// because Image 0 is the slot background.
		Assert.Equal(Color.green, generator.playerPanel.GetChild(1).GetComponentsInChildren(typeof(Image)).Cast<Image>().Last().color);
		Assert.True(generator.controlPanel.anchorMin.x > generator.poolPanel.GetChild(generator.poolPanel.childCount - 1).GetComponent<RectTransform>().anchorMax.x);
		// Generating leaves the generator disabled and the game logic enabled.
		Assert.True(game.enabled && !generator.enabled);
	}
	
	[Fact]
	public void GenerateResetsBadSettingsAndRebuilds ()
	{
		new Host(7);
		Cards_GameLogic game = Scenes.BuildMatch(true).game;
		Cards_Generator generator = game.GetComponent<Cards_Generator>();
		// Invalid settings: two null suits, one card per suit, a negative minimum nominal and a
		// pool longer than the row.
		generator.suits = new Suit[2];
		generator.cardsPerSuit = 1;
		generator.minNominal = -1;
		generator.poolLength = 9;
		
		// Re-enabled, because the first Generate left the generator disabled (as asserted in the
		// test above).
		generator.enabled = true;
		generator.Generate();
		
		Assert.Contains("<RESETED>", output.ToString());
		// After the reset there are four suits again, each with two cards of nominals 0 and 1,
		// plus the six special cards.
		Assert.Equal(4 * 2 + 3 * 2, game.deckCards.Count);
		Assert.Equal(new[] { 0, 1 }, game.deckCards.Where(c => c.suit == 3).Select(c => c.nominal));
		Assert.Equal(3, game.poolSlots.Length);
		Assert.Equal(4, generator.playerPanel.childCount);		//the old slots are gone
	}
	
	[Fact]
	public void StartHandsTheFirstTurnToTheComputer ()
	{
		Host host = new Host(7);
		host.menu.LoadLevel(1);
		Frames(0.4f);
		Assert.True(host.game.playerTurn);
		Assert.Equal(30, host.game.remainCards);
		
		// After 24 frames nothing has been drawn yet; only after the wait command has the deck
		// shrunk and the turn returned to the player.
		string screen = host.Command("wait 0");
		
		Assert.True(host.game.playerTurn);
		Assert.True(host.game.remainCards < 30);
		Assert.Contains("message: YOUR TURN", screen);
	}
	
	[Fact]
	public void DrawFillsThePoolAndASecondCardOfASuitBustsIt ()
	{
		Host host = Play(2);
		Cards_GameLogic game = host.game;
		
		Assert.Contains("pool:     0:5", Draw(host, Regular(0, 5)));
		Next(game, Regular(1, 5));
		// The right click draws as well, and the pool now holds two suits.
		Assert.Contains("pool:     0:5  1:5", host.Command("rclick"));
		Assert.Contains("audio: drawCard", output.ToString());
		Next(game, Regular(0, 6));
		string screen = host.Command("draw");
		
		Assert.Contains("audio: fail", output.ToString());
		// The bust discards all three cards: both pool cards and the second card of suit 0.
		Assert.Equal(3, game.releaseCards.Count);
		Assert.True(game.playerTurn);
		Assert.Contains("message: PLAYER 1  TURN", screen);
		// Nobody took the pool, so player 2's slots are still empty.
		Assert.All(game.enemyCards, s => Assert.Empty(s));
		
		game.cardMovementTime = 1.5f;	//the busting card lands after the pool is discarded
		Draw(host, Regular(2, 3));
		Draw(host, Regular(2, 4));
		// The second card of suit 2 busts again, so 3 + 2 = 5 cards are discarded.
		Assert.Equal(5, game.releaseCards.Count);
		Assert.DoesNotContain("Exception", output.ToString());
	}
	
	[Fact]
	public void TakePutsThePoolOnTheTakersSlotsHighestOnTopAndScoresTopCards ()
	{
		Host host = Play(2);
		Cards_GameLogic game = host.game;
		
		Draw(host, Regular(0, 3));
		host.Command("take");
		Draw(host, Regular(2, 2));
		// Enter acts as take here; player 1's score of 2 comes from this 2.
		host.Command("enter");
		Draw(host, Regular(0, 6));
		Draw(host, Regular(1, 5));
		string screen = host.Command("take");
		
		Assert.Equal(new[] { 6, 3 }, game.enemyCards[0].Select(c => c.nominal));
		// Only the top cards score: 6 in suit 0 plus 5 in suit 1 gives 11; the 3 under the 6 does
		// not count.
		Assert.Equal(11, game.enemyScore);
		Assert.Equal(2, game.playerScore);
		// The (+1) marks one card hidden under the top card of that slot.
		Assert.Contains("player 2: 0:6(+1)  1:5  2:-  3:-", screen);
		Assert.Contains("score 2 : 11", screen);
		Assert.False(game.enemyCards[0][1].@object.gameObject.activeSelf);		//the lower card is hidden under the top one
		Assert.True(game.enemyCards[0][0].@object.gameObject.activeSelf);
		Assert.Contains("audio: take", output.ToString());
		Assert.True(game.playerTurn);
	}
	
	[Fact]
	public void FullPoolAndPoolAtDecksEndAreTakenByThemselves ()
	{
		Host host = Play(2);
		Cards_GameLogic game = host.game;
		
		Draw(host, Regular(0, 3));
		Draw(host, Regular(1, 3));
		Draw(host, Regular(2, 3));
		// Three cards of different suits fill the three pool slots, so the pool goes to player 2
		// without a take: 3+3+3 = 9.
		Assert.Equal(9, game.enemyScore);
		Assert.True(game.playerTurn);
		
		Deck(game, Regular(3, 7));
		host.Command("draw");
		Assert.Equal(1, game.totalScore.y);			//taken at the deck's end, the round is over: 9 to 7
	}
	
	[Fact]
	public void FailCardBustsThePool ()
	{
		Host host = Play(2);
		Cards_GameLogic game = host.game;
		
		Draw(host, Regular(0, 3));
		Draw(host, Special(SpecialCardType.Fail));
		
		// The 3 and the Fail card are both discarded, and no one scores.
		Assert.Equal(2, game.releaseCards.Count);
		Assert.Equal(0, game.enemyScore);
		Assert.True(game.playerTurn);
	}
	
	[Fact]
	public void StealCardMovesThePickedTopCardToThePlayer ()
	{
		Host host = Play(2);
		Cards_GameLogic game = host.game;
		Draw(host, Regular(1, 3));
		Draw(host, Regular(1, 6));	//bust
		Assert.Empty(game.enemyCards[1]);
		
		// Player 2 now has no cards, so the StealCard drawn next has nothing to steal.
		Draw(host, Regular(0, 2));	//player 1 has no cards: ignored
		string ignored = Draw(host, Special(SpecialCardType.StealCard));
		Assert.Equal(GameEvent.None, game.gameEvent);
		Assert.DoesNotContain("Pick a card", ignored);
		host.Command("take");
		
		Draw(host, Regular(1, 4));
		host.Command("take");
		string asked = Draw(host, Special(SpecialCardType.StealCard));
		Assert.Contains("message: Pick a card", asked);
		Assert.Contains("audio: special", output.ToString());
		Assert.Contains("player 2: 0:-  1:4  2:-  3:-  <- pick", asked);
		
		string screen = host.Command("pick 1");
		Assert.Equal(4, game.playerCards[1][0].nominal);
		Assert.Empty(game.enemyCards[1]);
		// Player 1 scores 2 in suit 0 plus the stolen 4 in suit 1, which makes 6; player 2 is left
		// with 0.
		Assert.Equal(new[] { 6, 0 }, new[] { game.playerScore, game.enemyScore });
		Assert.DoesNotContain("<- pick", screen);
		Assert.True(game.playerTurn);
	}
	
	[Fact]
	public void StealToPoolMovesThePickedTopCardIntoThePoolWhereItCanBust ()
	{
		Host host = Play(2);
		Cards_GameLogic game = host.game;
		Draw(host, Regular(0, 3));
		host.Command("take");
		Draw(host, Regular(0, 2));	//player 1's own card of suit 0, then a StealToPool
		Draw(host, Special(SpecialCardType.StealToPool));
		
		// Clicking at the slot's position picks player 2's top card directly; the frames then let
		// the card move finish.
		Input.Click(0, game.enemySlots[0]);
		Frames(1.2f);
		Assert.Equal(GameEvent.Fail, game.gameEvent);		//the stolen 3 busts the pool
		Assert.Equal("FAIL", host.ui.messageUI.text);
		host.Command("take");								//refused: the pool is discarded
		
		Assert.Empty(game.enemyCards[0]);
		// Discarded: player 1's 2, the StealToPool card and the stolen 3.
		Assert.Equal(3, game.releaseCards.Count);
		Assert.False(game.playerTurn);
		Assert.DoesNotContain("Exception", output.ToString());
		// The next pool starts empty, so it shows only the new card.
		Assert.Contains("pool:     2:7", Draw(host, Regular(2, 7)));
	}
	
	[Fact]
	public void StealToPoolIsIgnoredWithoutCardsAndAPoolOfSpecialCardsIsTaken ()
	{
		Host host = Play(2);
		Cards_GameLogic game = host.game;
		
		Draw(host, Special(SpecialCardType.StealToPool));
		Draw(host, Special(SpecialCardType.StealCard));
		Assert.Equal(GameEvent.None, game.gameEvent);
		// The third card fills the pool. A pool made only of special cards goes to the discard
		// pile rather than to a row.
		string screen = Draw(host, Special(SpecialCardType.StealToPool));
		
		Assert.True(game.playerTurn);
		Assert.Equal(3, game.releaseCards.Count);
		Assert.Contains("message: PLAYER 1  TURN", screen);
	}
	
	[Fact]
	public void ComputerDrawsTakesAndStealsOnItsOwn ()
	{
		Host host = Play(1);
		Cards_GameLogic game = host.game;
		int enemyCards = game.enemyCards.Sum(s => s.Count);
		// Draws a 7 of a suit the computer has no card in; that suit is recorded next.
		Draw(host, c => c.suit >= 0 && game.enemyCards[c.suit].Count == 0 && c.nominal == 7);
		int suit = game.poolCards[0].suit;
		// Rigs the computer's next draw to be a StealCard.
		Next(game, Special(SpecialCardType.StealCard));
		host.ui.Manual_Take();
		Frames(0.6f);
		Assert.False(game.playerTurn);
		Assert.False(host.ui.takeButton.gameObject.activeSelf);
		
		string screen = host.Command("wait 0");
		
		// The computer stole the 7 that player 1 had taken, so player 1's slot for that suit is
		// empty.
		Assert.Contains(game.enemyCards[suit], c => c.nominal == 7);
		Assert.Empty(game.playerCards[suit]);
		Assert.True(game.enemyCards.Sum(s => s.Count) > enemyCards);
		Assert.True(game.playerTurn);
		Assert.Contains("TAKE shown", screen);
	}
	
	[Fact]
	public void TwoPlayersTakeTurnsAndPickFromTheOtherRow ()
	{
		Host host = Play(2);
		Cards_GameLogic game = host.game;
		Assert.Null(game.enemyAI);
		// In a match of two players, player 2 draws first.
		Assert.Contains("message: PLAYER 2  TURN", host.Screen());
		Draw(host, Regular(1, 3));
		Assert.Contains("message: PLAYER 1  TURN", host.Command("take"));
		Draw(host, Regular(0, 4));
		Assert.Contains("TAKE shown", host.Command("take"));
		
		string asked = Draw(host, Special(SpecialCardType.StealCard));
		Assert.Contains("player 1: 0:4  1:-  2:-  3:-  <- pick", asked);
		host.Command("pick 0");
		
		Assert.Equal(4, game.enemyCards[0][0].nominal);
		Assert.Empty(game.playerCards[0]);
	}
	
	[Fact]
	public void RoundsAreTiedLostAndWonUntilTheGameIsOver ()
	{
		Host host = Play(2);
		Cards_GameLogic game = host.game;
		// Two round wins end the game, and the deck holds only two fives of different suits.
		game.winTotalScore = 2;
		Deck(game, Regular(0, 5), Regular(1, 5));
		
		host.Command("draw");
		host.Command("take");
		// The draw of the last card ends the round at 5 to 5; the tie scores no round, and the
		// next round starts with both cards again.
		string tie = host.Command("draw");
		Assert.Equal(Vector2.zero, game.totalScore);
		Assert.Contains("remaining 2", tie);
		
		host.Command("draw");
		string lost = host.Command("draw");			//player 2 wins the round
		Assert.Contains("rounds won 0 : 1", lost);
		Assert.Contains("audio: musicLose", output.ToString());
		Assert.Contains("remaining 2", lost);
		Assert.DoesNotContain("panel", lost);		//the panels are hidden for the new round
		
		host.Command("draw");
		host.Command("draw");						//player 1 wins the round
		Assert.Contains("audio: musicWin", output.ToString());
		Assert.Equal(1, game.totalScore.x);
		
		host.Command("draw");
		string over = host.Command("draw");
		
		Assert.Equal(GameEvent.GameOver, game.gameEvent);
		// The panel's lines are joined with " / " on the screen; the Text itself holds a line
		// break.
		Assert.Contains("panel WinPanel: GAME OVER /  PLAYER 2  WINS! [button]", over);
		Assert.Equal("GAME OVER\n PLAYER 2  WINS!", host.ui.winPanel.GetComponent<Text>().text);
		
		host.Command("menu");
		host.menu.LoadLevel(2);
		Engine.Frame();									//built, not yet started
		host.ui.winPanel = new GameObject("WinPanel");	//a win panel without a Text
		host.ui.winPanel.SetActive(false);
		host.Command("wait 0");
		game = host.game;
		Draw(host, Regular(1, 3));
		host.Command("take");
		Deck(game, Regular(0, 5));
		host.Command("draw");							//player 1 wins the round
		Assert.Equal(1, game.totalScore.x);
		Assert.DoesNotContain("Exception", output.ToString());
	}
	
	[Fact]
	public void MatchAgainstTheComputerPlaysToItsEnd ()
	{
		Host host = Play(1);
		// The seven commands cycle so that every prompt is eventually answered; the limit of 400
		// ends the loop if the game never finishes.
		for (int i = 0; i < 400 && host.game.gameEvent != GameEvent.GameOver; i++)
			host.Command(new[] { "draw", "rclick", "pick 0", "pick 1", "pick 2", "pick 3", "take" }[i % 7]);
		
		Cards_GameLogic game = host.game;
		Assert.Equal(GameEvent.GameOver, game.gameEvent);
		// Scenes sets winTotalScore to 3, so the winner has exactly 3 rounds.
		Assert.Equal(3, Math.Max(game.totalScore.x, game.totalScore.y));
		string screen = host.Screen();
		Assert.Contains(game.totalScore.x > game.totalScore.y ? "panel WinPanel: YOU WIN! [button]" : "panel LosePanel: OPPONENT WINS! [button]", screen);
		Assert.DoesNotContain("Error", output.ToString());
	}
	
	[Fact]
	public void PauseStopsTheGameUntilThePauseButtonResumesIt ()
	{
		Host host = Play(2);
		
		string paused = host.Command("esc");
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("panel PausePanel: PAUSE", paused);
		// While paused, the draw command leaves the pool empty.
		Assert.Contains("pool:     \n", host.Command("draw"));
		
		string resumed = host.Command("pause");
		Assert.Equal(1, Time.timeScale);
		Assert.DoesNotContain("PausePanel", resumed);
		host.Command("esc");
		Assert.DoesNotContain("PausePanel", host.Command("esc"));	//Escape again resumes too
		Assert.Equal(1, Time.timeScale);
		// The draw made while paused took no card, so this draw leaves 29.
		Assert.Contains("remaining 29", host.Command("draw"));
	}
	
	[Fact]
	public void LevelsLoadFromTheMenuAndTheMatchAndUnpause ()
	{
		Host host = new Host(7);
		Assert.Contains("-- level 0 --\nmusic on, sound on", host.Screen());
		host.Command("play 2");
		host.Command("draw");
		host.Command("esc");
		
		string restarted = host.Command("restart");
		Assert.Contains("-- level 2 --", restarted);
		// The restart follows a pause, yet it gives a fresh deck of 30 and a time scale of 1.
		Assert.Contains("remaining 30", restarted);
		Assert.Equal(1, Time.timeScale);
		
		Assert.Contains("-- level 0 --", host.Command("menu"));
		Assert.NotNull(host.menu);
		Assert.Null(host.ui);
	}
	
	[Fact]
	public void AudioPlaysMusicAndSoundsAndADisabledPlayerStaysSilent ()
	{
		Host host = new Host(7);
		SimpleAudioManager audio = host.menu.audioManager;
		Assert.Contains("audio: musicMain (loop)", output.ToString());
		audio.PlaySound(audio.take);
		audio.PlayMusicOnce(audio.musicWin);
		Assert.EndsWith("audio: take\naudio: musicWin\n", output.ToString());
		
		audio.soundPlayer.enabled = false;
		audio.musicPlayer.enabled = false;
		// Start runs again with both players disabled, so the main music is not logged again.
		host.menu.Start();
		audio.PlaySound(audio.take);
		
		Assert.EndsWith("audio: musicWin\n", output.ToString());
		// After Start the menu reports music and sound off, matching the disabled players.
		Assert.Contains("music off, sound off", host.Screen());
	}
}

/*
 * Runs a two-sided push-your-luck card game: the side to move pulls random deck cards into a pool,
 * a second ordinary card of an already pooled suit discards the pool, and Take moves pooled cards
 * into the taker's per-suit stacks, whose top cards make the score. Steps are chained through
 * delayed Invoke calls by method name and gated on gameEvent being None with no card moving. The
 * flow runs PullCard, CardToPool, CheckFail and the landing callback CheckSpecial, then Take or
 * Fail, CheckWin, and PassTurn or RoundOver. The AI is started from PassTurn and prompted after
 * each pull.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class Cards_GameLogic : MonoBehaviour 
{	
	public int			winTotalScore;
	public float		autoActionDelay = 0.5f;
	public float		cardMovementTime = 1.0f;
	public bool			playerTurn = true;
	public Cards_EnemyAI enemyAI;
	public Image		deck;
	
	public int					suitsAmount;
	public Vector2[]			playerSlots;
	public Vector2[]			enemySlots;
	public Vector2[]			poolSlots;
	
	public List<Card>			deckCards;
	public Card[]				poolCards;
	public List<Card>[]			enemyCards;
	public List<Card>[]			playerCards;
	public List<Card>			releaseCards;
	
	public GameEvent			gameEvent;
	public int					playerScore;
	public int					enemyScore;
	public int					poolScore;
	
	public int					remainCards;
	/// <summary>
	/// Number of pooled cards and index of the next free pool slot; before Start it holds the pool
	/// capacity.
	/// </summary>
	public int					inPool = 0;
	
	public Vector2				totalScore;
	
	public int					startDeckScore;
	public int					deckScore;
	public int					totalCards;
	
	private bool				callSpecial = false;
	/// <summary>
	/// Bit n is set while suit n is in the pool.
	/// </summary>
	private int					suitsInPool;
	
	private Vector2				releaseCardsPosition;
	
	/// <summary>
	/// Set by every MoveCard run and cleared by whichever one finishes, so it blocks pulls and
	/// takes while a card is in flight.
	/// </summary>
	private bool				cardMoves = false;
	
	private SpecialCard			specialCard;
	
	// Use this for initialization
	public IEnumerator Start () 
	{
		poolCards		= new Card[inPool];				//one entry a pool slot (Generate leaves inPool = poolLength)
		playerCards		= new List<Card>[suitsAmount];	//one list a suit
		enemyCards		= new List<Card>[suitsAmount];
		for (int i = 0; i < suitsAmount; i++) { playerCards[i] = new List<Card>(); enemyCards[i] = new List<Card>(); }
		releaseCards	= new List<Card>();
		remainCards		= totalCards = deckCards.Count;
		deckScore		= startDeckScore;
		
		yield return new WaitForSeconds(autoActionDelay);
		
		if (enemyAI) enemyAI.Init(this);
		
		specialCard = new SpecialCard(this);
		
		PassTurn(autoActionDelay);
	}
	
	// Update is called once per frame
	public void Update () 
	{
		// Input is read on the player's turn, or on both turns when no AI is set: right click
		// pulls, Enter takes.
		if (playerTurn || !enemyAI)
		{
			if (Input.GetMouseButtonUp(1)) PullCard();
			if (Input.GetKeyDown(KeyCode.Return)) Take();
				
			if (gameEvent == GameEvent.SpecialCard)
			{
				// On the player's turn a click picks from the enemy's stacks, otherwise from the
				// player's.
				if (Input.GetMouseButtonUp(0)) 
					if (playerTurn) specialCard.pickedSlot = PickSlotInCoordinates(enemySlots, Input.mousePosition, enemyCards);
					else specialCard.pickedSlot = PickSlotInCoordinates(playerSlots, Input.mousePosition, playerCards);
				
				if (callSpecial) CheckSpecial();
			}
		}
	}
	
	public void PullCard ()
	{
		if (gameEvent == GameEvent.None && !cardMoves && Time.timeScale > 0 && inPool < poolCards.Length && remainCards > 0)
		{
			gameEvent = GameEvent.PullCard;

			// The int overload excludes the max, so the index falls in 0..remainCards-1.
			int		randomDeckCard = UnityEngine.Random.Range(0, remainCards);
			
			deckScore -= deckCards[randomDeckCard].nominal;
			
			CardToPool(deckCards, randomDeckCard);
			
			remainCards = deckCards.Count;
			
			if (remainCards <= 0) deck.enabled = false;
			
			// If CheckFail switched the event to Fail, it is left for the Fail step instead of
			// being cleared.
			if (gameEvent == GameEvent.PullCard) ResetEvent(autoActionDelay / 2);
		}
		
		if (gameEvent != GameEvent.Fail) CheckAutoTake();
		
		// This runs after every call during the enemy's turn, even when no card was drawn.
		if (enemyAI && !playerTurn) enemyAI.ProcessTurn(autoActionDelay * 2);
	}
	
	public void CardToPool (List<Card> _sourceCards, int _id)
	{
		_sourceCards[_id].@object.gameObject.SetActive(true);
		
		poolCards[inPool] = _sourceCards[_id];
		_sourceCards.RemoveAt(_id);
		
		poolScore += poolCards[inPool].nominal;
		
		// CheckFail reads poolCards[inPool] before the increment below, so these two steps cannot
		// swap.
		CheckFail();
		
		inPool++;
		
		// The card moves to the slot it just filled, and CheckSpecial runs once it lands.
		StartCoroutine(MoveCard(poolCards[inPool - 1], poolSlots[inPool - 1], new CardCallable(delegate {
			CheckSpecial(); 
		})));
	}
	
	public void Fail (float _delay)
	{
		Invoke("Fail", _delay);
	}
	
	public void Fail ()
	{
		gameEvent = GameEvent.Fail;
		
		for (int i = 0; i < inPool; i++)
		{
			TransferCard(poolCards[i], releaseCards, releaseCardsPosition, false, true, new CardCallable(HideCard));
			poolCards[i] = null;
		}
		
		CheckWin(autoActionDelay * 2);
	}
	
	public void Take (float _delay)
	{
		Invoke("Take", _delay);
	}
	
	public void Take ()
	{
		// A pool that is empty or holds only special cards scores zero and is refused, unless the
		// deck is empty or the pool is full.
		if (poolScore <= 0 && remainCards > 0 && inPool < poolCards.Length) return;	//a full pool is taken even with no score
		
		if (gameEvent == GameEvent.None && !cardMoves && Time.timeScale > 0)
		{
			gameEvent = GameEvent.Take;
			
			// The score is recomputed from the stacks, not added to.
			if (playerTurn) playerScore = GetCards(playerCards, playerSlots);
			else enemyScore = GetCards(enemyCards, enemySlots);
			
			CheckWin(autoActionDelay);
		}
	}
	
	private int GetCards (List<Card>[] _destinationCards, Vector2[] _destinationSlots)
	{
		int		cardsScore = 0;
			
		for (int i = 0; i < inPool; i++)
			if (poolCards[i].suit < 0)
			{
				TransferCard(poolCards[i], releaseCards, releaseCardsPosition, false, true, new CardCallable(HideCard));
				poolCards[i] = null;
			}
			else
			{
				// Ordinary cards join the taker's stack for their suit, kept sorted high to low;
				// HideMinorCards then shows only the top one.
				TransferCard(poolCards[i], _destinationCards[poolCards[i].suit], _destinationSlots[poolCards[i].suit], true, true, new CardCallable(HideMinorCards));
				poolCards[i] = null;
			}
			
		// Only each suit's top card counts, e.g. stacks {9,4},{6},{} score 15.
		for (int i = 0; i < _destinationCards.Length; i ++)
			if (_destinationCards[i].Count > 0)
				cardsScore += _destinationCards[i][0].nominal;
			
		return cardsScore;
	}
	
	public void CheckAutoTake ()
	{
		if (inPool >= poolCards.Length) Take(autoActionDelay);
		else if (inPool > 0 && remainCards <= 0) Take(autoActionDelay);
	}
	
	public void CheckSpecial ()
	{
		if (inPool > 0 && poolCards[inPool - 1] != null && poolCards[inPool - 1].suit < 0)	//the pool may be discarded or taken before the card lands
		{
			gameEvent = GameEvent.SpecialCard;
			specialCard.Process((SpecialCardType) (-poolCards[inPool - 1].suit));
		}
	}
	
	private void CheckFail ()
	{
		// Special cards never cause a failure and never set a suit bit.
		if (poolCards[inPool].suit >= 0)
		{
			if (IsSuitInPool(poolCards[inPool].suit))
			{
				// Setting Fail at once blocks further pulls and takes until the delayed Fail
				// discards the pool.
				gameEvent = GameEvent.Fail;
				Invoke("Fail", autoActionDelay);
			}
			else SuitToPool(poolCards[inPool].suit);
		}
	}
	
	public void CheckWin (float _delay)
	{
		Invoke("CheckWin", _delay);
	}
	
	public void CheckWin ()
	{
		// A round ends only when the deck is empty; a tie adds to neither total.
		if (remainCards <= 0)
		{
			if (playerScore > enemyScore)
			{
				totalScore.x++;
				gameEvent = GameEvent.Win;
			}
			else if (playerScore < enemyScore) 
			{	
				totalScore.y++;
				gameEvent = GameEvent.Lose;
			}
			
			inPool = 0;
			poolScore = 0;
			suitsInPool = 0;
				
			RoundOver(autoActionDelay * 2);
		} 
		else PassTurn();
	}
	
	public void PassTurn (float _delay)
	{
		Invoke("PassTurn", _delay);
	}
	
	private void PassTurn ()
	{
		gameEvent = GameEvent.PassTurn;
		
		playerTurn = !playerTurn;
		
		inPool = 0;
		poolScore = 0;
		suitsInPool = 0;
		
		ResetEvent(autoActionDelay);
		
		if(!playerTurn && enemyAI) 
			enemyAI.BeginTurn(autoActionDelay);
	}
	
	public void RoundOver (float _delay)
	{
		Invoke("RoundOver", _delay);
	}
	
	public void RoundOver ()
	{
		// A winTotalScore of zero or less means the match never reaches GameOver here.
		if (winTotalScore > 0 && (totalScore.x >= winTotalScore || totalScore.y >= winTotalScore)) gameEvent = GameEvent.GameOver;
		else
		{
			gameEvent = GameEvent.Restart;
			
			// Stopping coroutines halts cards in flight so they can be reset; cardMoves is cleared
			// below because stopped MoveCard runs never clear it.
			StopAllCoroutines();
			
			for (int i = 0; i < inPool; i++)
			{
				TransferCard(poolCards[i], releaseCards, releaseCardsPosition, false, false, null);
				poolCards[i] = null;
			}
			
			ResetCards(releaseCards);
			for (int i = 0; i < enemyCards.Length; i++)
				ResetCards(enemyCards[i]);
			for (int i = 0; i < playerCards.Length; i++)
				ResetCards(playerCards[i]);
				
			deckScore		= startDeckScore;
			remainCards		= deckCards.Count;
			inPool = 0;
			
			playerScore		= enemyScore	= 0;
			
			deck.enabled	= true;
			
			cardMoves		= false;
			
			PassTurn(autoActionDelay);
		}
	}
	
	/// <summary>
	/// Each card goes back to the deck, hidden at the local origin; the list is emptied only after
	/// the loop.
	/// </summary>
	private void ResetCards (List<Card> _cards) 
	{
		for (int j = 0; j < _cards.Count; j++)
		{
			_cards[j].@object.gameObject.SetActive(false);
			
			deckCards.Add(_cards[j]);
			deckCards[deckCards.Count - 1].@object.localPosition = Vector3.zero;
		}
		
		_cards.Clear();
	}
	
	//----LOGIC FUNCTIONS----//
	
	public void TransferCard (Card _sourceCard, List<Card> _destinationCards, Vector2 _destinationSlot, bool _sort, bool _animate, Boo.Lang.ICallable _processFunction)
	{
		if (_sourceCard != null && _destinationCards != null)
		{
			if (_animate) StartCoroutine(MoveCard(_sourceCard, _destinationSlot, _processFunction));
			_destinationCards.Add(_sourceCard);
			_sourceCard = null;
			
			if (_sort && _destinationCards.Count > 1) _destinationCards.Sort(delegate(Card a, Card b) { return DescendingSorter(a, b); });
		}
	}
	
	private IEnumerator MoveCard (Card _card, Vector2 _target, Boo.Lang.ICallable _processFunction)
	{
		cardMoves	= true;
		
		float		elapsedTime = 0;
		
		while (Vector2.Distance(_card.@object.position, _target) > 1)
		{
			// The start point is the current position and t grows each frame, so the card eases
			// in; once t reaches 1, Lerp lands on the target, so a move ends after about
			// cardMovementTime.
			_card.@object.position = Vector2.Lerp(_card.@object.position, _target, elapsedTime / cardMovementTime);
			elapsedTime += Time.deltaTime;
			
			yield return null;
		}
		
		_card.@object.position = _target;
		
		if (_processFunction != null) _processFunction.Call(new object[] { _card });
		
		cardMoves	= false;
	}
	
	private void HideMinorCards (Card _card)
	{
		int		i;

		// Finds which side owns the card, then leaves only that stack's top card visible.
		if (playerCards[_card.suit].Contains(_card))	//the taker's slot, whether or not the turn has passed yet
		{
			for (i = 0; i < playerCards[_card.suit].Count; i++)
				playerCards[_card.suit][i].@object.gameObject.SetActive(false);
			if (playerCards[_card.suit].Count > 0)
				playerCards[_card.suit][0].@object.gameObject.SetActive(true);
		}
		else
		{
			for (i = 0; i < enemyCards[_card.suit].Count; i++)
				enemyCards[_card.suit][i].@object.gameObject.SetActive(false);
			if (enemyCards[_card.suit].Count > 0)
				enemyCards[_card.suit][0].@object.gameObject.SetActive(true);
		}
	}
	
	private void HideCard (Card _card)
	{
		if (_card != null)
			_card.@object.gameObject.SetActive(false);
	}
	
	//Returns slot index or -1 if no card has found
	private int PickSlotInCoordinates (Vector2[] _slots, Vector2 _coordinates, List<Card>[] _cards)
	{
		Rect	slotRect = new Rect();
		int		pickedSlot = -1;
		
		//Simple rect based picker, in general
		for (int i = 0; i < _slots.Length; i++)
		{
			// Each slot's hit area is a rect the size of the deck image, centred on the slot; the
			// first slot that contains the point and has a non-empty stack wins.
			slotRect = Rect.MinMaxRect(
				_slots[i].x - deck.rectTransform.rect.width/2, 
				_slots[i].y - deck.rectTransform.rect.height/2, 
				_slots[i].x + deck.rectTransform.rect.width/2,
				_slots[i].y + deck.rectTransform.rect.height/2);
			
			if (slotRect.Contains(_coordinates) && _cards[i].Count > 0) 
			{
				pickedSlot = i;
				break;
			}
		}
		
		return pickedSlot;
	}
	
	public void SetPickedSlot (int _slot)
	{
		specialCard.pickedSlot = _slot;
	}
	
	//----EVENT FUNCTIONS----//
	
	public void ResetEvent (float _delay)
	{
		Invoke("ResetEvent", _delay);
	}
	
	public void ResetEvent ()
	{
		gameEvent = GameEvent.None;
	}
	
	//----POOL FUNCTIONS----//
	
	public bool IsSuitInPool (int _suit)
	{
		bool	checkResult = suitsInPool > 0;
		
		// Shifts the suit's bit to the bottom and tests it, e.g. mask 5 (binary 101) gives true
		// for suit 2 and false for suit 1.
		if (checkResult) checkResult = (suitsInPool >> _suit)%2 != 0;
		
		return checkResult;
	}
	
	public void SuitToPool (int _suit)
	{
		suitsInPool |= 1 << _suit;
	}
	
	public void CallSpecialEvent (bool _call)
	{
		callSpecial = _call;
	}
	
	//----SORTING RELATED FUNCTIONS----//
	
	private int DescendingSorter (Card a, Card b)
	{
		// Positive when b is higher, which puts higher nominals first.
		return (a == null || b == null) ? 0 : b.nominal - a.nominal;
	}
	
	/// <summary>
	/// Wraps an Action&lt;Card&gt; as a Boo ICallable so MoveCard can call it with the moved card
	/// as the first argument.
	/// </summary>
	private class CardCallable : Boo.Lang.ICallable
	{
		private Action<Card>	function;
		
		public CardCallable (Action<Card> _function)
		{
			function = _function;
		}
		
		public object Call (object[] _args)
		{
			function((Card) _args[0]);
			return null;
		}
	}
}

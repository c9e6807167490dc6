using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpecialCard
{
	/// <summary>
	/// -1 means a pick is still needed. Every steal resets it, so the next special card prompts
	/// again.
	/// </summary>
	public int pickedSlot = -1;			//slot picked by player for steal/steal-to-pool (or negative if new pick is required)
	
	private Cards_GameLogic game;		//reference to Cards_GameLogic component
	
	public SpecialCard(Cards_GameLogic _game)
	{
		game = _game;	//save reference to Cards_GameLogic parent
	}
	
	public virtual void Process(SpecialCardType _specialCardType)	//process special card event (fail, steal-card and steal-to-pool)
	{
		switch(_specialCardType)
		{
			case SpecialCardType.Fail:	//fail
					// Fail waits half the usual auto-action delay.
					game.Fail(game.autoActionDelay/2);			//initiate Fail function in Cards_GameLogic (half of auto-action delay is a delay for this counter)
			break;
			
			// The card is ignored when the opponent's score is 0 or less, so top cards all of
			// nominal 0 count as nothing to steal.
			case SpecialCardType.StealCard:	//steal top card from opponent's slot (suit steal)
					//to match the rules: player can take a card from opponents slot only if player has at least one card in it.  
					if ((game.playerTurn && game.enemyScore <= 0) || (!game.playerTurn && game.playerScore <= 0)) game.gameEvent = GameEvent.None; //if they do not -> diactivate event (to ignore this special card)
					else
					{
						// On the first pass a human mover gets a pick prompt and the switch is
						// left. Once pickedSlot is set, Process runs again and reaches the steal.
						// On the opponent's turn in PvE no prompt is raised, and StealCard returns
						// at once unless pickedSlot was set beforehand.
						if (pickedSlot < 0) if (game.playerTurn || !game.enemyAI) 	//if no slot was picked yet
							{
								game.CallSpecialEvent(true);		//call special card event (Picku suit event for current player)
								break;								//break from this special card case
							}
							StealCard(pickedSlot);					//otherwise steal card with picked suit (pickedSlot)
					}
			break;
			
			// This card is also ignored when the pool is full (inPool has reached
			// poolCards.Length); auto TAKE is still checked.
			case SpecialCardType.StealToPool:	//steal top card from opponent's slot and place it to the pool (suit steal)
					//to match the rules: player can take a card from opponents slot only if player has at least one card in it.  
					if ((game.playerTurn && game.enemyScore <= 0) || (!game.playerTurn && game.playerScore <= 0) || game.inPool >= game.poolCards.Length)
					{
						game.gameEvent = GameEvent.None;	//if they do not -> diactivate event (to ignore this special card)
						game.CheckAutoTake();				//check for automatic TAKE action
					}
					else
					{
						if (pickedSlot < 0) if (game.playerTurn || !game.enemyAI)	//if no slot was picked yet
							{
								game.CallSpecialEvent(true);		//call special card event (Picku suit event for current player)
								break;								//break from this special card case
							}
							StealToPool(pickedSlot);				//otherwise steal to pool card with picked suit (pickedSlot)
					}
			break;
		}
	}
	
	public virtual void StealCard(int _suit)
	{
		if (_suit < 0) return;						//break function if no suit was specified
		game.CallSpecialEvent(false);				//start Special event
		
		// Slot index 0 is the top, face-up card. The mover takes it from the other side's slot of
		// the same suit.
		if (game.playerTurn)						//if highlighted opponent cards of that suit for player
		{
			game.TransferCard(
					game.enemyCards[_suit][0],		//move the top card of enemy's slot
					game.playerCards[_suit], 		//to the player's one
					game.playerSlots[_suit],		//with it's slot
					true,							//possible only in active game (without +/- move)
					true,							//set open (as player's cards)
					null);
			if (game.enemyCards[_suit].Count > 0) game.enemyCards[_suit].RemoveAt(0);								//if cards left in slot - remove top card from opponent's slot
			// The next card becomes the top and is shown.
			if (game.enemyCards[_suit].Count > 0) game.enemyCards[_suit][0].@object.gameObject.SetActive(true);		//if cards left in slot - activate first (top) card in opponent's slot
		}
		else										//if highlighted player cards of that suit for opponent
		{
			game.TransferCard(
					game.playerCards[_suit][0],		//move the top card of player's slot
					game.enemyCards[_suit], 		//to the opponent's one
					game.enemySlots[_suit],			//with it's slot
					true,							//possible only in active game (without +/- move)
					true,							//set open (as opponent's cards)
					null);
			if (game.playerCards[_suit].Count > 0) game.playerCards[_suit].RemoveAt(0);								//if cards left in slot - remove top card from player's slot
			if (game.playerCards[_suit].Count > 0) game.playerCards[_suit][0].@object.gameObject.SetActive(true);	//if cards left in slot - activate first (top) card in players slot
		}
		
		// Both scores are recomputed, since a steal changes each side.
		game.playerScore = CalculateScore(game.playerCards);	//re-calculate player score
		game.enemyScore = CalculateScore(game.enemyCards);		//re-calculate opponent score
		
		game.ResetEvent(game.autoActionDelay);		//reset event (Reset event timer)
		
		game.CheckAutoTake();						//check for automatic TAKE action
		
		pickedSlot = -1;							//reset picked slot status
	}
	
	//steal top card from opponent's slot and place it to the pool (suit steal)
	public virtual void StealToPool(int _suit)
	{
		if (_suit < 0) return;	//break function if no suit was specified
		game.CallSpecialEvent(false); //start Special event
		
		if (game.playerTurn)	//if player picks the card
		{
			game.CardToPool(game.enemyCards[_suit], 0);				//move cards with with it's slot to Pool
			
			if (game.enemyCards[_suit].Count > 0) game.enemyCards[_suit][0].@object.gameObject.SetActive(true);	//if cards left in slot - activate first (top) card in opponent's slot
			game.enemyScore = CalculateScore(game.enemyCards);													//re-calculate opponent score
		}
		else					//if opponent picks the card
		{
			game.CardToPool(game.playerCards[_suit], 0);							//move cards with with it's slot to Pool
			
			if (game.playerCards[_suit].Count > 0) game.playerCards[_suit][0].@object.gameObject.SetActive(true);//if cards left in slot - activate first (top) card in players slot
			game.playerScore = CalculateScore(game.playerCards);												//re-calculate player score
		}
		if (game.gameEvent != GameEvent.Fail)								//unless the stolen card has busted the pool
		{
			game.ResetEvent(game.autoActionDelay);							//reset event (Reset event timer)
			game.CheckAutoTake();											//check for automatic TAKE action
		}
		
		pickedSlot = -1;													//reset picked slot status
	}
	
	//Calculate score of the cards (current tops card in slots)
	public virtual int CalculateScore(List<Card>[] _cards)
	{
		// Only the top card of each slot counts: tops 5, 3 and 7 with one empty slot give 15.
		var score = 0;									//define local variable score
		for (var i=0; i<_cards.Length; i++)				//for all slots
			if (_cards[i].Count > 0) score+=_cards[i][0].nominal;	//if has cards -> add first (and only visiable face up) card nominal to the score
		return score;			//return calculated score
	}
}

/*
 * Plays the opponent's side through the shared Cards_GameLogic. BeginTurn sets a per-turn risk
 * threshold from the scores and the deck's progress, then pulls a card. After each pull the game
 * calls ProcessTurn, which either resolves a new special card or adds the pulled card's value to a
 * running pool weight. It then takes the pool or pulls again. For steal cards it scores each of
 * the player's suit stacks, passes the best slot to the game through SetPickedSlot, and resumes
 * ProcessTurn.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;

[Serializable]
public class Cards_EnemyAI : MonoBehaviour 
{
	public float	randomness;
	public int		riskFactor = 5;
	
	private Cards_GameLogic	game;
	private int				poolWeigh;
	private int				startWeighLimit;
	/// <summary>
	/// Pool count at which the last special card was resolved, or -1; it keeps ProcessTurn from
	/// handling the same special card twice.
	/// </summary>
	private int				specialyProcessed = -1;
	
	public void Init (Cards_GameLogic _game)
	{
		game = _game;
		
		poolWeigh		= 0;
		startWeighLimit	= riskFactor;
	}
	
	public void BeginTurn (float _delay)
	{
		Invoke("BeginTurn", _delay);
	}
	
	public void BeginTurn ()
	{
		poolWeigh		= 0;
		riskFactor		= startWeighLimit;
		
		// Each bonus raises the weight the AI accepts before taking; e.g. base 5 with the player
		// ahead by over a quarter of the remaining deck value and under a quarter of the deck left
		// gives 5+2+3 = 10.
		if (game.playerScore - game.enemyScore > game.deckScore * 0.25f)
			riskFactor += 2;
		if (game.enemyScore - game.playerScore > game.deckScore * 0.25f)
			riskFactor += 3;
		if (game.remainCards < game.totalCards * 0.25f || game.remainCards > game.totalCards * 0.75f)
			riskFactor += 3;
		
		// The jitter scales with randomness; for riskFactor 8 and randomness 0.5 the range is
		// -3.5..4.5, so the truncated threshold lands between 4 and 12.
		riskFactor = (int)(riskFactor + UnityEngine.Random.Range(((-riskFactor + 1) * randomness), ((riskFactor + 1) * randomness)));
		
		specialyProcessed = -1;
		
		game.PullCard();
	}
	
	public void ProcessTurn (float _delay)
	{
		Invoke("ProcessTurn", _delay);
	}
	
	public void ProcessTurn ()
	{
		Card	target = null;
		
		if (game.inPool > 0 && game.inPool <= game.poolCards.Length) 
			target = game.poolCards[game.inPool - 1];
		if (game.gameEvent != GameEvent.Fail && !game.playerTurn && target != null) 
			if (target.suit < 0 && specialyProcessed != game.inPool) //target is special and is't processed yet
				StartCoroutine(ProcessSpecialCard((SpecialCardType) (-target.suit)));
			else CheckPoolWeight(target);
	}
	
	public void CheckPoolWeight (Card _poolCard)
	{
		int		weighAdd = 0;
		
		if (_poolCard.suit >= 0)
		{
			specialyProcessed = -1;
		
			if (game.inPool > 0)
				poolWeigh++;
			
			// Stacks are sorted high to low, so [0] is the enemy's scoring card and only the gain
			// over it counts: a pulled 7 over a top 4 adds 3, over a top 9 adds nothing.
			if (game.enemyCards[_poolCard.suit].Count <= 0)
				weighAdd = _poolCard.nominal;
			else if (_poolCard.nominal > game.enemyCards[_poolCard.suit][0].nominal)
				weighAdd = _poolCard.nominal - game.enemyCards[_poolCard.suit][0].nominal;
			
			poolWeigh += weighAdd;
			
			if (game.enemyScore + weighAdd > game.playerScore && game.playerScore > game.enemyScore)
				poolWeigh += 2;
			if (game.enemyScore > game.playerScore && game.remainCards < (game.poolCards.Length - game.inPool))
				riskFactor += 4;
		}
		
		if (poolWeigh > riskFactor || game.inPool >= game.poolCards.Length)
			game.Take(game.autoActionDelay);
		else game.PullCard();
	}
	
	public IEnumerator ProcessSpecialCard (SpecialCardType _specialCardType)
	{
		game.CheckSpecial();
		
		yield return new WaitForSeconds(game.autoActionDelay/2);
		
		switch (_specialCardType)
		{
			case SpecialCardType.StealCard:
				StealCard(true);
				break;
			case SpecialCardType.StealToPool:
				StealCard(false);
				break;
		}
	}
	
	public void StealCard (bool _toHand)
	{
		int[]	stealGains = new int[game.playerCards.Length];
		int		pickedSlot = -1;
		
		for (int i = 0; i < game.playerCards.Length; i++)
			if (game.playerCards[i].Count > 0)
				if (_toHand || !game.IsSuitInPool(i))
				{
					if (game.enemyCards[i].Count <= 0)
						stealGains[i] += game.playerCards[i][0].nominal;
					else if (game.playerCards[i][0].nominal > game.enemyCards[i][0].nominal)
						stealGains[i] += game.playerCards[i][0].nominal - game.enemyCards[i][0].nominal;
					
					// Adds what the player would lose: the drop from their top card to the next,
					// or the whole top card if it is their only one.
					if (game.playerCards[i].Count > 1)
						stealGains[i] += game.playerCards[i][0].nominal - game.playerCards[i][1].nominal;
					else stealGains[i] += game.playerCards[i][0].nominal;
					
					if (game.enemyCards[i].Count > 0)
					{
						if (game.enemyCards[i].Count == 1)
							stealGains[i] += game.playerCards[i][0].nominal / 3;
						else if (game.playerCards[i][0].nominal > game.enemyCards[i][1].nominal)
							stealGains[i] += (game.playerCards[i][0].nominal - game.enemyCards[i][1].nominal) / 3;
					}
					
					stealGains[i] = (int)(stealGains[i] + UnityEngine.Random.Range(-stealGains[i] * randomness, (stealGains[i] + 1) * randomness));
					
					// This only marks that some suit qualified; the best one is chosen below.
					pickedSlot = 0;
				}
				
		// If nothing qualified, the first non-empty player stack is used, or -1 if the player has
		// no cards.
		if (pickedSlot < 0)
		{
			for (int i = 0; i < game.playerCards.Length; i++)
				if (game.playerCards[i].Count > 0)
				{
					pickedSlot = i;
					break;
				}
		}
		else 
		{
			for (int i = 1; i < stealGains.Length; i++)
				if (stealGains[i] > stealGains[pickedSlot])
					pickedSlot = i;
		}
					
		game.SetPickedSlot(pickedSlot);
		game.CheckSpecial();
		
		specialyProcessed = game.inPool;
		
		ProcessTurn(game.autoActionDelay/2);
	}
}

/*
 * Plain serializable data for the card game: a Card ties a UI transform to a suit index and a
 * nominal value, and the two enums name the game's event states and the kinds of special card.
 */
using UnityEngine;
using System;
using Boo.Lang;

[Serializable]
public class Card 
{
	public RectTransform	@object;
	public int				suit;
	public int				nominal;
}

[Serializable]
public class SpecialCardInfo 
{
	public string			caption;
	public Sprite			image = new Sprite();
	public SpecialCardType	type;
	public int				quantity;
	public Color			color = Color.white;
}

[Serializable]
public class Suit 
{
	public Sprite		image = new Sprite();
	public Color		color = Color.white;
}

public enum GameEvent
{
	None,
	Start,
	PullCard,
	Fail,
	Take,
	PassTurn,
	Win,
	Lose,
	Restart,
	GameOver,
	SpecialCard
}

//a special card's suit is -(int)type
public enum SpecialCardType
{
	None = 0,
	Fail,
	StealCard,
	StealToPool
}

using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
[ExecuteInEditMode]
[RequireComponent(typeof(Cards_GameLogic))]
public partial class Cards_Generator : MonoBehaviour
{
	/// <summary>
	/// Runs in edit mode to build slots and a deck for the Cards_GameLogic on the same object.
	/// After Generate it re-enables GameLogic and disables itself.
	/// </summary>
	public int poolLength = 6;					//length of current round pool (amount of cards and slots in pool)
	public int cardsPerSuit = 6;				//amount of cards in each suit
	public int minNominal = 2;					//minimum nominal of card of any suit (2 for 36 cards in each suit)
	public float slotsSpace = 0.1f;				//relative space between slots
	
	public Suit[] suits;						//list of suits
	public SpecialCardInfo[] specialCards;		//list of special cards
	
	public Sprite cardCover;					//card backside

	public RectTransform cardPrefab;			//default card prefab
	public RectTransform specialCardPrefab;		//special card prefab
	
	public RectTransform slotPrefab;			//prefab for each Suit slot
	
	public RectTransform playerPanel;			//Player's slots panel
	public RectTransform enemyPanel;			//Opponent's slots panel
	public RectTransform poolPanel;				//Pool panel (Deck is placed here too)
	public RectTransform controlPanel;			//Buttons panel (Take, DrawCard)
	
	

	private RectTransform deckTransform;		//Deck RectTransform
	private Cards_GameLogic game;				//reference to main game GameLogic component
	private Vector2 relativeCardSize;			//relative card size (degine by SlotPrefab)
	
	//Main function to build the game with defined parameters (actual generation)
	public void Generate()
	{
		//------------FIX ERRORS---------------
		if (suits.Length < 4)
		{
			// Fewer than 4 suits are replaced by four default Suit entries, dropping whatever was
			// set.
			suits = new Suit[] { new Suit(), new Suit(), new Suit(), new Suit() };
			Debug.LogError("CARDS GENERATION: Suits amount should be > 3   <RESETED>");
		}
		if (cardsPerSuit < 2)
		{
			cardsPerSuit = 2;
			Debug.LogWarning("CARDS GENERATION: cardsPerSuit  should be > 1   <RESETED>");
		}
		if (minNominal < 0)
		{
			minNominal = 0;
			Debug.LogWarning("CARDS GENERATION: minNominal  should be >= 0   <RESETED>");
		}
		
		// The pool holds at least 2 cards and at most one fewer than there are suits. With 4 suits
		// the default 6 becomes 3.
		poolLength = Mathf.Clamp(poolLength, 2, suits.Length-1);	//attach poolLength to suits.length-1;
		
		//------------BASICS---------------
		relativeCardSize = GetRelativeCardSize(slotPrefab, enemyPanel, suits.Length);	//set card relative size according to slotPrefab and slots amount (suits amount) 
		
		game = GetComponent<Cards_GameLogic>();				//get Cards_GameLogic component
		// GameLogic stays off while its lists and slots are rebuilt, and is switched back on at
		// the end.
		game.enabled = false;								//diactivate GameLogic component
		
		// This must run before GenerateDeck, which appends to game.deckCards; otherwise a second
		// run would hold both old and new cards.
		ClearOldGeneration();								//remove older objects and cards (in case generation repeated)
		
		//------------GENERATE DECK---------------
		GenerateDeck(cardPrefab, specialCardPrefab, poolLength);	//generate deck with regular and special cards (positioned in Pool)
		
		//------------GENERATE CONTROL PANEL---------------
		if (controlPanel)			//if control panel is defined
		{
			//position Control Panel filling space right of the pool
			controlPanel.anchorMin = new Vector2(relativeCardSize.x*slotsSpace + (poolLength+1) * relativeCardSize.x * (1+slotsSpace), 0 + relativeCardSize.y*slotsSpace/2);		//position left edge
			// The left edge above sits one gap past a full extra slot. With card width 0.1,
			// slotsSpace 0.1 and poolLength 3, the deck spans 0.34 to 0.44 and the panel starts at
			// 0.45.
			controlPanel.anchorMax = new Vector2(1 - relativeCardSize.x*slotsSpace, 1 - relativeCardSize.y*slotsSpace/2);											//position right edge
			controlPanel.offsetMin = Vector2.zero;			//no offset for left edge
			controlPanel.offsetMax = Vector2.zero;			//no offset for right edge
	 	}		//there is no else part because Control Panel is optional
		
		
		//------------SETUP GAMELOGIC---------------
		game.suitsAmount = suits.Length;									//Setup suits amount
		game.deck = deckTransform.GetComponent<Image>();					//Setup Deck component
		game.playerSlots = GenerateSlots(slotPrefab, playerPanel, suits.Length, true);		//generate player slots (Suits)
		game.enemySlots = GenerateSlots(slotPrefab, enemyPanel, suits.Length, true);		//generate enemy slots (Suits)
		game.poolSlots = GenerateSlots(slotPrefab, poolPanel, poolLength, false);			//generate Pool slots (equal to Cards)
		// The deck was created before the pool slots. Shifting it by the whole child count puts it
		// after all of them.
		MoveInHierarchy(deckTransform, deckTransform.parent.childCount);					//move Deck to the end of the chain (to the end of Pool slots)
		game.inPool = poolLength;					//Setup amount of cards visible (Pool is full)

		game.enabled = true;	//enable GameLogic component
		
		enabled = false;		//disable current (Cards_Generator) component
	}
	
	//get relative size of a Card according to slot prefab size, parent's and slots (suits) amount
	public Vector2 GetRelativeCardSize(RectTransform _prefab, RectTransform _parent, int _quantity)
	{
		float ratio = _prefab.rect.width / _prefab.rect.height;		//get width/height ratio for each slot
		var _size = new Vector2();										//localy defined _size for calculations
		
		// Sizes are fractions of the parent rect and are used as anchors. Example: parent
		// 1000x100, slot ratio 0.7, 4 slots need 4*70*1.1 = 308, which is at most 1000, so height
		// is 1 and width is 0.07.
		if (_quantity * _parent.rect.height*ratio*(1+slotsSpace) <= _parent.rect.width)	//if slots can fit in one line horizontally
		{
			_size.y = 1;											//slot height = 1
			_size.x = _parent.rect.height*ratio / _parent.rect.width;	//slot width equals it's height with ratio applied
		}
		else			//if it does not fit in one line horizontally 
		{
			// Example: parent 200x100 with the same slot needs 308, which is over 200. Width =
			// 1/4/1.1 ≈ 0.227, reduced by 0.227*0.1/4 to ≈ 0.222, and height = 0.222/0.7*2 ≈ 0.63.
			_size.x = _parent.rect.width / _quantity / (1+slotsSpace) / _parent.rect.width;		//slot width = parent width divided by slots amount
			_size.x = _size.x - _size.x*slotsSpace/_quantity;	//make sure it's included to count slotsSpace
			// Clamp01 keeps the height within the parent when the ratio would push it past 1.
			_size.y = Mathf.Clamp01( _size.x /ratio * _parent.rect.width / _parent.rect.height);	//slot height is equals it's width/ratio
		}
		return _size;		//return calculated relative size
	}
	
	//Generate deck with regular and special cards (positioned in pool)
	public void GenerateDeck(RectTransform _prefab, RectTransform _prefabSpecial, int _poolLength)
	{
		GameObject _deck = null;												//localy defined empty _deck object 
		_deck = new GameObject();												//create new game object
		_deck.name = "Deck";													//name is Deck
		_deck.transform.parent = poolPanel;										//move to pool panel
		// Adding an Image also gives the object a RectTransform, which the GetComponent below
		// relies on.
		Image _image = _deck.AddComponent<Image>();								//add Image component to deck and save it to _images for convenience
		_image.sprite = cardCover;												//set card background as deck background 
		_deck.AddComponent<Button>();											//add Button component (to call DrawCard() on click)
		deckTransform = _deck.GetComponent<RectTransform>();					//save deck rect transform for convenience
		// relativeCardSize was measured on enemyPanel but is applied in poolPanel. The y value
		// (1-height)/2 centres the deck vertically, e.g. height 0.6 spans 0.2 to 0.8.
		deckTransform.anchorMin = new Vector2(relativeCardSize.x*slotsSpace + _poolLength * relativeCardSize.x*(1+slotsSpace), (1-relativeCardSize.y)/2);	//position deck at the left edge of Pool's empty area
		deckTransform.anchorMax = new Vector2(deckTransform.anchorMin.x + relativeCardSize.x, deckTransform.anchorMin.y + relativeCardSize.y);					//resize the decks (Pool is full, so generated full deck to set max anchor)
		deckTransform.offsetMin = Vector2.zero;								//no offset for left edge
		deckTransform.offsetMax = Vector2.zero;								//no offset for right edge
		
		int i;	//localy defined loop variable
		
        // Regular cards are added first and special ones after, so deckCards starts in that order.
        for (i=0; i<suits.Length; i++) GenerateCardsOfSuit(_prefab, _deck.transform as RectTransform, i, cardsPerSuit, minNominal);	//generate Cards of each suit
        for (i=0; i<specialCards.Length; i++) GenerateSpecialCards(_prefabSpecial, _deck.transform as RectTransform, specialCards[i]);	//generate Special Cards
        
        game.startDeckScore = 0;	//localy count total sum of the nominals of all cards
        // Example: 4 suits of 6 cards from nominal 2 give 2..7 per suit, 27 each, 108 in total.
        // Special cards add their nominal too.
        for (i=0; i<game.deckCards.Count; i++) game.startDeckScore += game.deckCards[i].nominal;
	}
	
	//Generate Special Cards
	public void GenerateSpecialCards(RectTransform _prefab, RectTransform _parent, SpecialCardInfo _specialCard)
	{
		Component[] images = null;									//localy defined empty images array
		if (_specialCard.type != SpecialCardType.None)					//if special card defied
		{
			for (var i=0; i<_specialCard.quantity; i++)					//generate Special Cards of defined Type
			{                              
                Card _card = new Card();								//create new Card instance
                // The type is stored negated in suit; readers negate it back to get the type.
                _card.suit = -(int)_specialCard.type;					//set suit to opposite of defined Special Card Type
                _card.@object = Instantiate(_prefab);					//instantiate card prefab (Default or custom)
                _card.@object.gameObject.SetActive(true);				//activate card
                _card.@object.gameObject.name = "Card_Special_"+_specialCard.type.ToString() ;	//name of card object (equal to Special Card Type)
                _card.@object.SetParent(_parent);						//place card to panel
                _card.@object.anchorMin = Vector2.zero;					//card will fill whole panel size (without anchor values)
                _card.@object.anchorMax = Vector2.one;					//card will fill whole panel size (without anchor values)
                _card.@object.offsetMin = Vector2.zero;					//no offset from left edge
                _card.@object.offsetMax = Vector2.zero;					//no offset from right edge
        
		        // A fully transparent colour, such as an unset one, would hide the symbol, so it
		        // is replaced by white.
		        if (_specialCard.color.a == 0) _specialCard.color = Color.white;	//setup special card image to be white (to display as wanted)
		        images = _card.@object.GetComponentsInChildren(typeof(Image));			//get card images (main card is a panel, them witch Suite symbol on it in the middle)
		        // GetComponentsInChildren lists the card's own Image first, so index 0, the
		        // background, keeps its look.
		        for (var j=1; j<images.Length; j++)	//start from 1 because 0 is for main card (background)	//set image and it's color for each image in card
		        {
		        	(images[j] as Image).sprite = _specialCard.image;				//set image sprite
		        	(images[j] as Image).color = _specialCard.color;				//set image color
		        }
	            _card.@object.gameObject.SetActive(false);				//diactivate card
	            game.deckCards.Add(_card);								//add card to deck
	        }
        }
	}
	
	//Generate new set of Cards of _suitId Suit with defined nominal
	public void GenerateCardsOfSuit(RectTransform _prefab, RectTransform _parent, int _suitId, int _cardsPerSuit, int _startNominal)
	{
		Component[] images = null;									//localy defined images array
		
		for (var i=0; i<_cardsPerSuit; i++)			//repeate for each card of defined Suit   
		{                              
                var _card = new Card();								//create new Card object
                _card.suit = _suitId;								//set card's Suit
                _card.nominal = _startNominal+i;					//set card's Nominal
                _card.@object = Instantiate(_prefab);				//instantiate card prefab (Default or custom)
                _card.@object.gameObject.SetActive(true);			//activate card
                _card.@object.gameObject.name = "Card_Suit"+_suitId+"_"+(_startNominal+i);	//give card a name (sinche it will be card without text and special image)
                _card.@object.SetParent(_parent);					//place card to panel
                _card.@object.anchorMin = Vector2.zero;				//card will fill whole panel space (without anchors)
                _card.@object.anchorMax = Vector2.one;				//card will fill whole panel space (without anchors)
                _card.@object.offsetMin = Vector2.zero;				//no offset for left edge
                _card.@object.offsetMax = Vector2.zero;				//no offset for right edge
                
                if (suits[_suitId].color.a == 0) suits[_suitId].color = Color.white;	//setup card image to be white (to display as wanted)
		        images = _card.@object.GetComponentsInChildren(typeof(Image));				//get card images (main card is a panel, them witch Suite symbol on it in the middle)
		        for (var j=1; j<images.Length; j++)	//start from 1 because 0 is for main card (background)   //set image and image color for each image component
		        {
		        	(images[j] as Image).sprite = suits[_suitId].image;				//setup image sprite
		        	(images[j] as Image).color = suits[_suitId].color;				//setup image color
		        }
		        Component[] texts = _card.@object.GetComponentsInChildren(typeof(Text)); //get text from card image
		        for (var k=0; k<texts.Length; k++)		//setup nominal text for each text in card
		        {
		        	(texts[k] as Text).text = (_startNominal+i).ToString();							//setup card nominal as text
		        }
	            // Cards stay inactive in the deck until dealt.
	            _card.@object.gameObject.SetActive(false);			//diactivate card (before deal)
	            game.deckCards.Add(_card);							//add card to deck
	        }
	}
	
	//Clear old objects and cards (in case regeneration repeated)
	public void ClearOldGeneration()
	{
		GameObject _obj = null;
		List<GameObject> _list = new List<GameObject>();
		int i;
		
		for (i=0; i<playerPanel.childCount; i++)		//find all Suits slots in Player's panel
		{
			_obj = playerPanel.GetChild(i).gameObject;			//get currend object from panel childs
			// Children are matched by name only. Anything under these panels whose name contains
			// these words is removed.
			if (_obj.name.Contains("SuitSlot_")) _list.Add(_obj);	//if childs name contains "SuitSlot_" then add it to remove list
		}
		
		for (i=0; i<enemyPanel.childCount; i++)				//find all Suits slots in Enemy's panel
		{
			_obj = enemyPanel.GetChild(i).gameObject;			//get currend object from panel childs
			if (_obj.name.Contains("SuitSlot_")) _list.Add(_obj);	//if childs name contains "SuitSlot_" then add it to remove list
		}
		
		for (i=0; i<poolPanel.childCount; i++)				//find all Suits slots and the DECK object in Pool panel
		{
			_obj = poolPanel.GetChild(i).gameObject;			//get currend object from panel childs
			if (_obj.name.Contains("SuitSlot_") || _obj.name.Contains("Deck")) _list.Add(_obj);	//if childs name contains "SuitSlot_"or "Deck" then add it to remove list
		}
		
		if (deckTransform) _list.Add(deckTransform.gameObject);	//if deck object was defined, then add it to remove list too
		
		// Objects are gathered first and destroyed after, since destroying inside the loops would
		// shift child indices. DestroyImmediate is used because Destroy cannot run in edit mode.
		foreach (GameObject _removeObj in _list) DestroyImmediate(_removeObj);		//destroy all gatherd objects (slots and deck)
		// Card objects were children of the deck and go with it, so only the list needs clearing.
		if (game.deckCards != null) game.deckCards.Clear();	//if defined, then clear deck
	}
	
	//move item in the hierarchy (shift _delta)
	public void MoveInHierarchy(Transform _item, int _delta)
	{           
		// The shift is relative to the current index.
		_item.transform.SetSiblingIndex(_item.transform.GetSiblingIndex() + _delta);
	}
}

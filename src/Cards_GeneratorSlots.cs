using UnityEngine;
using UnityEngine.UI;

public partial class Cards_Generator
{
	//Generate _quantity slots from _prefab in _parent, placed left to right as the deck is; returns slots' centre positions
	public Vector2[] GenerateSlots(RectTransform _prefab, RectTransform _parent, int _quantity, bool _suitImages)
	{
		Vector2[] _positions = new Vector2[_quantity];						//localy defined slot positions
		
		for (var i=0; i<_quantity; i++)
		{
			RectTransform _slot = Instantiate(_prefab);						//instantiate slot prefab
			_slot.gameObject.SetActive(true);								//activate slot
			_slot.gameObject.name = "SuitSlot_"+i;							//name of slot (ClearOldGeneration finds it by this name)
			_slot.SetParent(_parent);										//place slot to panel
			_slot.anchorMin = new Vector2(relativeCardSize.x*slotsSpace + i * relativeCardSize.x*(1+slotsSpace), (1-relativeCardSize.y)/2);	//position slot as deck is positioned
			_slot.anchorMax = new Vector2(_slot.anchorMin.x + relativeCardSize.x, _slot.anchorMin.y + relativeCardSize.y);						//size of a card
			_slot.offsetMin = Vector2.zero;									//no offset for left edge
			_slot.offsetMax = Vector2.zero;									//no offset for right edge
			
			if (_suitImages)												//slot of a suit: show suit's image
			{
				Component[] images = _slot.GetComponentsInChildren(typeof(Image));
				for (var j=1; j<images.Length; j++)							//start from 1 because 0 is for slot background
				{
					(images[j] as Image).sprite = suits[i].image;			//setup image sprite
					(images[j] as Image).color = suits[i].color;			//setup image color
				}
			}
			_positions[i] = _slot.position;									//slot centre position
		}
		return _positions;
	}
}

/*
 * Popup for buying one bonus upgrade or decor item. Setup stores the item and price, fills the
 * current and next icons, and enables the buy button only when Reg.Bank covers the price. An item
 * already owned or at its top level gets a centred "item is" layout with no arrow, next icon or
 * button. Upgrade closes the popup through a handler named BuyBonus or BuyDecor, which sends the
 * item number to the parent by message.
 */
using UnityEngine;
using UnityEngine.UI;

public class WUpgradePopup : WBase
{ 
	public Image[] Images;
	public Text TextComment;
	public Button ButtonUpgrade;

	Sprite NormSprite;

	GameObject parent;
	bool isBuff;
	int
		numItem,
		price;

	/// <summary>
	/// Fixed indices into Images, which Setup fills from all child Images in hierarchy order, so
	/// the child layout must keep this order.
	/// </summary>
	int
		IdArrow = 2,
        IdCircl = 3,
        IdCircr = 4,
        IdCurr = 5,
		IdNext = 6;

	public bool Enabled {
		set {
			// The button's normal sprite is cached on first use so it can be restored after being
			// disabled.
			if (NormSprite == null)
				NormSprite = ButtonUpgrade.GetComponent <Image> ().sprite;
			
			ButtonUpgrade.interactable = value;
			
			if (value) {
				ButtonUpgrade.GetComponent <Image> ().sprite = NormSprite;
				TextComment.gameObject.SetActive (false);
			}
			else {
				ButtonUpgrade.GetComponent <Image> ().sprite = ButtonUpgrade.spriteState.disabledSprite;
                TextComment.text = Loc.GetString("GIVE_ME_A_MONEY");
            }
		}
	}


	public void Setup (GameObject _parent, bool _is_buff, int _num_item, int _price)
	{
		parent = _parent;
		isBuff = _is_buff;
		numItem = _num_item;
		price = _price;
		Images = GetComponentsInChildren <Image> ();

		// The button is enabled only when the bank holds at least the price.
		Enabled = Reg.Bank >= _price;

		ButtonUpgrade.GetComponentInChildren <Text> ().text = price.ToString ();

		if (isBuff) {
			// Bonus icons are stored three per item, indexed by item times 3 plus the current
			// level. For example, item 2 at level 1 shows icon 7 now and icon 8 next. Next is null
			// past the array's end.
			Images [IdCurr].sprite = InSceneShop.Self.IconsBonuses [numItem * 3 + Reg.Upgrades [numItem]];
			Images [IdNext].sprite = 
				numItem * 3 + (Reg.Upgrades [numItem] + 1) < InSceneShop.Self.IconsBonuses.Length ?
				InSceneShop.Self.IconsBonuses [numItem * 3 + (Reg.Upgrades [numItem] + 1)] : 
				null;
			Images [IdCurr].SetNativeSize ();
			Images [IdNext].SetNativeSize ();
		}
		else {
			// Decor items are numbered from 5, so item 5 uses cached icon 0.
			Images [IdCurr].sprite = Reg.CachedDecorIcons [numItem - 5];
			Images [IdCurr].SetNativeSize ();
		}

		// A bonus counts as done when its price is -1, and a decor item when its Upgrades value is
		// 1.
		if (isBuff ? price == -1 : Reg.Upgrades [numItem] == 1) {
			TextComment.color = Color.green;
			TextComment.text = Loc.GetString("ITEM_IS");
			TextComment.gameObject.SetActive (true);
			TextComment.transform.position -= new Vector3 (0f, 0.33f, 0f);

			// The current icon and the left circle are moved to x 0 at the icon's height.
			Transform t = Images [IdCircl].transform;
			float x = 0;
			var pos = Images [IdCurr].transform.position;
			var p = new Vector2 (x, pos.y);
			Images [IdCurr].transform.position = p;
			t.position = p;

			Images [IdArrow].gameObject.SetActive (false);
            Images[IdCircr].gameObject.SetActive(false);
            Images [IdNext].gameObject.SetActive (false);
			ButtonUpgrade.gameObject.SetActive (false);
		}
	}

	public void Upgrade ()
	{
		if (isBuff)
			CloseParam ("BuyBonus");
		else
			CloseParam ("BuyDecor");
	}

	void BuyBonus ()
	{
		// The parent receives the item number by message and must have a BuyBonus method.
		parent.SendMessage ("BuyBonus", numItem);
		Destroy ();
	}

	void BuyDecor ()
	{
		parent.SendMessage ("BuyDecor", numItem);
		Destroy ();
	}
}

/*
 * Button states 0–3, with COUNT equal to ButtonState_Max_ (4), plus Button_Item_Info describing
 * one item's display and equip data.
 */
using UnityEngine;

using static UI.ResourceManager;


public enum CHARSELECT_BUTTONSTATE_ : int
{
	BuyGold = 0,
	BuyCash,
	JoinParty,
	LeaveParty,
	ButtonState_Max_,
	COUNT = ButtonState_Max_,
}

public struct Button_Item_Info
{
	public int	grade;
	public int	level;
	public string iconPath;
	public string itemName;
	public int	stack;
	public int	item_id;
	public int	equipIndex;
	public DDCHARACTERCLASS_ equipClass;
};

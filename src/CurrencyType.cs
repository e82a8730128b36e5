/*
 * Currency codes with Empty = 0 and Type_Max = 6; Ton is an alias for Gold's value 2.
 */
using static UI.ResourceManager;
using UI.CS.Controller.Common;


public enum CurrencyType : int
{
	Empty = 0,
	Cash,
	Gold,
	Gems,
	Energy,
	Friendship,
	Type_Max,
	Ton = Gold
}

// The game's own LobbyShopExpensionFunc (missing from the first commit), written from its callers:
// the extra part of a lobby shop item (LobbyShopButtonInfo.expension) that the shop prefab fills
// in. No code reads into it.
[System.Serializable]
public class LobbyShopExpensionFunc
{
}

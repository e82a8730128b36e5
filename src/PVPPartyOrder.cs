namespace GameDataEditor
{
	/// <summary>
	/// A character's place in a PVP party. PVPGameController casts the roster index 0 to 2 to it,
	/// and PVPParty uses it to index the formation's pivots.
	/// </summary>
	public enum PVPPartyOrder : int
	{
		First_ = 0,
		Second_,
		Third_,
	}
}

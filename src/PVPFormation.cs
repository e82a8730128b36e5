namespace GameDataEditor
{
	/// <summary>
	/// A PVP party's formation. The value is the PVPMode_Formation row id and, less one, the index
	/// of PVPParty's formation pivots, so the values run 1 to 3.
	/// </summary>
	public enum PVPFormation : int
	{
		Default = 1,
		Attack,
		Defence,
	}
}

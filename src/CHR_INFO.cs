/*
 * Character record holding an id, experience, level, an array of skill ids and one shared skill
 * level.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public struct CHR_INFO
{
	public uint chr_id;
	public int exp;
	public byte level;
	public uint[] skill_id;
	public byte skill_lv;
}

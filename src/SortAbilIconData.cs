// SortAbilIconData: for one ability icon in the buff bar, whether
// an earlier icon already shows the same skill type (presence) and which button that is (index).
public class SortAbilIconData
{
	public bool presence;
	public int index;
}

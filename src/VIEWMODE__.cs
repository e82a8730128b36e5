/// <summary>
/// The party's view modes. FOWARD_, SIDE_, HELICAL_ and BOSS_ are 0 to 3: they index the four
/// item drop tables that DDGame loads for the view codes 'Forward', 'Side', 'Helical' and 'Boss',
/// and the VIEW_MODE__ names are the same four values. The six real modes fit the six slots of
/// LevelSpawner's active-mode table; VIEWMODE_MAX_ is the extra slot of the pet's pivot lists.
/// </summary>
public enum VIEWMODE__ : int
{
	FOWARD_ = 0,
	SIDE_,
	HELICAL_,
	BOSS_,
	BRIDGE_UP_,
	BRIDGE_DOWN_,
	VIEWMODE_MAX_,

	VIEW_MODE__FORWARD = FOWARD_,
	VIEW_MODE__HORIZONTAL = SIDE_,
	VIEW_MODE__HELICAL = HELICAL_,
	VIEW_MODE__BOSSBATTLE = BOSS_,
}

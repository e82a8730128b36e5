using System;
using UnityEngine;

// CGLogic: the opening CG (the story pictures shown before play).
// Its root object carries this component; Lua calls CGExit2 when the CG is skipped or over, which
// closes it.
public class CGLogic : MonoBehaviour
{
	static CGLogic st_Current;

	void Awake()
	{
		st_Current = this;
	}

	[AOT.MonoPInvokeCallback(typeof(Game.lua.lua_CFunction))]
	public static int CGExit2(IntPtr L)
	{
		if (st_Current != null)
		{
			Destroy(st_Current.gameObject);
			st_Current = null;
		}
		return 0;
	}
}

/*
 * tempfunc writes one line through CLogger; the lifecycle methods and 播放伤害值 have no effect.
 */
using UnityEngine;

public class temp : MonoBehaviour {
	public int data =1 ;
	public int getsettemp
	{
		get;
		set;
	}

	void Start () {
	
	}
	
	void Update () {
	
	}
	public void tempfunc()
	{
		CLogger.Log("in temp tempfunc===>");
	}

	public void 播放伤害值( int type , string data ,Vector3 v3)
	{
		int temp =0;
	}
}

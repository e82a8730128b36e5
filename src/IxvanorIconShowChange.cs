/*
 * Cycles through this object's children as a slideshow using NGUI position tweens. Update runs the
 * setup once while flag is 1: it collects every child except the first and starts ItemChange.
 * ItemChange alternates between two steps. One is a short wait that slides the current item to the
 * origin. The other is a 3-second hold that pushes the current item up, parks the previous item
 * below and advances the index, and then ItemChange restarts itself.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 增加图片切换效果
/// </summary>
public class IxvanorIconShowChange : MonoBehaviour {

	private GameObject[] itemOridlist;

	//控制循环图片位置的索引
	int Oridindex = 0;


	//tween移动的次数,3秒一次，0.2秒一次，0.5秒一次
	private int moveCount = 1;

	//tween移动的时间,2秒
	private int timesleeplength = 2;

	public int flag = 1;

	public static void IxvanorStartCoroutine()
	{

	}
	/// <summary>
	/// 协程执行图片切换
	/// </summary>
	/// <returns>The change.</returns>
	private IEnumerator ItemChange()
	{
		if (moveCount == 1) 
		{
			yield return new WaitForSeconds (0.2f);
			Debug.Log (Oridindex);
			TweenPosition.Begin(itemOridlist[Oridindex].gameObject, 0.5f, new Vector3(0,0,0));
			moveCount++;
		}
		else if (moveCount == 2) 
		{
			//现协程时间停止3秒
			yield return new WaitForSeconds (3f);


			moveCount = 1;

			//图片切换

			TweenPosition.Begin(itemOridlist[Oridindex].gameObject, 0.1f, new Vector3(0,180,0));

			// Wraps to the last item, so with 3 items and Oridindex 0 the previous item is index
			// 2.
			int tempOridindex = Oridindex - 1;
			if (tempOridindex == -1) 
			{
				tempOridindex = itemOridlist.Length - 1;
			}
			itemOridlist[tempOridindex].transform.localPosition = new Vector3(0,-180,0);
			Oridindex++;

			if (Oridindex == itemOridlist.Length) 
			{
				Oridindex = 0;
			}

		}

		yield return StartCoroutine("ItemChange");
	}
	

	void Update () 
	{
		

		if (flag == 1) 
		{

			#region  替换図片
			//替换图片的序列是从1开始，忽略0
			itemOridlist = new GameObject[this.transform.childCount-1];
			for (int i = 1; i < this.transform.childCount; i++) 
			{

				itemOridlist [i-1] = this.gameObject.transform.GetChild (i).gameObject;
			}

			#endregion
			StartCoroutine ("ItemChange");

			flag = 0;
		}


	}





}

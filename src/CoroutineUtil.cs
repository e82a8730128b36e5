using System.Collections;
using UnityEngine;

// CoroutineUtil: waits that run on real (unscaled) time, so they
// go on while Time.timeScale is 0, and hold still while TimeController has the game stopped.
public static class CoroutineUtil
{
	public static IEnumerator WaitForSeconds_TCPause_Unscaled(float fTime)
	{
		float fDTime = 0f;
		while (fDTime < fTime)
		{
			yield return null;
			if (!TimeController.isPause)
			{
				fDTime += Time.unscaledDeltaTime;
			}
		}
	}
}

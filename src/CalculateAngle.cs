using UnityEngine;

public class CalculateAngle : MonoBehaviour 
{
#region Public함수
	/// <summary>
	/// Returns the slope angle from form to to, in degrees within -90..90. When x is equal the rate
	/// divides by zero and Atan gives ±90.
	/// </summary>
	public static float GetAngle(Vector3 form,Vector3 to)
	{
		Vector3 horizon = Vector3.zero;					// y축과 평행한 선을 구하기 위한 가상의 벡터

		// x축 값만 목표하는 벡터와 동일하게.
		horizon.x = to.x;
		// Worked example: from (0,0) to (2,2) gives rate 1 and 45 degrees. The direction's
		// quadrant is lost.
		horizon.y = form.y;

		float yLength = to.y - horizon.y;				// y축 delta값을 구한다.
		float xLength = horizon.x - form.x;				// x축 delta값을 구한다.

		float rate = yLength / xLength;					// 비율을 구한다.

		return RadToDegree(Mathf.Atan(rate));			// 하나의 삼각형이 완성되었음.
	}
	

	public static float RadToDegree(float radius)
	{
		return radius * 180.0f / 3.14159265f;
	}
#endregion
}

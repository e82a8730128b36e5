/*
 * Places the camera every LateUpdate. Z and y follow the target at an offset whose length depends
 * on which way the camera faces, and y can be frozen at a stored height. X slides toward a chosen
 * center over one second, and a sine shake is added on top. The first instance to wake is the one
 * GetCamControl returns. InitControl must run before positioning, since it sets the offset
 * direction and distance.
 */
using UnityEngine;

public class CameraControll : MonoBehaviour 
{
	//----------------- 객체 시작 ----------------- 
	public Transform target;
	public float HeightToTarget;
	public float distance;
	public Transform TargetCamera;

	void Awake()
	{
		// Later instances are not stored, so GetCamControl keeps returning the first one.
		if (st_CameraControl == null)
		{
			st_CameraControl = this;
		}
	}
	
	// 카메라 카체 정적 변수
	static CameraControll st_CameraControl = null;

	public static CameraControll GetCamControl()
	{
		return st_CameraControl;
	}
	//----------------- 객체  끝 ----------------- 

	//----------------- X위치 이동해주기----------------- 
	const float m_fXPosAniEndTime = 1.0f;

	float m_fXCenter = 0;
	float m_fOriginXPos = 0;

	bool m_bXPosAni = false;
	float m_fXPosAniTime = 0;
	public void ChangeXCenter(float fXCenter)
	{
		m_fXCenter = fXCenter;
		m_fOriginXPos = transform.position.x;
		m_bXPosAni = true;
	}

	float _GetXPos()
	{
		if (!m_bXPosAni)
		{
			return m_fOriginXPos;
		}

		// Example: halfway through the one-second slide the ratio is 0.5, giving the midpoint
		// between origin and center. Once the time passes 1, the center becomes the resting x and
		// the timer resets.
		m_fXPosAniTime += Time.smoothDeltaTime;
		
		float fRatio = m_fXPosAniTime / m_fXPosAniEndTime;
		bool  bEnd = false;
		{
			if (m_fXPosAniTime > m_fXPosAniEndTime)
			{
				fRatio = 1.0f;
				bEnd = true;
			}
		}

		float fXPos = Mathf.Lerp(m_fOriginXPos, m_fXCenter, fRatio);

		if (bEnd)
		{
			m_bXPosAni = false;
			m_fOriginXPos = m_fXCenter;
			m_fXPosAniTime       = 0;
		}

		return fXPos;
	}

	/// <summary>
	/// While a slide runs, this moves the slide's start point; otherwise it is the resting x.
	/// </summary>
	public void SetOriginXPos(float fX)
	{
		m_fOriginXPos = fX;
	}
	//----------------- X위치 이동해주기----------------- 





	public float m_fDistance;

	public Camera m_3DCamera;
	public Camera m_2DCamera;

	public Transform m_BurglarDeadPoint;

	public Vector3 m_vOffsetDir = Vector3.zero;

	

	float m_fTargetPos = 0;
	bool _bYAxisChase = true;
	public bool m_bYAxisChase
	{
		get{ return _bYAxisChase; }
		set
		{
			// Turning chase off stores the target's current height, which CameraAni then holds.
			if (! value)
			{
				m_fTargetPos = target.position.y; 
			}
			_bYAxisChase = value;
		}

	}

	// 카메라 쉐이킹 관련!
	Vector3 m_vShakeOffset = Vector3.zero;

	bool m_bWidthShake = false;

	float m_fShakeWidth = 0;
	float m_fShakeDTime = 0;
	float m_fMaxShakeTime = 0;
	int   m_iNumberShake = 0;
	bool m_bXShakeFlag = true;
	public void InitControl()
	{
		m_fOriginXPos = transform.position.x;

		Vector3 vCharToCam = new Vector3(0, HeightToTarget, -distance);

		m_vOffsetDir = vCharToCam.normalized;
		m_fDistance  = vCharToCam.magnitude;
		float AspectRatio = (float)Screen.width / (float)Screen.height;
		// Example: aspect 0.5625 gives (0.75 - 0.5625) / 0.1875 = 1, adding 1.5 to the distance;
		// aspect 0.75 adds nothing, and wider screens subtract.
		float fAnother  = 0.75f - AspectRatio;

		if (fAnother != 0)
		{
			fAnother = fAnother / 0.1875f;
		}

		m_fDistance += 1.5f * fAnother;
	}

	void LateUpdate () 
    {
		// The shake offset is updated before CameraAni, so this frame's position already includes
		// it.
		_UpdateShakeOffset();

		CameraAni();
	}

	//쉐이크 카메라!
	void _UpdateShakeOffset()
	{
		if (false == m_bWidthShake)
		{
			return;
		}

		m_fShakeDTime += Time.smoothDeltaTime;

		// When time runs out the ratio clamps to 1, and since the shake count is whole, the sine
		// and so the last offset come to zero. Example: 3 shakes over 1 s at 0.25 s give
		// sin(0.25·3·2π) = -1, the full width backward.
		float fDTimeToMaxTimeRatio = m_fShakeDTime / m_fMaxShakeTime;
		if (m_fShakeDTime > m_fMaxShakeTime)
		{
			fDTimeToMaxTimeRatio = 1.0f;
			m_bWidthShake = false;
		}

		// m_bWidthShake 이번 프레임에 이동해야 할 양.
		// iNumberShake  주기 실제 변화량 오프셋 쉐이크 주기 * 2
		// (m_fShakeDTime/m_fMaxShakeTime) [드림시간/전체진행시간]

		float fCurveFactor = Mathf.Sin(fDTimeToMaxTimeRatio * m_iNumberShake * Mathf.PI * 2.0f);//Curve속도가중치
		
		if (fCurveFactor > 1.0f)
		{
			fCurveFactor = 1.0f;
		} 
		else if(fCurveFactor < -1.0f)
		{
			fCurveFactor = -1.0f;
		}

		// 실제 목표 이동칫값.	
		float fOffset = fCurveFactor* m_fShakeWidth;

        if (m_bXShakeFlag == true)
        {
            m_vShakeOffset = TargetCamera.right * fOffset;
        }
         else 
        {
            m_vShakeOffset = TargetCamera.up * fOffset;
        }
	}

	public void StartXShake(float fWidth, float fShakeTime, int iNumberShake)
	{
		_StartShake( fWidth,  fShakeTime,  iNumberShake);
		m_bXShakeFlag = true;
	}
	public void StartYShake(float fWidth, float fShakeTime, int iNumberShake)
	{
		_StartShake( fWidth,  fShakeTime,  iNumberShake);
		m_bXShakeFlag = false;
	}

	void _StartShake(float fWidth, float fShakeTime, int iNumberShake)
	{
		// Starting a shake restarts any running one from zero elapsed time.
		m_bWidthShake      = true;
		m_fShakeWidth      = fWidth;	
		m_fShakeDTime      = 0;
		m_fMaxShakeTime    = fShakeTime;
		m_iNumberShake     = iNumberShake;

		m_vShakeOffset     = Vector3.zero;
    }
	
	/// <summary>
	/// 카메라 위치 계산.
	/// </summary>
	void CameraAni()
	{
		//캐릭터의 앞벡터에 따라 카메라가 멀어졌다 가까워졌다.
		Vector3 vTargetFoward = - TargetCamera.forward;
		
		//최대 떨어져 있는 거리.
		float fMaxOffset = m_fDistance - 5.0f;
		// The closer the camera's backward direction is to the offset direction, the farther it
		// sits. Fully aligned gives 5 + (m_fDistance - 5) = m_fDistance along it; at 90 degrees or
		// more the ratio is 0 and it stays 5 units out.
		float fZOffsetRatio = Mathf.Clamp01(Vector3.Dot(vTargetFoward, m_vOffsetDir));
		
		Vector3 vValue = m_vOffsetDir * 5.0f + vTargetFoward * fMaxOffset * fZOffsetRatio;
		
		float fTargetYPosValue;
		if (m_bYAxisChase)
		{
			fTargetYPosValue = target.position.y + vValue.y;
		}
		else
		{
			fTargetYPosValue = m_fTargetPos + vValue.y;
		}

		// X ignores vValue and comes only from the slide.
		transform.position = new Vector3(_GetXPos(), 
		                                 fTargetYPosValue, 
		                                 target.position.z + vValue.z) + m_vShakeOffset;
	}
}

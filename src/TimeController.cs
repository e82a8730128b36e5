using UnityEngine;

// TimeController: the one place that drives Time.timeScale in a
// run. While controlTimeScale is on, it sets the scale every frame: 0 while the game is stopped
// (isStop), slow during a skill cut-in or a slow motion, 1 otherwise. Scripts that set
// Time.timeScale themselves turn controlTimeScale off first and back on after.
public class TimeController : MonoBehaviour
{
	public float m_fSlowMotionScale = 0.2f;
	public float m_fConcentrateScale = 0.05f;

	public bool controlTimeScale = true;
	public bool isStop = false;

	float m_fSlowMotionLeft = 0f;
	bool m_bConcentrate = false;

	static TimeController st_Controller;

	public static TimeController GetController()
	{
		if (st_Controller == null)
		{
			st_Controller = new GameObject("TimeController").AddComponent<TimeController>();
		}
		return st_Controller;
	}

	// True while the game is stopped; timers that count unscaled time hold still then.
	public static bool isPause
	{
		get { return st_Controller != null && st_Controller.isStop; }
	}

	void Awake()
	{
		if (st_Controller == null)
		{
			st_Controller = this;
		}
	}

	// Slows the game for fTime real seconds (a longer slow motion already running is kept).
	public void StartSlowMotion(float fTime)
	{
		m_fSlowMotionLeft = Mathf.Max(m_fSlowMotionLeft, fTime);
		_Apply();
	}

	public void StartSkillConcentrateAct()
	{
		m_bConcentrate = true;
		_Apply();
	}

	public void EndSkillConcentrateAct()
	{
		m_bConcentrate = false;
		_Apply();
	}

	void Update()
	{
		if (!isStop && m_fSlowMotionLeft > 0f)
		{
			m_fSlowMotionLeft -= Time.unscaledDeltaTime;
		}
		_Apply();
	}

	void _Apply()
	{
		if (!controlTimeScale)
		{
			return;
		}
		if (isStop)
			Time.timeScale = 0f;
		else if (m_bConcentrate)
			Time.timeScale = m_fConcentrateScale;
		else if (m_fSlowMotionLeft > 0f)
			Time.timeScale = m_fSlowMotionScale;
		else
			Time.timeScale = 1f;
	}
}

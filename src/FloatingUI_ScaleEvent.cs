/*
 * Plays a pop-in and pop-out scale tween, driven each frame by m_State in Update. Open snaps the
 * object to the small scale, grows it to the big scale over 0.1 s, then settles it back to its
 * starting scale over 0.05 s. Close shrinks it from the starting scale to the off scale over 0.055
 * s and then deactivates it. Every phase shares the m_fDTime timer and resets it to zero on entry
 * and on finish. All target scales are multiples of the x scale read in Awake.
 */
using UnityEngine;

public class FloatingUI_ScaleEvent : MonoBehaviour
{
    private const float m_fSmallScale = 0.85f;
    private const float m_fBigScale = 1.23f;
    private const float m_fOffScale = 0.8f;


    private ScaleEventState m_State = ScaleEventState.Normal_;

    private float m_fStartScale = 0.0f;

    private float m_fBigScaleTime = 0.1f;
    private Vector3 m_vSmallScale = new Vector3(m_fSmallScale, m_fSmallScale, m_fSmallScale);
    private Vector3 m_vBigScale = new Vector3(m_fBigScale, m_fBigScale, m_fBigScale);
    private float m_fSmallTime = 0.05f;

    private float m_fOffTime = 0.055f;
    private Vector3 m_vOffScale = new Vector3(m_fOffScale, m_fOffScale, m_fOffScale);

    public bool m_bAutoOpenAni = false;

    private float m_fDTime = 0f;

    void Awake()
    {
        // Only x is read, so an object with a non-uniform scale becomes uniformly scaled once a
        // tween runs.
        m_fStartScale = transform.localScale.x;

        m_vSmallScale *= m_fStartScale;
        m_vOffScale *= m_fStartScale;
        m_vBigScale *= m_fStartScale;
    }

    public void Open()
    {
        _StartBigScale();
    }

    void Update()
    {
        switch (m_State)
        {
            case ScaleEventState.On_BigScale_:
                _UpdateBigScale();
                break;
            case ScaleEventState.On_ReturnNormal_:
                _UpdateReturnScale();
                break;
            case ScaleEventState.Off_:
                _UpdateOff();
                break;
            case ScaleEventState.Normal_:
                break;
        }
    }

    #region OpenTween
    private void _StartBigScale()
    {
        m_fDTime = 0f;

        m_State = ScaleEventState.On_BigScale_;
        transform.localScale = m_vSmallScale;
    }

    private void _UpdateBigScale()
    {
        m_fDTime += Time.deltaTime;

        float percentage = m_fDTime / m_fBigScaleTime;

        // Raising progress to the power 1.2 makes the tween start slowly. Halfway through the
        // time, 0.05 of 0.1 s, it reaches 0.5^1.2 ≈ 0.435 of the way.
        percentage = Mathf.Pow(percentage, 1.2f);

        // A long frame can push progress past 1, so it is clamped here and the next phase begins.
        if (percentage >= 1f)
        {
            percentage = 1f;
            m_State = ScaleEventState.On_ReturnNormal_;
            m_fDTime = 0f;
        }

        transform.localScale = Vector3.Lerp(m_vSmallScale, m_vBigScale, percentage);
    }

    private void _UpdateReturnScale()
    {
        m_fDTime += Time.deltaTime;

        float percentage = m_fDTime / m_fSmallTime;

        percentage = Mathf.Pow(percentage, 1.2f);

        if (percentage >= 1f)
        {
            percentage = 1f;
            m_State = ScaleEventState.Normal_;
            m_fDTime = 0f;
        }

        transform.localScale = Vector3.Lerp(m_vBigScale, Vector3.one * m_fStartScale, percentage);

    }
    #endregion
    #region OffTween
    public void Close()
    {
        m_fDTime = 0f;
        m_State = ScaleEventState.Off_;
    }

    private void _UpdateOff()
    {
        m_fDTime += Time.deltaTime;

        float percentage = m_fDTime / m_fOffTime;

        percentage = Mathf.Pow(percentage, 1.2f);

        if (percentage >= 1f)
        {
            percentage = 1f;
            m_State = ScaleEventState.Normal_;
            m_fDTime = 0f;
        }

        // The tween starts from the starting scale, not the current one, so closing during the
        // open tween jumps to the starting scale first.
        transform.localScale = Vector3.Lerp(Vector3.one * m_fStartScale, m_vOffScale, percentage);

        if (percentage == 1f)
        {
            // State is already back to Normal_, so after the object is activated again, Open can
            // run the tween afresh.
            gameObject.SetActive(false);
        }
    }
    #endregion
}

/*
 * A pooled floating number or text shown over the game world. GetFloatingCombatText spawns one
 * under the UI root, SetText places it at the screen spot that matches a 3D world position, and
 * ChangeTextValue sets the text, colour, fade and scale tweens. Update then drifts it upward each
 * frame, fastest at the start, and deactivates it 0.2 seconds after the float time ends. Both
 * ChangeTextValue overloads reset the elapsed timer, so calling one again restarts the float.
 */
using UnityEngine;

public class UI_FloatingCombatText : Actor
{
    public UILabel m_Label;

    float m_fDTime;
        
    float m_fMoveDistancePerSeconds;

    float m_fFloatingTime = 0.5f;

    /// <summary>
    /// Total upward travel in local units over m_fFloatingTime. With the defaults, the starting
    /// speed is 185 / 0.5 = 370 units per second.
    /// </summary>
    float m_fMoveDistance = 185.0f;
        
    Vector3 m_vMoveAmount = Vector3.zero;

    public TweenAlpha m_Tweener;

    public TweenScale m_ScaleTweener;

    protected override void InitObject()
    {
        base.InitObject();
    }

    public static UI_FloatingCombatText GetFloatingCombatText()
    {
        UI_FloatingCombatText category = MonoSingleton<DDGameManager>.instance.m_FloatingTextObjPool.SpawnObject2D<UI_FloatingCombatText>(MonoSingleton<DDGameManager>.instance.m_UIRoot, Vector3.zero);

        return category;
    }

    void Update()
    {
        m_fDTime += Time.deltaTime;

        // Movement is still applied on the frame that calls OnDeactive.
        if (m_fDTime > m_fFloatingTime + 0.2f)
        {
            OnDeactive();
        }

        // Speed falls off as (1 - t/T)^1.2. With T = 0.5 and t = 0.25 the factor is 0.5^1.2, about
        // 0.44. It reaches 0 at T, and the Abs makes it rise slightly again during the last 0.2
        // seconds.
        float fDistanceRate = Mathf.Abs(1 - m_fDTime / m_fFloatingTime);
        m_vMoveAmount.y = Time.deltaTime * m_fMoveDistancePerSeconds * Mathf.Pow(fDistanceRate, 1.2f);

        transform.localPosition += m_vMoveAmount;
    }

    public void SetText(Vector3 vWorldPos, int iValue, Color color, Vector3 vScale, float fAlpha)
    {
        Camera camera3D = CameraControll.GetCamControl().m_3DCamera;
        Camera camera2D = CameraControll.GetCamControl().m_2DCamera;

        // Converts the world point to viewport coordinates on the 3D camera, then to world space
        // on the 2D UI camera, and flattens z so the label sits on the UI plane.
        Vector3 vPos = camera2D.ViewportToWorldPoint(camera3D.WorldToViewportPoint(vWorldPos));

        vPos.z = 0;

        transform.position = vPos;

        ChangeTextValue(iValue, color, vScale, fAlpha);
    }

    public void ChangeTextValue(int iValue, Color color, Vector3 vScale, float fAlpha)
    {
        m_Label.text = iValue.ToString();

        m_Label.color = color;

        m_fDTime = 0;

        m_fMoveDistancePerSeconds = m_fMoveDistance / m_fFloatingTime;

        m_Tweener.from = 0.0f;
        m_Tweener.to = fAlpha;
        // The fade and scale tweens run 0.3 seconds past the float time, so they are still playing
        // when Update deactivates the text at float time plus 0.2.
        m_Tweener.duration = m_fFloatingTime + 0.3f;
        m_Tweener.ResetToBeginning();
        m_Tweener.PlayForward();

        this.transform.localScale = vScale;
        m_ScaleTweener.from = vScale;
        // The text grows to 1.75 times the given scale over the tween.
        m_ScaleTweener.to = vScale * 1.75f;
        m_ScaleTweener.duration = m_fFloatingTime + 0.3f;
        m_ScaleTweener.ResetToBeginning();
        m_ScaleTweener.PlayForward();
    }

    public void ChangeTextValue(string strValue, Color color, Vector3 vScale, float fAlpha)
    {
        m_Label.text = strValue;

        m_Label.color = color;

        m_fDTime = 0;

        m_fMoveDistancePerSeconds = m_fMoveDistance / m_fFloatingTime;

        m_Tweener.from = 0.0f;
        m_Tweener.to = fAlpha;
        m_Tweener.duration = m_fFloatingTime + 0.3f;
        m_Tweener.ResetToBeginning();
        m_Tweener.PlayForward();

        this.transform.localScale = vScale;
        m_ScaleTweener.from = vScale;
        m_ScaleTweener.to = vScale * 1.75f;
        m_ScaleTweener.duration = m_fFloatingTime + 0.3f;
        m_ScaleTweener.ResetToBeginning();
        m_ScaleTweener.PlayForward();
    }
}

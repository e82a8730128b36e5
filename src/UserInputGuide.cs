/*
 * Singleton that holds the tutorial touch guide. Awake records the guide's starting local
 * rotation, and each overload puts that rotation back when hiding the guide.
 */
using UnityEngine;

public class UserInputGuide : MonoSingleton<UserInputGuide>
{
    public GameObject m_TouchGuide;
    public GameObject[] m_LeftMoveGuide;

    private Quaternion ori_quaternion;

    protected override void Awake()
    {
        base.Awake();
        ori_quaternion = m_TouchGuide.transform.localRotation;
    }

    public void SetPosition_TouchGuide(bool value, Vector3 _pos)
    {
        m_TouchGuide.SetActive(value);
        m_TouchGuide.transform.localPosition = _pos;

        if(value == false)
        m_TouchGuide.transform.localRotation = ori_quaternion;


    }


    public void SetPosition_TouchGuide(bool value, Vector3 _pos, Quaternion _rot)
    {
        m_TouchGuide.SetActive(value);
        m_TouchGuide.transform.localPosition = _pos;
        m_TouchGuide.transform.localRotation = _rot;
    
        // Hiding overrides _rot, so a hidden guide returns to its original rotation and the next
        // show without a rotation starts from it.
        if (value == false)
            m_TouchGuide.transform.localRotation = ori_quaternion;

    }



    public void SetPosition_TouchGuide(bool value)
    {
        m_TouchGuide.SetActive(value);

        if (value == false)
            m_TouchGuide.transform.localRotation = ori_quaternion;
    }


}

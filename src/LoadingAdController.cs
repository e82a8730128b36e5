/*
 * Drives the loading screen: Awake hides the progress dots, the loader sets the message and
 * background, and Update animates the dots in a repeating cycle.
 */
using UnityEngine;

public class LoadingAdController : MonoBehaviour
{
    public GameObject[] m_DotObject_Arr = new GameObject[3];

    public UITexture m_BackgroundTexture;

    public Texture[] m_Texture_Arr;
    private int m_iTextureNumber;

    public GameObject m_LogoObject;

    public GameObject DefaultBG;
    public GameObject CGBG;

    public UILabel Mesasge;

    /// <summary>
    /// TIMER
    /// </summary>
    float m_fDTime;

    int m_iFrameNumber;

    static int count = 0;

    void Awake()
    {
        // Clears LoadingScene's static previous-level name each time this screen is created.
        LoadingScene.st_strpreLevelName = string.Empty;

        for (int i=0; i < m_DotObject_Arr.Length; i++)
        {
            m_DotObject_Arr[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 로딩씬 메세지 설정
    /// </summary>
    public void setMessage(string text)
    {
        Mesasge.text = text;
    }

    /// <summary>
    /// default 　CG
    /// </summary>
    public void IsDefault(bool isDefault)
    {
        if (isDefault)
        {
            DefaultBG.SetActive(true);
        }
        else
        {
            CGBG.SetActive(true);
        }
    }

    void Update()
    {
        m_iFrameNumber++;
        m_fDTime += Time.deltaTime;
        // Steps the dots after 21 frames or 0.3 s, whichever comes first, then restarts both
        // counters.
        if (m_iFrameNumber > 20 || m_fDTime > 0.3f)
        {
            m_fDTime = 0;
            m_iFrameNumber = 0;
            CountDot();
        }
    }

    void CountDot()
    {
        m_iTextureNumber++;
        // With three dots the counter runs 1, 2, 3, 4 and then resets to 0, showing 1, 2, 3, 3 and
        // 0 dots, so the full row holds for two steps before clearing.
        if (m_iTextureNumber > m_DotObject_Arr.Length + 1)
        {
            m_iTextureNumber = 0;
        }

        for (int i = 0; i < m_DotObject_Arr.Length; i++)
        {
            //如果m_iTextureNumber 大于i 那么拿DotObject_Arr里的数组为了添加true    小于i则不添加
            m_DotObject_Arr[i].gameObject.SetActive(m_iTextureNumber > i);
        }
    }
}

/*
 * Static logging front end for the game. LogError and LogWarning pass non-null messages to Unity's
 * console as strings, while Log and Speak have empty bodies and produce nothing. Awake stores the
 * last component to wake, and SpeakShort reads its m_bLogOn flag from that stored component.
 */
using UnityEngine;

public class CLogger : MonoBehaviour {

    static CLogger instance;
	
    // Use this for initialization
	void Awake () {
        instance = this;

    }
	// Use this for initialization
	void Start () 
    {
	
	}

    public bool m_bLogOn = true;

    public static void Log(object strMessage, object obj = null)
    {
    }

    public static void LogError(object strMessage, object obj = null)
    {
        if (strMessage != null)
            UnityEngine.Debug.LogError(strMessage.ToString());
    }

    public static void LogWarning(object strMessage, object obj = null)
    {
        if (strMessage != null)
           UnityEngine.Debug.LogWarning(strMessage.ToString());
    }


    public static void Speak(string strMessage)
    {
        
    }

    public static void SpeakShort(string strMessage)
    {
        // This reads the stored instance, so some CLogger must have run Awake first; even with
        // m_bLogOn true, the text goes to Log, which outputs nothing.
        if (instance.m_bLogOn)
        {
            CLogger.Log(strMessage);
        }
    }
}

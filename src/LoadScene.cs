/*
 * Stores the target scene name for the loading scene, resets the effect pool if one exists, then
 * loads the scene named "LoadScene".
 */
using UnityEngine;

public class LoadScene : MonoBehaviour
{
    public string m_strSceneName;

    public void OnClick() 
    {
        DDGame.m_strLoadLevelName = m_strSceneName;

        if (DDEffectPool.isCreate)
        {
            DDEffectPool.GetEffectPool().SceneChange();
        }

        Application.LoadLevel("LoadScene");
    }
}

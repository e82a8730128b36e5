/*
 * Hides every skybox object, then shows the one at the index of the current ThemeInfo theme.
 */
using UnityEngine;

public class SkyboxContainer : MonoBehaviour {
    public GameObject[] m_SkyboxContainer;

    void Awake()
    {
        for(int i = 0; i < m_SkyboxContainer.Length; ++i)
        {
            m_SkyboxContainer[i].SetActive(false);
        }

        m_SkyboxContainer[(int)MonoSingleton<ThemeInfo>.instance.theme].SetActive(true);
    }
}

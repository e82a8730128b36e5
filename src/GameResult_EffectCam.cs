/*
 * Plays a particle effect under a separate effect camera, at the screen spot where a world point
 * appears in another camera.
 */
using UnityEngine;

public class GameResult_EffectCam : MonoSingleton<GameResult_EffectCam>
{
    public Camera m_EffCam;
    public ParticleSystem m_Effect;

    public void EffectPlay(Camera targetCam, Vector3 vPos)
    {
        Vector3 vResult = targetCam.WorldToScreenPoint(vPos);

        // The screen point's z is the distance from the target camera, so the effect is placed at
        // that same distance in front of the effect camera.
        m_Effect.transform.position = m_EffCam.ScreenToWorldPoint(vResult);
        
        m_Effect.Play();
    }
}

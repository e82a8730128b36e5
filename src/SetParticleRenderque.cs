/*
 * Gives every renderer under this object its own copy of its material with the chosen render
 * queue, at Start and on each UpdateRenderque call.
 */
using UnityEngine;
using System.Collections.Generic;// List constains

public class SetParticleRenderque : UnityEngine.MonoBehaviour
{
    public int renderQueue = 3000;


	// Use this for initialization
	void Start () 
    {
        Init();
    }

    void Init()
    {
        Renderer[] renderer = GetComponentsInChildren<Renderer>();

        for (int i = 0; i < renderer.Length; i++)
        {
            // Because the copy comes from sharedMaterial, other users of that material keep their
            // queue.
            Material temp = new Material( renderer[i].sharedMaterial );

            temp.renderQueue = renderQueue;

            renderer[i].material = temp;
        }
    }

    public void UpdateRenderque(int renderQue)
    {
        renderQueue = renderQue;
        Init();
    }
}

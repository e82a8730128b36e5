/*
 * Enlarges the camera's orthographic size when the device is narrower than a 640 by 960 portrait
 * reference.
 */
using UnityEngine;

public class UICameraAdjustor : MonoBehaviour
{

    private float standard_width = 640f;
    private float standard_height = 960f;
     void Awake()
     {
     }

     public void SetCameraSize(float device_width, float device_height)
     {
         float wantedOrthographicSize = 0f;
         float standardDimentions = standard_width / standard_height;
         float diff = device_width / device_height;

         // Only narrower aspect ratios change the size: 480x960 gives 0.6667 / 0.5 ≈ 1.333. Wider
         // screens keep the current size.
         if (diff < standardDimentions)
         {
             wantedOrthographicSize = standardDimentions / diff;
             camera.orthographicSize = wantedOrthographicSize;
         }

     }
}

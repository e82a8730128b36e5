/*
 * Builds and drives an off-screen rig that renders 3D models into a RenderTexture for UI display.
 * init creates a root object, a child camera with a transparent background and a point light under
 * that camera. SetRenderTexture hands the camera its target and switches the camera on or off.
 * AddObject reparents a model under the root and poses it in front of the camera, so BaseObject
 * must exist (init run) before AddObject is called.
 */
using UnityEngine;
using System;

public class DragModelManager
{
	RenderTexture rt;
	UIRoot root;
	/// <summary>
	/// The base object.包括了模型的物体和 摄影机
	/// </summary>
	public GameObject BaseObject;
	/// <summary>
	/// The camera.投影机器
	/// </summary>
	public Camera camera;
	/// <summary>
	/// The old position.保存旧物体原来坐标
	/// </summary>
	public Vector3 oldPosition = Vector3.zero;
	public Vector3 oldRotation = Vector3.zero;
	public Vector3 oldScale = Vector3.zero;
	/// <summary>
	/// The of view size.视野大小
	/// </summary>
	public float OnceOfViewSize = 25;
	/// <summary>
	/// The size.
	/// </summary>
	public int size = 1;
	/// <summary>
	/// Shared by all instances: each init that creates a root adds 200, so the rigs sit at x 200,
	/// 400 and so on, at z -3000, apart from each other and the main scene.
	/// </summary>
	public static long NowIndex = 0;
	public void init()
	{
		if (BaseObject == null) {
			NowIndex+=200;
			this.BaseObject = new GameObject ();
			BaseObject.name="DragBase"+NowIndex;
			BaseObject.transform.localPosition = new Vector3(NowIndex,0,-3000);
		}
		
		if (camera == null) {
			GameObject cameraObject = new GameObject ();
			cameraObject.transform.parent = BaseObject.transform;
			cameraObject.transform.localPosition = new Vector3 (-0.0f, 0.3828669f, -2.65f);
			cameraObject.name="camera";
			camera = cameraObject.AddComponent<Camera>();
			camera.clearFlags = CameraClearFlags.SolidColor;
			camera.backgroundColor = Color.clear;
			camera.orthographic = false;
			camera.aspect = 1.0f;
			camera.fieldOfView = OnceOfViewSize * size;
			camera.gameObject.SetActive (false);

			GameObject lightObject = new GameObject (); 
			lightObject.transform.parent = camera.transform;
			lightObject.transform.localPosition = Vector3.zero;
			Light lt=lightObject.AddComponent<Light> ();
			lt.type = LightType.Point;
			lt.intensity=0.5f;
			lt.range = 50.0f;
		}
	}
	public void SetRenderTexture(RenderTexture texture)
	{
		if (camera == null) {
			init();	
		}
		camera.targetTexture = texture;
		camera.gameObject.SetActive (texture == null ? false : true);
		rt = texture;
	}

	public RenderTexture GetRenderTexture()
	{
		return rt;
	}
	/// <summary>
	/// Adds the object.用来添加控件ModelRoot上面的各个动态角色obj各个属性
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="position">Position.</param>
	public void AddObject(GameObject obj, Vector3 position)
	{
		// Only the last added object's original transform is kept, because each call overwrites
		// these three fields.
		oldPosition = obj.transform.localPosition;
		oldRotation = obj.transform.localEulerAngles;
		oldScale = obj.transform.localScale;
		obj.transform.parent = BaseObject.transform;
		obj.transform.localPosition = position;
		obj.transform.localScale = new Vector3(1,1,1);
		// A yaw of 180 turns the model's +z front toward the camera, which sits at negative local
		// z.
		obj.transform.localEulerAngles = new Vector3 (0, 180, 0);
	}

}

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A UITexture that shows a DragModelManager's render target and forwards drag events to Lua
/// callbacks named by the string fields.
/// </summary>
public class UIModelContainer:UITexture {
	public UI.UIGroup uigroup;
	
	/// <summary>
	/// The rendertexture池,for performance.
	/// </summary>
	public static Stack<RenderTexture> renderTexture = new Stack<RenderTexture>();

	public DragModelManager modelManager = new DragModelManager();

	/// <summary>
	/// The _container.外部角色数据存放容器
	/// </summary>
	protected List<UIAnimation> _container = new List<UIAnimation>();
	
	public string OnDragFun = string.Empty;
	
	public string OnDragStartFun = string.Empty;
	
	public string OnDragEndFun = string.Empty;
	
	public string OnDragOverFun = string.Empty;
	
	public string OnDragOutFun = string.Empty;

	public BoxCollider box = null;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		if (Application.isPlaying)
		{
			Init();
		}
	}
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	void Init()
	{
		// Fills the pool only when it is empty, so five textures are added each time it runs dry
		// at Init.
		if (renderTexture.Count == 0) {
			for (int i = 0; i < 5; i ++) {
				RenderTexture rt = new RenderTexture (512, 512, 24, UnityEngine.RenderTextureFormat.ARGB32);
				renderTexture.Push (rt);
			}
		}
		
		if (!_isInit) {
			_isInit = true;
			// Guarded so the model stage and camera are built at most once per container.
			modelManager.init();
		}

		
		//the shader here determine the blend mode
		this.shader = Shader.Find("Unlit/Premultiplied Colored");
		
		box = base.gameObject.GetComponent<BoxCollider> ();
		if (box == null) {
			box = this.gameObject.AddComponent<BoxCollider>();
		}
		NGUITools.UpdateWidgetCollider (box, true);
	}
	
	/// <summary>
	/// Inits the texture.
	/// </summary>
	void InitTexture()
	{
		this.mainTexture = modelManager.GetRenderTexture ();
		this.Invalidate (false);
	}



	private bool _isInit = false;
	

	public void RemoveBoxCollider()
	{
		Destroy (box);
	}
	
	/// <summary>
	/// Add the animation to container.
	/// </summary>
	/// <param name="anim">Animation.</param>
	/// <param name="position">Position.</param>
	public void AddAnimation(UIAnimation anim, Vector3 position)
	{
		// Null is added too, which keeps indices aligned with the caller's numbering.
		_container.Add (anim);
		if (anim != null) {
			//1. 先分配RenderTexture 可以从其他上面继承
			//2. 保存旧模型根目录坐标位置 把这个模型摆在重设的位置上
			if (modelManager.GetRenderTexture() == null) {
				RenderTexture rt = renderTexture.Count > 0 ? renderTexture.Pop () : new RenderTexture (512, 512, 24, UnityEngine.RenderTextureFormat.ARGB32);
				modelManager.SetRenderTexture (rt);
				InitTexture ();
			}
			modelManager.AddObject(anim.instance, position);

		}
	}

	/// <summary>
	/// Sets the size of the field of view.
	/// 设置模型显示部分. 即投影机
	/// </summary>
	/// <param name="number">Number.</param>
	public void SetFieldOfViewSize (int number){
		modelManager.size = number;
		// The angle is fixed at 60 whatever number is given; number is stored in size only.
		modelManager.camera.fieldOfView = 60;
	}
	
	/// <summary>
	/// Add the animation to container.
	/// </summary>
	/// <param name="anim">Animation.</param>
	/// <param name="x">X.</param>
	/// <param name="y">Y.</param>
	/// <param name="z">Z.</param>
	public void AddAnimation(UIAnimation anim, float x, float y, float z)
	{
		_container.Add (anim);
		if (anim != null) {
			//1. 先分配RenderTexture 可以从其他上面继承
			//2. 保存旧模型根目录坐标位置 把这个模型摆在重设的位置上
			if (modelManager.GetRenderTexture() == null) {
				RenderTexture rt = renderTexture.Count > 0 ? renderTexture.Pop () : new RenderTexture (512, 512, 24, UnityEngine.RenderTextureFormat.ARGB32);
				modelManager.SetRenderTexture (rt);
				InitTexture ();
			}
			modelManager.AddObject(anim.instance, new Vector3(x,y,z));
			
		}
	}
	
		
	/// <summary>
	/// Gets the animation stored at the given index of the container.
	/// </summary>
	/// <returns>The animation.</returns>
	/// <param name="depth">Index in the container.</param>
	public UIAnimation GetAnimation(int depth)
	{
		CLogger.Log ("animiation lenght"+ _container.Count);
		// Throws if depth is outside the container.
		UIAnimation anim = _container [depth];

		return anim;
	}



	protected override void OnStart()
	{
		if (Application.isPlaying) {
			// The base start runs only in play mode.
			base.OnStart ();
					
		}
	}

	/// <summary>
	/// Raises the drag start event.
	/// </summary>
	protected virtual void OnDragStart()
	{
		uigroup.luaState.CallFunc (OnDragStartFun,0);
	}
	
	/// <summary>
	/// Raises the drag event.
	/// </summary>
	/// <param name="delta">Delta.</param>
	protected virtual void OnDrag(Vector2 delta)
	{
		// Arguments are pushed before the call so the Lua function receives delta.x and delta.y.
		Game.LuaState luaState = uigroup.luaState;
		luaState.PushArg (delta.x);
		luaState.PushArg (delta.y);
		luaState.CallFunc (OnDragFun,0);
		
	}
	
	/// <summary>
	/// Raises the drag over event.
	/// </summary>
	/// <param name="obj">Object.</param>
	protected virtual void OnDragOver(GameObject obj)
	{
		uigroup.luaState.CallFunc (OnDragOverFun,0);
	}
	
	/// <summary>
	/// Raises the drag out event.
	/// </summary>
	/// <param name="obj">Object.</param>
	protected virtual void OnDragOut(GameObject obj)
	{
		uigroup.luaState.CallFunc (OnDragOutFun,0);
	}
	
	/// <summary> 
	/// Raises the drag end event.
	/// </summary>
	protected virtual void OnDragEnd()
	{
		uigroup.luaState.CallFunc (OnDragEndFun,0);
	}
}

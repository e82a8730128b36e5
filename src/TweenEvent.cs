/*
 * Runs a queue of tweens on this GameObject. LateUpdate counts down each waiting item's runDelay
 * and hands it to DoAction. DoAction reuses or adds the NGUI tweener of the matching type and
 * hooks TweenFinishCall to its onFinished once. When a tweener finishes, TweenFinishCall removes
 * the matching running item and calls its Lua function. All of this shares tweenList and the
 * single eventDelegate.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class TweenEvent : MonoBehaviour {



	//事件类型
	public enum ActonType
	{
		Action_None = 0,
		Action_Move = 1,
		Action_Alpha = 2,
		Action_Scale = 3,
		Action_Color = 4,
		Action_Rotation = 5
	};

	/// <summary>
	/// One delegate, created on the first AddComponent, is shared by every tweener type this
	/// component adds, and it targets TweenFinishCall by name.
	/// </summary>
	public EventDelegate eventDelegate;
	public List<TweenItem> tweenList = new List<TweenItem>();

	//基础类
	public class BaseAction
	{
		public BaseAction()
		{
		}
	};

	//移动位置
	public class MoveAction : BaseAction
	{
		public Vector3 from;
		public Vector3 to;

		public MoveAction() 
		{
		}
	};

	//透明度
	public class AlphaAction : BaseAction
	{
		public float from;
		public float to;
		
		public AlphaAction() 
		{
		}
	};
	//缩放
	public class ScaleAction : BaseAction
	{
		public Vector3 from;
		public Vector3 to;
		public ScaleAction() 
		{
		}
	};

	//颜色
	public class ColorAction : BaseAction
	{
		public Color from;
		public Color to;
		
		public ColorAction() 
		{
		}
	};

	//旋转
	public class RotationAction : BaseAction
	{
		public Vector3 from;
		public Vector3 to;
		
		public RotationAction() 
		{
		}
	};

	/// <summary>
	/// action must hold the BaseAction subclass that matches type, because DoAction casts it
	/// directly. runDelay counts down before the item starts, and delay is then applied by the
	/// tweener itself, so runDelay 0.5 and delay 0.2 start the motion after about 0.7 seconds.
	/// </summary>
	public class TweenItem
	{
		public BaseAction action;
		public float duration;
		public float delay;
		public UITweener.Style style;
		public UITweener.Method method;
		public ActonType type;
		public bool isRuning;
		public UITweener runTweener;
		public float runDelay;
		public string callLuaFun = "";
		/// <summary>
		/// Raw Lua state pointer, used only for the completion call; ClearAction sets it back to
		/// zero.
		/// </summary>
		public IntPtr LuaState = IntPtr.Zero;		
	}

	// Use this for initialization
	void Start () {
	
	}
	/// <summary>
	/// Waiting items lose Time.deltaTime each frame. An item with runDelay 0 starts on the first
	/// frame; one with runDelay 0.1 at 60 fps starts around the sixth frame. Running items are left
	/// alone until TweenFinishCall removes them.
	/// </summary>
	void LateUpdate () {
		for (int i = 0; i < tweenList.Count; ++i) {

			TweenItem action = tweenList[i];
			//---------------需要延时
			if(!action.isRuning){
				action.runDelay -= Time.deltaTime;
				if(action.runDelay <= 0){
					DoAction(action);
				}
			}
		}
	}

	/// <summary>
	/// count is cached before the loop, so the break after RemoveAt keeps the loop from reading
	/// past the shortened list.
	/// </summary>
	public void TweenFinishCall(){

		int count = tweenList.Count;
		for (int i = 0; i < count; i ++) {
			
			TweenItem action = tweenList[i];
			// Only the first running item whose tweener is the one raising onFinished is removed,
			// and its Lua function is called with no arguments.
			if(action.isRuning && action.runTweener == UITweener.current){
				tweenList.RemoveAt(i);
				
				//---调用 lua 层ondone 方法
				if(!string.IsNullOrEmpty(action.callLuaFun)){
					Game.LuaState.CallFunc(action.callLuaFun, action.LuaState, 0);
				}
				break;
			}
		}			
	}



	//---------清除动画action
	public void ClearAction(){

		// Clears each item's action and Lua pointer before emptying the list. Tweeners already
		// playing keep running; when they finish, TweenFinishCall finds no match.
		int count = tweenList.Count;
		for (int i = 0; i < count; i ++) {

			TweenItem action = tweenList[i];
			action.action = null;
			action.LuaState = IntPtr.Zero;
		}	


		tweenList.Clear();
	}


	//添加action 
	public void AddAction(TweenItem item){
		// The item starts in a later LateUpdate, once its runDelay has run out.
		tweenList.Add(item);
	}

	//执行action
	public void DoAction(TweenItem item){
		// The item is marked as running first so that LateUpdate never starts it twice.
		item.isRuning = true;
		if (item.type == ActonType.Action_Move) {

			// Only one tweener per type exists on this object, so two Move items that overlap
			// share and retarget the same TweenPosition.
			TweenPosition tweener = gameObject.GetComponent<TweenPosition>();
			MoveAction action = (MoveAction)item.action;
			// The delegate is added only when the component is created, so each tweener type gets
			// it once.
			if (tweener == null) {
				tweener = gameObject.AddComponent<TweenPosition>();
				if(eventDelegate == null){
					eventDelegate = new EventDelegate(this,"TweenFinishCall");
				}
				
				tweener.onFinished.Add(eventDelegate);
			} else {
				// from and to are set before ResetToBeginning so that the reset snaps to the new
				// start value, not the old one.
				tweener.from = action.from;
				tweener.to = action.to;
				tweener.ResetToBeginning();
			}

			tweener.from = action.from;
			tweener.to = action.to;
			tweener.duration = item.duration;
			tweener.delay = item.delay;
			tweener.style = item.style;
			tweener.method = item.method;
            item.runTweener = tweener;
			// Plays forward from the reset point.
			tweener.Play(true);
		}
		else if (item.type == ActonType.Action_Alpha) {

			// Same sequence as Move, but on TweenAlpha with float values.
			TweenAlpha tweener = gameObject.GetComponent<TweenAlpha>();
			AlphaAction action = (AlphaAction)item.action;
			if (tweener == null) {
				tweener = gameObject.AddComponent<TweenAlpha>();
				if(eventDelegate == null){
					eventDelegate = new EventDelegate(this,"TweenFinishCall");
				}
				tweener.onFinished.Add(eventDelegate);
			} else {
				tweener.from = action.from;
				tweener.to = action.to;
				tweener.ResetToBeginning();
			}

			tweener.from = action.from;
			tweener.to = action.to;
			tweener.style = item.style;
			tweener.duration = item.duration;
			tweener.delay = item.delay;
			tweener.method = item.method;
            item.runTweener = tweener;
			tweener.Play(true);
		}
		else if (item.type == ActonType.Action_Scale) {

			// Same sequence, but on TweenScale.
			TweenScale tweener = gameObject.GetComponent<TweenScale>();
			ScaleAction action = (ScaleAction)item.action;
			
			if (tweener == null) {
				tweener = gameObject.AddComponent<TweenScale>();
				if(eventDelegate == null){
					eventDelegate = new EventDelegate(this,"TweenFinishCall");
				}
				tweener.onFinished.Add(eventDelegate);
			} else {
				tweener.from = action.from;
				tweener.to = action.to;
				tweener.ResetToBeginning();
			}
			
			tweener.from = action.from;
			tweener.to = action.to;
			tweener.style = item.style;
			tweener.duration = item.duration;
			tweener.delay = item.delay;
			tweener.method = item.method;
            item.runTweener = tweener;
			tweener.Play(true);
		}
		else if (item.type == ActonType.Action_Color) {
			
		}
		else if (item.type == ActonType.Action_Rotation) {

			// Same sequence, but on TweenRotation, using Euler angles.
			TweenRotation tweener = gameObject.GetComponent<TweenRotation>();
			RotationAction action = (RotationAction)item.action;
			if (tweener == null) {
				tweener = gameObject.AddComponent<TweenRotation>();
				if(eventDelegate == null){
					eventDelegate = new EventDelegate(this,"TweenFinishCall");
				}
				tweener.onFinished.Add(eventDelegate);
			} else {
				tweener.from = action.from;
				tweener.to = action.to;
				tweener.ResetToBeginning();
			}
			
			tweener.from = action.from;
			tweener.to = action.to;
			tweener.style = item.style;
			tweener.duration = item.duration;
			tweener.delay = item.delay;
			tweener.method = item.method;
            item.runTweener = tweener;
			tweener.Play(true);
		}
	}


}

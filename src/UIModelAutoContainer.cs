/*
 * Extends the render-texture model container into a small carousel. Each Add call caches the
 * model's default action and places the model at x 0 plus an optional offset. PlayAnimation plays
 * a clip and schedules a return to that default. Dragging can spin every model, and releasing a
 * horizontal drag moves the non-type-3 models through a center slot and two back slots, playing
 * Happy on the centered one. isDragMoveEffect locks the carousel from one swipe until
 * ToDefaultAnimation or ClearAnimation clears it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIModelAutoContainer : UIModelContainer {
	private int _selectModeIndex;
	private float tempX;
	private float tempY;
	private int look;
	private int iDragMoveOffset;
	public bool isDragMoveEffect;
	public bool isDragRotation;
	private UIAnimation Pani;
	private float ToAclipLength;
	private int AniDepth;
	private int offSet;
	public bool autoManage;
	public float moveCoefficient = 4f;
	public int distance = 1200;
	public int limitX = 20;
	private string maniName = string.Empty;
	private bool touch = true;
	/// <summary>
	/// 每个模型的默认动作
	/// </summary>
	private List<string> modesDataCache = new List<string>();
	public int preloadModeCount = 3;

	public static int NowOneIndex = 0;

	public void AddAnimation(int type, string actor)
	{
		modesDataCache.Add (actor);
		UIAnimation anim = new UIAnimation (type, actor);
		AddAnimation (anim, getXPosition (_container.Count), 0f, 0f);
		color = Color.white;
	}

	public void ClearAnimation()
	{
		// Drops a pending ToDefaultAnimation so it cannot run against the cleared lists.
		CancelInvoke ();
		RenderTexture rt = modelManager.GetRenderTexture ();
		if (rt != null) {
			// Returns the texture to the shared pool that AddAnimation pops from.
			renderTexture.Push (rt);
		}
		isDragMoveEffect = false;
		modelManager.SetRenderTexture (null);
		mainTexture = null;

		for (int i = 0; i < _container.Count; i++) {
			UIAnimation anim = _container [i];
			// The indexes line up because every Add call appends to both lists in the same order.
			anim.DoAction = modesDataCache [i];
			anim.ResetAnimation ();
		}
		_container.Clear ();
		modesDataCache.Clear ();
		color = Color.clear;

		Transform baseTransform = modelManager.BaseObject.transform;
		// Walks backward because reparenting removes children from BaseObject and shifts the later
		// indexes; the camera, with its light, stays.
		for (int i = baseTransform.childCount - 1; i >= 0; i--) {
			Transform child = baseTransform.GetChild (i);
			if (child.name != "camera") {
				child.parent = MonoSingleton<DDPlayer>.instance.gameObject.transform;
				child.localPosition = Vector3.zero;
			}
		}
	}

	public void SetAniOfViewSize(int number)
	{
		SetFieldOfViewSize (number);
	}

	public void AddAnimationByTernary(int type, string actor, float dx, float dy, float dz)
	{
		modesDataCache.Add (actor);
		UIAnimation anim = new UIAnimation (type, actor);
		AddAnimation (anim, getXPosition (_container.Count) + dx, dy, dz);
		color = Color.white;
	}

	public void AddAnimationByTernaryRate(int type, string actor, int dx, int dy, int dz, int rate)
	{
		modesDataCache.Add (actor);
		UIAnimation anim = new UIAnimation (type, actor);
		// Integer offsets are scaled by rate as floats, so dx 150 with rate 100 gives 1.5.
		float offsetX = (float)dx / rate;
		float offsetY = (float)dy / rate;
		float offsetZ = (float)dz / rate;
		AddAnimation (anim, getXPosition (_container.Count) + offsetX, offsetY, offsetZ);
		color = Color.white;
	}

	void Update()
	{
	}

	public void SetRotationY(int depth, float yy)
	{
		GameObject obj = GetAnimation (depth).instance;
		Vector3 angles = obj.transform.localEulerAngles;
		obj.transform.localEulerAngles = new Vector3 (angles.x, yy, angles.z);
	}

	public void PlayAnimation(int depth, string animationName)
	{
		AniDepth = depth;
		Pani = GetAnimation (depth);
		Pani.DoAction = animationName;
		// ToDefaultAnimation reads Pani and AniDepth only when it runs, so it acts on the model
		// from the most recent PlayAnimation call.
		AnimationState clip = Pani.getClip (animationName);
		ToAclipLength = clip.length;
		Invoke ("ToDefaultAnimation", ToAclipLength);
	}

	public void ToDefaultAnimation()
	{
		Pani.DoAction = modesDataCache [AniDepth];
		// Unlocks the carousel that OnDragEnd marked busy, so a swipe's lock ends once the
		// centered model's Happy clip finishes.
		isDragMoveEffect = false;
	}

	protected override void OnDragStart()
	{
		tempX = 0f;
		tempY = 0f;
		CLogger.Log ("OnDragStart begin");
		base.OnDragStart ();
	}

	protected override void OnDrag(Vector2 delta)
	{
		tempX += delta.x;
		tempY += delta.y;
		if (isDragRotation) {
			foreach (UIAnimation anim in _container) {
				Vector3 rotation = anim.GetRotation ();
				// A horizontal drag turns each model about Y, so a delta.x of 10 lowers the yaw by
				// 10 degrees.
				rotation.y -= delta.x;
				anim.SetRotation (rotation);
			}
		}
	}

	protected override void OnDragOver(GameObject obj)
	{
		CLogger.Log ("OnDragOver begin");
	}

	protected override void OnDragOut(GameObject obj)
	{
	}

	protected override void OnDragEnd()
	{
		CLogger.Log ("OnDragEnd begin");
		int movableCount = 0;
		foreach (UIAnimation anim in _container) {
			// Type 3 models stay in place and are left out of the carousel.
			if (anim.model != 3) {
				movableCount++;
			}
		}
		if (movableCount <= 1 || isDragMoveEffect) {
			base.OnDragEnd ();
			return;
		}
		isDragMoveEffect = true;
		int direction = tempX > 0f ? 1 : -1;
		if (movableCount == 2) {
			float firstX = _container [0].GetPosition ().x;
			// With two models only one move is allowed from each state: if the first model is
			// centered (x 0), only a rightward drag goes ahead, and otherwise only a leftward one.
			if ((firstX == 0f && direction != 1) || (firstX != 0f && direction == 1)) {
				isDragMoveEffect = false;
				base.OnDragEnd ();
				return;
			}
		}

		int slotCount = 3;
		// The starting slot shifts against the drag and wraps, so offset 0 dragged right becomes
		// -1, which wraps to 2.
		iDragMoveOffset = GetMaxMinValue (iDragMoveOffset - direction, 0, slotCount);
		//展示位置: 中间, 左后, 右后
		float[,] slots = new float[,] {
			{ 0f, 0f, 0f },
			{ -0.65f, -0.05f, 2.5f },
			{ 0.65f, -0.05f, 2.5f }
		};
		int slot = iDragMoveOffset;
		for (int i = 0; i < _container.Count; i++) {
			UIAnimation anim = _container [i];
			if (anim.model == 3) {
				continue;
			}
			Vector3 from = anim.GetPosition ();
			string callback;
			// Slots are handed out in container order from the starting slot. With offset 2,
			// models 0, 1 and 2 go to right-back, center and left-back, and only the centered
			// model gets the callback that plays Happy.
			if (slot == 0) {
				NowOneIndex = i;
				callback = "MoveEndAnimation";
			} else {
				callback = "EndMoveEffect";
			}
			MoveTo3 (anim.instance, from.x, from.y, from.z, slots [slot, 0], slots [slot, 1], slots [slot, 2], 0.25f, 0f, 0, 0f, callback);
			slot = GetMaxMinValue (slot + 1, 0, slotCount);
		}
		base.OnDragEnd ();
	}

	void MoveEndAnimation()
	{
		PlayAnimation (NowOneIndex, "Happy");
	}

	/// <summary>
	/// 超出范围时循环到另一端
	/// </summary>
	int GetMaxMinValue(int value, int min, int max)
	{
		// Wraps by one step only: below min gives max - 1, and at or above max gives min, so -1
		// becomes 2 and 3 becomes 0 for the range 0 to 3.
		if (value < min) {
			return max - 1;
		}
		if (value >= max) {
			return min;
		}
		return value;
	}

	void EndMoveEffect()
	{
	}

	void MoveTo3(GameObject gameObject, float fromX, float fromY, float fromZ, float toX, float toY, float toZ, float duration, float delay, int method, float runDelay, string callLuaFun)
	{
		TweenPosition tween = gameObject.GetComponent<TweenPosition> ();
		if (tween == null) {
			tween = gameObject.AddComponent<TweenPosition> ();
			tween.onFinished.Add (new EventDelegate (this, callLuaFun));
		}
		tween.enabled = true;
		tween.ResetToBeginning ();
		tween.from = new Vector3 (fromX, fromY, fromZ);
		tween.to = new Vector3 (toX, toY, toZ);
		tween.duration = duration;
		tween.delay = delay;
		tween.method = (UITweener.Method)method;
	}

	void MoveTo(GameObject gameObject, float fromX, float fromY, int toX, int toY, float duration, float delay, int method, float runDelay, string callLuaFun)
	{
		TweenPosition tween = gameObject.GetComponent<TweenPosition> ();
		if (tween == null) {
			tween = gameObject.AddComponent<TweenPosition> ();
			tween.onFinished.Add (new EventDelegate (this, callLuaFun));
		}
		tween.enabled = true;
		tween.ResetToBeginning ();
		tween.from = new Vector3 (fromX, fromY, 0f);
		tween.to = new Vector3 (toX, toY, 0f);
		tween.duration = duration;
		tween.delay = delay;
		tween.method = (UITweener.Method)method;
	}

	int getXPosition(int idx)
	{
		// Every index maps to x 0, so the models stack at the center unless an offset is passed.
		return 0;
	}

	protected override void OnStart()
	{
		base.OnStart ();
	}

	void checkReset()
	{
	}

	void Reposition()
	{
		for (int i = 0; i < _container.Count; i++) {
			_container [i].SetPosition (new Vector3 (getXPosition (i), 0f, 0f));
		}
	}

	public int selectModeIndex {
		get {
			return _selectModeIndex;
		}
		set {
			if (_selectModeIndex != value) {
				_selectModeIndex = value - 1;
			}
		}
	}
}

/*
 * Base for the step nodes that FSM.SetNode, StartNode and ChangeNode install. The FSM hands each
 * node itself and its owner through InitStateTransition, and ChangeNode links the previous node.
 * FSM.Update calls Update on the current node every frame, which runs the delegate set by
 * SetRuntimeCondition.
 */
using System;

[System.Serializable]
public abstract class IStateNode<T, U> 
{
	protected string m_strDebugNodeName;
	protected IStateNode<T, U> m_PrevNode;
	protected T m_Entity;
	protected FSM<T, U> m_TargetFSM;
	protected IStateNode<T, U> m_NextNode;
	private StateConditionFunc m_RuntimeConditionFunc;

	public delegate void StateConditionFunc();

	public abstract void Action();
	public abstract void Next();

	protected IStateNode(){}
	public string debugNodeName {
		get {return m_strDebugNodeName;}
		set {m_strDebugNodeName = value;}
	} 
	public IStateNode<T, U> prevNode {get{return m_PrevNode;}}
	public void SetPrevNode(IStateNode<T, U> _prevNode)
	{
		m_PrevNode = _prevNode;
	}

	public void InitStateTransition(FSM<T, U> FSM, T entity)
	{
		m_Entity = entity;
		m_TargetFSM = FSM;
	}

	public virtual void Update()
	{
		if (m_RuntimeConditionFunc != null)
			m_RuntimeConditionFunc();
	}
	public virtual void OnEndState(){}
	public IStateNode<T, U> nextNode {get {return m_NextNode;}}
	// Inline Transition Action
	public void SetRuntimeCondition(StateConditionFunc func)
	{
		m_RuntimeConditionFunc = func;
	}
}

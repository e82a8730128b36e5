/*
 * Generic state machine for an owner of type T, with states keyed by U. ChangeState stages a state
 * in m_NewState, and the next Update ends the current state and begins the staged one; NOW_ mode
 * applies the change at once instead. A state with a lower ilayer than the current one is refused.
 * Update first ticks the current state node and the global conditions, so a change they request
 * runs in the same frame. IState is the base for every registered state.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class FSM<T, U>
{
	protected T m_Owner;
	protected IState<T, U> m_LastState, m_CurrentState, m_LateUpdateState, m_NewState;
	protected Dictionary<U, IState<T, U> > m_Dic_StateRef;
	private bool m_bIgnoreChangeState = false;
	public FSM(T owner)
	{
		m_Owner = owner;
		m_Dic_StateRef = new Dictionary<U, IState<T, U>>();
	}
	protected List<IGlobalStateCondition<T, U> > m_GlobalStateCondition_List = new List<IGlobalStateCondition<T, U>>();
	
	// most recent state the agent was in
	public IState<T, U> currentState	{get{ return m_CurrentState; }}
	public IState<T, U> newState	{get{ return m_NewState; }}
	public void Awake()
	{
		m_CurrentState = null;
		m_NewState = null;
	}

	public void SetIgnoreChangeState(bool bIgnore)
	{
		m_bIgnoreChangeState = bIgnore;
	}

	public void OnDestroyEntity()
	{
		if (this == null)
			return;
		if (this.m_Dic_StateRef == null)
			return;
		foreach(KeyValuePair<U, IState<T, U>> pair in m_Dic_StateRef)
		{
			if (pair.Value == null)
				continue;
			pair.Value.OnDestroyEntity();
		}
	}

	// 이 제도는 NewState 바로 적용.
	// 그 다음 업데이트 스테이트
	public void Update()
	{
		_UpdateNode();
		_UpdateGlobalConditions();

		_UpdateNewState(m_NewState);
		if (m_CurrentState != null)
		{
			m_CurrentState.State();
			// LateUpdate uses this remembered state, not m_CurrentState, which a NOW_ change could
			// replace in between.
			m_LateUpdateState = m_CurrentState;
		}
		
		
	}
	public void LateUpdate()
	{
		if (m_LateUpdateState != null)
		{
			m_LateUpdateState.LateState();
		}
	}
	public void FixedUpdate()
	{
		if (m_CurrentState != null)
		{
			m_CurrentState.FixedState();
		}
	}

	private void _UpdateNewState(IState<T, U> newStateForCheck)
	{
		// The old state's EndState runs before the new state's BeginState, and the old state
		// becomes m_LastState.
		if (m_NewState != null)
		{
			if (m_CurrentState != null)
				m_CurrentState.EndState();
			m_NewState.BeginState();
			
			m_LastState = m_CurrentState;
			m_CurrentState = m_NewState;
			m_NewState = null;
		}
	}

	private bool _CheckChangeState(IState<T, U> newState)
	{
		if (m_bIgnoreChangeState)
		{
			return false;
		}
		if (m_CurrentState == null)
			return true;
		// With the current state at layer 0, a new state at -1 is refused, while 0 or higher is
		// staged; equal layers always pass.
		if (m_CurrentState.ilayer > newState.ilayer)
		{
			return false;
		}
		return true;
	}
	
	// NextState를 하면, UpdateFSM에서 _UpdateNewState를 호출해주고, 딜레이한다.
	// 그래서 중복으로 이 펑션을 호출하면, 
	// CurrentState를 덮어쓰지 못해서, 중복으로 ChangeState가 호출될 수 있다.
	// 이를 방지하기 위해 ChangeState로 체크
	public void ChangeState(IState<T, U> newState)
	{
		if (newState == null)
		{
			// A null state clears both current and pending states without calling EndState on the
			// old one.
			m_CurrentState = null;
			m_NewState = null;
			return;
		}
		if (!_CheckChangeState(newState))
			return;
		
		m_NewState = newState;
	}

	public void ChangeState(IState<T, U> newState, CHANGESTATEMODE_ StateMode)
	{
		if (!_CheckChangeState(newState))
			return;
		ChangeState(newState);
		switch(StateMode)
		{
		case CHANGESTATEMODE_.NEXTFRAME_:
			break;
		case CHANGESTATEMODE_.NOW_:
			// NOW_ swaps states inside this call, so BeginState runs before ChangeState returns.
			_UpdateNewState(newState);
			break;
		}
		
	}
	public void ChangeState(U stateID)
	{
		try 
		{
			IState<T, U> newState = m_Dic_StateRef[stateID];
			ChangeState(newState);
		} 
		catch (KeyNotFoundException) 
		{
			// A missing state ID surfaces as a plain Exception rather than KeyNotFoundException.
			throw new Exception("There is no State assiciate with that definition");
		}
	}
	public void ChangeState(U stateID, CHANGESTATEMODE_ StateMode)
	{
		if (m_bIgnoreChangeState)
			return;
		try 
		{
			IState<T, U> newState = m_Dic_StateRef[stateID];
			ChangeState(newState, StateMode);
		} 
		catch (KeyNotFoundException) 
		{
			throw new Exception("There is no State assiciate with that definition");
		}
	}
	
	public IState<T, U> GetCurrentState()
	{
		return m_CurrentState;
	}
	public IState<T, U> GetLastState()
	{
		return m_LastState;
	}
	public IState<T, U> GetNewState()
	{
		return m_NewState;
	}
	
	public U GetCurrentStateFlag()
	{
		// These flag accessors need the matching state to be non-null, or they throw
		// NullReferenceException.
		return m_CurrentState.StateID;
	}

	public U currentStateFlag{get{return m_CurrentState.StateID;}}
	public U GetLastStateFlag()
	{
		return m_LastState.StateID;
	}
	public U GetNewStateFlag()
	{
		return m_NewState.StateID;
	}

	public IState<T, U> RegisterState(IState<T, U> state)
	{
		// The state receives its owner before it is stored. A duplicate StateID makes
		// Dictionary.Add throw.
		state.RegisterEntity(m_Owner);
		m_Dic_StateRef.Add(state.StateID, state);
		return state;
	}
	
	public void UnregisterState(IState<T, U> state)
	{
		m_Dic_StateRef.Remove(state.StateID);
	}

	void _UpdateNode()
	{
		if (m_CurrentStateNode != null)
			m_CurrentStateNode.Update();
	}

	IStateNode<T, U> m_CurrentStateNode;
	public IStateNode<T, U> currentStateNode {get {return m_CurrentStateNode;}}
	public void SetNode(IStateNode<T, U> stateNode)
	{
		// SetNode only installs the node; StartNode and ChangeNode also run its Action.
		stateNode.InitStateTransition(this, m_Owner);
		m_CurrentStateNode = stateNode;
	}

	public void StartNode(IStateNode<T, U> stateNode)
	{
		stateNode.InitStateTransition(this, m_Owner);
		m_CurrentStateNode = stateNode;
		m_CurrentStateNode.Action();
	}
	// StateMachine이 관여하지 않는 file.
	// StateNode의 Action()을 실행
	public void ChangeNode(IStateNode<T, U> stateNode)
	{
		if (stateNode != null)
		{
			stateNode.InitStateTransition(this, m_Owner);
			stateNode.SetPrevNode(m_CurrentStateNode);
			m_CurrentStateNode = stateNode;
			m_CurrentStateNode.Action();
		}
		else
		{
			// Passing null ends the current state, which must exist, and drops the node, but
			// m_CurrentState stays set.
			m_CurrentState.EndState();
			m_CurrentStateNode = null;
		}
		
	}
	
	public void EndState()
	{
        // Needs a current node, or it throws NullReferenceException.
        m_CurrentStateNode.OnEndState();
    }

	public void ClearGlobalCondition()
	{
		m_GlobalStateCondition_List.Clear();
	}

	public void ResetCondition()
	{
		for (int i=0;i<m_GlobalStateCondition_List.Count;i++)
			m_GlobalStateCondition_List[i].ResetCondition();
	}

	public void AddGlobalCondition(IGlobalStateCondition<T, U> condition)
	{
		condition.InitGlobalCondition(m_Owner);
		m_GlobalStateCondition_List.Add(condition);
	}
	
	private void _UpdateGlobalConditions()
	{
		for (int i=0;i<m_GlobalStateCondition_List.Count;i++)
		{
			m_GlobalStateCondition_List[i].UpdateCondition();
		}
	}
}

public abstract class IState<T, U>
{
	protected T m_Entity;	// 타입 어느 정도 정해진 것이 있는지.
	
	// ilayer < newstate.ilayer
	// 다음 State를 넣을 때, 레이어가 낮은 스테이트로 변환될 경우, 충돌조건을 피하기 위해.
	// Default is 0, Under Layer is -1, Anim(0) - State(-1)
	[System.NonSerialized]
	public int ilayer = 0;
	
	protected IState(){}

	public void RegisterEntity(T entity)
	{
		m_Entity = entity;
		OnRegisterEntity();
	}
	protected virtual void OnRegisterEntity(){}

	/// <summary>
	/// Every concrete state must override this, because RegisterState reads it and the base version
	/// throws ArgumentException.
	/// </summary>
	public virtual U StateID{get{throw new System.ArgumentException("State ID not spicified in child class");}}
	
	/// <summary>
	/// FSM calls BeginState and EndState around a change, State from Update, LateState from
	/// LateUpdate and FixedState from FixedUpdate; each does nothing by default.
	/// </summary>
	public virtual void BeginState(){}
	public virtual void State(){}
	public virtual void LateState(){}
	public virtual void FixedState(){}
	public virtual void EndState(){}
	public virtual void OnDestroyEntity(){}
}

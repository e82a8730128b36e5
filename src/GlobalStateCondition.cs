/*
 * Latching condition checks used to drive FSM state changes. UpdateCondition keeps evaluating
 * _UpdateCondition until it first returns true, then stops until ResetCondition re-arms it.
 * InitGlobalCondition stores the entity and re-arms the check, and GlobalStateCondition supplies
 * the check as a delegate.
 */
using UnityEngine;
using System;


//플레이어의 조건을 체크하여 FSM에지정된 Sub/Global State를 변경시켜준다.
//  battle -> dead 변경시, battle state 안에 있는 모든 state를 재고하고 dead state진입

[System.Serializable]
public abstract class IGlobalStateCondition<T, U> {

    protected T m_Entity = default(T);
    bool m_bConditionCheck = true;

    protected abstract bool _UpdateCondition();

    protected IGlobalStateCondition()
    {
    
    }

    public virtual void ResetCondition()
    {
        m_bConditionCheck = true;
    }

    public void InitGlobalCondition(T entity)
    {
        m_Entity = entity;
        ResetCondition();
    }

    public virtual void UpdateCondition()
    {
        if (m_bConditionCheck)
        {
            // Example: results false, false, true mean three evaluations; later calls skip
            // evaluation until ResetCondition runs.
            bool bResul = _UpdateCondition();
            if (bResul)
            {
                m_bConditionCheck = false;
            }
        }
    }
}



[System.Serializable]
public class GlobalStateCondition<T, U> : IGlobalStateCondition<T, U>
{
    public delegate bool GlobalStateConditionFunc();
    GlobalStateConditionFunc m_Func = null;

    public GlobalStateCondition() : base()
    {
    }

    public void SetConditionDelegate(GlobalStateConditionFunc condition)
    {
        m_Func = condition;
    }

    protected override bool _UpdateCondition()
    {
        // SetConditionDelegate must be called before the first check, because the delegate is
        // invoked without a null test.
        return m_Func();
    }
}

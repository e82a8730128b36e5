/*
 * Branch nodes for the state-node chain, which pick the next step instead of running a state.
 * Action registers the node as current with its FSM and at once calls Next. In ConditionNode, Next
 * runs the delegate given to SetCondition, and Update is empty, so the node does no per-frame
 * work.
 */
using UnityEngine;
using System;

[System.Serializable]
public abstract class IConditionNode<T,U> : IStateNode<T,U>
{
    protected IConditionNode() : base()
    {

    }

    public override void Action()
    {
        m_TargetFSM.SetNode(this);
        this.Next();
    }

    public override void Update()
    {
    }
}

[System.Serializable]
public class ConditionNode<T, U> : IConditionNode<T, U>
{
    public ConditionNode() : base()
    {
    }


    StateConditionFunc m_ConditionFunc = null;

    public void SetCondition(StateConditionFunc func)
    {
        m_ConditionFunc = func;
    }

    public override void Next()
    {
        if (m_ConditionFunc != null)
        {
            m_ConditionFunc();
        }
        else
        {
            CLogger.Log("ConditionNode::Next] ConditionFunc null.");
        }
    }
}

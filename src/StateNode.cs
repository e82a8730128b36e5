/*
 * Timed FSM node that runs an IState for m_fStateTime seconds and repeats it m_iNumberOfLoop
 * times. After the last run it moves the FSM to the node given to SetNextNode, or to none. Action
 * starts a run and Update advances the timer. OnEndState either re-enters the state or calls Next.
 */
using UnityEngine;
using System;

[System.Serializable]
public class StateNode<T, U> : IStateNode<T, U>
{
    protected IState<T, U> m_State = null;

    public float m_fStateTime = 0.0f;
    float m_fDTime = 0.0f;
    int _iLoopCount = 0;
    int m_iLoopCount
    {
        get { return _iLoopCount; }
        set
        {
            _iLoopCount = value;
        }
    }//Num of cur Loop

    public int m_iNumberOfLoop = 1;
    public bool m_bAddLoopCount_OnStart = true;

    public StateNode() : base()
    {


    }

    public void SetState(IState<T, U> state)
    {
        m_State = state;
    }

    public void SetNextNode(IStateNode<T, U> nextNode)
    {
        m_NextNode = nextNode;
    }

    public override void Next()
    {
        if (m_NextNode != null)
        {
            m_TargetFSM.ChangeNode(m_NextNode);
        }
        else
        {
            m_TargetFSM.ChangeNode(null);
        }
    }

    public override void Update()
    {
        // With a state time of 0 the timer stays at 0, so 0 > 0 never holds and the node does not
        // end by timing out.
        if (m_fStateTime != 0.0f)
        {
            m_fDTime += Time.deltaTime;
        }

        if (m_fDTime > m_fStateTime)
        {
            OnEndState();
        }
        else if (m_TargetFSM.currentStateNode == this)
        {
            // The base per-frame work runs only while the FSM's current node is this one.
            base.Update();
        }
    }

    public override void Action()
    {

        // m_bAddLoopCount_OnStart counts a run when it starts instead of when it ends; both
        // settings give the same number of runs.
        m_iLoopCount = 0;

        if (m_bAddLoopCount_OnStart)
            m_iLoopCount = 1;

        m_TargetFSM.SetNode(this);
        m_fDTime = 00f;
        if (m_State != null)
        {
            m_TargetFSM.ChangeState(m_State);
        }
        else
        {
            CLogger.Speak("StateNode::Action] State null.");
        }
    }

    public override void OnEndState()
    {
        // The timer resets before re-entry so each loop gets the full m_fStateTime.
        m_fDTime = 0.0f;
        if (m_bAddLoopCount_OnStart == false)
            m_iLoopCount++;

        // Example: with m_iNumberOfLoop 2 and counting at start, Action sets 1, the first end
        // re-enters and sets 2, and the second end calls Next. Counting at end gives 1 and then 2
        // at the two ends, so both settings give two runs.
        if (m_iLoopCount >= m_iNumberOfLoop)
        {
            Next();
            return;
        }
        else
        {
            if (m_bAddLoopCount_OnStart)
                m_iLoopCount++;

            //자기자신 상태 다시 호출..
            if (m_State != null)
            {
                m_TargetFSM.ChangeState(m_State);
            }
            else
            {
                CLogger.SpeakShort("StateNode::Action] State null.");
            }
        }

    }
}

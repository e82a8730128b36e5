/*
 * Exercises FSM<Owner, int> through RecState, which logs each begin, run and end call into a
 * shared list, so the order of transitions can be asserted. The tests cover queued and immediate
 * changes, layer priority, registration errors, and global conditions that fire once per reset.
 * They also cover chains of StateNode and ConditionNode; the node test lets engine frames drive
 * Update through a MonoBehaviour host so that timers advance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FsmTests : EngineTest
{
    class Owner { }

    /// <summary>
    /// The layer passed in goes to ilayer, which the layer test uses to rank states.
    /// </summary>
    class RecState : IState<Owner, int>
    {
        readonly int m_Id;
        public readonly List<string> Log;
        public RecState(int id, int layer, List<string> log) { m_Id = id; ilayer = layer; Log = log; }
        public override int StateID { get { return m_Id; } }
        public override void BeginState() { Log.Add("begin" + m_Id); }
        public override void State() { Log.Add("state" + m_Id); }
        public override void EndState() { Log.Add("end" + m_Id); }
    }

    class FsmHost : MonoBehaviour
    {
        public FSM<Owner, int> fsm;
        /// <summary>
        /// Called once per engine frame, so RunSeconds advances the node timers.
        /// </summary>
        void Update() { fsm.Update(); }
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own log and machine.
    /// </summary>
    readonly List<string> m_Log = new List<string>();
    readonly FSM<Owner, int> m_Fsm = new FSM<Owner, int>(new Owner());

    [Fact]
    public void AQueuedStateBeginsOnTheNextUpdateAndEndsThePreviousOne()
    {
        m_Fsm.RegisterState(new RecState(1, 0, m_Log));
        m_Fsm.RegisterState(new RecState(2, 0, m_Log));
        // Without a mode the change is only queued: nothing is current until Update ends the old
        // state, begins the new one and runs it, in that order.
        m_Fsm.ChangeState(1);
        Assert.Null(m_Fsm.GetCurrentState());
        m_Fsm.Update();
        m_Fsm.ChangeState(2);
        m_Fsm.Update();
        Assert.Equal(new[] { "begin1", "state1", "end1", "begin2", "state2" }, m_Log);
        Assert.Equal(2, m_Fsm.currentStateFlag);
        Assert.Equal(1, m_Fsm.GetLastStateFlag());
    }

    [Fact]
    public void AHigherLayerRefusesALowerOneAndNowAppliesAtOnce()
    {
        m_Fsm.RegisterState(new RecState(1, 1, m_Log));
        m_Fsm.RegisterState(new RecState(2, 0, m_Log));
        m_Fsm.RegisterState(new RecState(3, 1, m_Log));
        // State 1 sits on layer 1; state 2 on layer 0 is refused, while state 3 on the same layer
        // 1 is queued. Even with SetIgnoreChangeState(true), a NOW_ change is expected to apply at
        // once.
        m_Fsm.ChangeState(1, CHANGESTATEMODE_.NOW_);
        Assert.Equal(1, m_Fsm.currentStateFlag);
        m_Fsm.ChangeState(2);
        Assert.Null(m_Fsm.GetNewState());
        m_Fsm.ChangeState(3);
        Assert.Equal(3, m_Fsm.GetNewStateFlag());
        m_Fsm.SetIgnoreChangeState(true);
        m_Fsm.ChangeState(1, CHANGESTATEMODE_.NOW_);
        Assert.Equal(1, m_Fsm.currentStateFlag);
    }

    [Fact]
    public void UnknownStatesAndDuplicateIdsThrow()
    {
        m_Fsm.RegisterState(new RecState(1, 0, m_Log));
        // An unregistered id throws Exception; registering id 1 twice throws ArgumentException.
        Assert.Throws<Exception>(() => m_Fsm.ChangeState(9));
        Assert.Throws<ArgumentException>(() => m_Fsm.RegisterState(new RecState(1, 0, m_Log)));
    }

    [Fact]
    public void AGlobalConditionFiresOncePerReset()
    {
        int fired = 0;
        var cond = new GlobalStateCondition<Owner, int>();
        // The delegate counts its calls: two Updates call it once, and after ResetCondition the
        // next Update calls it again.
        cond.SetConditionDelegate(() => { fired++; return true; });
        m_Fsm.AddGlobalCondition(cond);
        m_Fsm.Update();
        m_Fsm.Update();
        Assert.Equal(1, fired);
        m_Fsm.ResetCondition();
        m_Fsm.Update();
        Assert.Equal(2, fired);
    }

    [Fact]
    public void AStateNodeRunsItsStateForItsTimeAndLoopsThenMovesOnOverFrames()
    {
        var a = m_Fsm.RegisterState(new RecState(1, 0, m_Log));
        var b = m_Fsm.RegisterState(new RecState(2, 0, m_Log));
        // The first node runs state 1 for 0.5 s, twice. At 0.4 s it has begun once; by 0.9 s it
        // has begun twice and state 2 has not begun; by 1.4 s the second node is current.
        var first = new StateNode<Owner, int> { m_fStateTime = 0.5f, m_iNumberOfLoop = 2 };
        var second = new StateNode<Owner, int>();
        first.SetState(a); second.SetState(b); first.SetNextNode(second);
        new GameObject("host").AddComponent<FsmHost>().fsm = m_Fsm;
        m_Fsm.StartNode(first);

        RunSeconds(0.4f);
        Assert.Equal(1, m_Log.FindAll(s => s == "begin1").Count);
        RunSeconds(0.5f);
        Assert.Equal(2, m_Log.FindAll(s => s == "begin1").Count);
        Assert.DoesNotContain("begin2", m_Log);
        RunSeconds(0.5f);
        Assert.Contains("begin2", m_Log);
        Assert.Same(second, m_Fsm.currentStateNode);
    }

    [Fact]
    public void AConditionNodeHandsTheTransitionToItsCallback()
    {
        var after = new StateNode<Owner, int>();
        after.SetState(m_Fsm.RegisterState(new RecState(2, 0, m_Log)));
        var cond = new ConditionNode<Owner, int>();
        // The callback itself calls ChangeNode, so `after` is current as soon as StartNode
        // returns; its state begins on the next Update.
        cond.SetCondition(() => m_Fsm.ChangeNode(after));
        m_Fsm.StartNode(cond);
        Assert.Same(after, m_Fsm.currentStateNode);
        m_Fsm.Update();
        Assert.Equal(2, m_Fsm.currentStateFlag);
    }
}

/*
 * Queues events from C# and network code, then hands them to Lua callbacks registered per event id
 * on the thread that calls Fetch. Producers wrap each event in a FetchTask and append it to
 * taskList under a lock. Fetch drains a bounded number of tasks per call, and OnEvent uses each
 * task's flags to decide how to push the payload before calling each registered Lua function by
 * name. After the queue, Fetch does the per-frame work: it advances the global countdowns, then
 * passes the frame's delta time to every registered time callback. Tasks kept in cacheBattleList
 * rejoin the queue through BattleEndFetch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class EventFetch
    {
        // Event Task
        public class EventTask
        {
            public string method;
            public IntPtr LuaState = IntPtr.Zero;

            public EventTask()
            {

            }

            public EventTask(string method,IntPtr luaState)
            {
                this.method = method;
                this.LuaState = luaState;
            }
        }

        // Fetch Task
        public class FetchTask
        {
            public uint eventId;
            public ByteArray ba;
            public byte[] netData;
            public bool isServerNet ;
            public bool isNetString;
        }

        public static EventFetch instance = null;
        public static EventFetch GetInstance()
        {
            if (instance == null)
            {
                instance = new EventFetch();
            }

            return instance;
        }
        LuaState uiLua;
        public int CurrenFrameCount;
        /// <summary>
        /// Pending events in arrival order; every access to it here is under a lock on the list
        /// itself.
        /// </summary>
        public List<FetchTask> taskList = new List<FetchTask>();
        public List<FetchTask> cacheBattleList = new List<FetchTask>();
        public List<uint> cacheBattleId = new List<uint>();
        public List<EventTask> timeEventList = new List<EventTask>();
        public List<CountDown> countDownList = new List<CountDown>();

        /// <summary>
        /// Maps an event id to its callbacks in registration order; a list stays in the dictionary
        /// even after DeleteEvent empties it.
        /// </summary>
        Dictionary<uint, List<EventTask>> eventDic = new Dictionary<uint, List<EventTask>>();


        // 添加事件 假如eventid已经存在，会自动添加callback到eventid上
        // 在Lua里面是 function(ba) 的回调

        public void AddEvent(uint eventId,string callMethod,IntPtr L,int isBattleCheck)
        {
            EventTask task = new EventTask(callMethod,L);
            // Nothing checks for duplicates, so a method added twice under one id is called twice
            // per event.
            if (!eventDic.ContainsKey(eventId))
            {
                List<EventTask> taskList = new List<EventTask>();
                taskList.Add(task);
                eventDic.Add(eventId, taskList);
            }
            else 
            {
                var task_list = eventDic[eventId];
                task_list.Add(task);
            }

            // A nonzero isBattleCheck records the id in cacheBattleId once; the callback itself is
            // registered either way.
            if (isBattleCheck != 0 )
            {
                if (!cacheBattleId.Contains(eventId))
                {
                    cacheBattleId.Add(eventId);
                }
            }
        }

        // 删除事件 

        public void DeleteEvent(uint eventId,string callMethod)
        {
           if (eventDic.ContainsKey(eventId))
           {
             var task_list = eventDic[eventId];
             foreach (var item in task_list)
             {
                 // Matches on the method name alone, whichever Lua state registered it, and
                 // removes only the first match.
                 if (item.method.Equals(callMethod))
                 {
                     // Returning straight after Remove stops the foreach from advancing over the
                     // changed list, which would throw.
                     task_list.Remove(item);
                     return;
                 }
             }
           }
        }

        // event 触发 .最后要在lua里面解数据的

        public void OnEvent(FetchTask fecthTask)
        {
            uint evt_id = fecthTask.eventId;

            if (eventDic.ContainsKey(evt_id))
            {
                // Iterating over a copy lets a callback add or delete events for this id without
                // breaking the loop.
                var task_list = eventDic[evt_id].ToArray();

                if (fecthTask.isServerNet)
                {
                    foreach (var item in task_list)
                    {
                        LuaState.PushNetData(fecthTask.netData, item.LuaState);
                        LuaState.CallFunc(item.method, item.LuaState, 1);
                    }
                }
                else if (fecthTask.isNetString)
                {
                    foreach (var item in task_list)
                    {
                        LuaState.PushNetData(fecthTask.netData, item.LuaState);
                        // Callbacks on this path get two arguments: the bytes, then the event id
                        // as a float.
                        LuaState.PushArg((float)evt_id, item.LuaState);

                        LuaState.CallFunc(item.method, item.LuaState, 2);
                    }
                }
                else
                {
                    ByteArray ba = fecthTask.ba;
                    foreach (var item in task_list)
                    {
                        if (ba != null && ba.Length > 0)
                        {
                            // Rewinds the shared buffer before each callback so every listener
                            // reads from the start; a null or empty buffer is passed unchanged.
                            ba.Position = 0;
                        }

                        LuaState.pushArg_obj(ba, "ReadByteArray", item.LuaState);

                        LuaState.CallFunc(item.method, item.LuaState, 1);
                    }
                }
            }
        }

        // 后端推送的协议接受， 
        public void SendNetEvent(uint eventId, byte[] netData,bool isserver = false)
        {
            FetchTask fetch = new FetchTask();
            fetch.eventId = eventId;
            fetch.isServerNet = isserver;
            fetch.netData = netData;
            lock (taskList)
            {
                taskList.Add(fetch);
            }
        }

        // c# 主动派发事件 =》 lua读取
        public void SendEvent(uint eventId, ByteArray ba,bool isserver = false)
        { 
            FetchTask fetch = new FetchTask();
            fetch.eventId = eventId;
            fetch.isServerNet = isserver;
            // A server event hands its callbacks the bytes, as SendNetEvent does.
            fetch.netData = (isserver && ba != null) ? ba.m_Stream.ToArray() : null;
            // A ByteArray that is not already a ReadByteArray is wrapped in a new one, since
            // OnEvent pushes it under that type; null stays null.
            if (ba == null)
            {
                fetch.ba = ba;
            }
            else if (ba is ReadByteArray)
            {
                fetch.ba = ba;
            }
            else
            {
                fetch.ba = new ReadByteArray(ba);
            }

            lock (taskList) 
            {
                taskList.Add(fetch);
            }
        }

        /// <summary>
        /// Sets isNetString, so the callbacks also receive the event id (see OnEvent).
        /// </summary>
        public void SendEvent(uint eventId, byte[] netData)
        {
            FetchTask fetch = new FetchTask();
            fetch.eventId = eventId;
            fetch.netData = netData;
            fetch.isNetString = true;
            lock (taskList)
            {
                taskList.Add(fetch);
            }
        }

        #region FetchEvent
        // 一帧处理多少个事件（处理数量大于马上传进来的参数的事件的话，不处理），防止一帧塞入太多逻辑会被卡住
        public void Fetch(int maxNum)
        {
            lock (taskList) 
            {
                float time = Time.realtimeSinceStartup;
                int num = 0;

                int i = 0;
                // The count is taken before the loop. The lock is reentrant on this thread, so
                // tasks a callback queues meanwhile land after it and wait for the next Fetch.
                int count = taskList.Count;

                // The limit is checked before num++, so up to maxNum + 1 tasks run per call: with
                // maxNum 2, tasks 0, 1 and 2 run and the loop stops at task 3.
                for (; i < count; i++)
                {
                    FetchTask task = taskList[i];

                    if (num > maxNum)
                    {
                        break;
                    }

                    num++;

                    try
                    {
                        // A task that throws is logged and still counted, so RemoveRange drops it
                        // and the later tasks still run.
                        OnEvent(task);
                    }
                    catch (Exception e)
                    {
                        CLogger.LogError("DoEvent  --> " + task.eventId);
                        CLogger.LogError("Fetch  Error ------------------ " + e);
                    }
                }

                if (num > 0)
                {
                    // Removes exactly the tasks that ran, from the front, and leaves anything
                    // queued during dispatch.
                    taskList.RemoveRange(0, num);
                }
            }

            // Runs after the lock is released, so other threads can queue events while countdowns
            // and time callbacks run.
            FectTimeEvent();
        }

        /// <summary>
        /// 战斗结束之后把战斗锁住的协议缓存cacheBattleList里面的事件，全部放到主线程taskList里面进行事件派发 
        /// </summary>
        public void BattleEndFetch()
        {
            // Appends the held tasks after whatever is already queued, keeping their order, then
            // empties the cache; the lock covers only the for loop.
            lock (taskList)
            for (int i = 0,count = cacheBattleList.Count; i <  count; i++)
            {
                FetchTask task = cacheBattleList[i];
                taskList.Add(task);
            }
            cacheBattleList.Clear();
        }

        /// <summary>
        /// 注册函数到注册事件
        /// </summary>
        public void AddTimeEvent(string function, IntPtr L)
        {
            // bIsNew becomes true when the pair is already registered. Only an unseen (state,
            // function) pair is added, so each pair is called at most once per frame.
            bool bIsNew = false;
            foreach (var item in timeEventList)
	        {
                if (item.LuaState == L && item.method == function)
                {
                    bIsNew = true;
                }
	        }

            if (!bIsNew)
            {
                var eventTask = new EventTask(function, L);
                timeEventList.Add(eventTask);
            }
        }

        public void deleteTimeEvent(string function,IntPtr L)
        {
            foreach (var item in timeEventList)
            {
                if (item.LuaState == L && item.method == function)
                {
                    // Removes the first match for this state and function and returns at once,
                    // before the enumerator can see the changed list.
                    timeEventList.Remove(item);
                    return;
                }
            }
        }

        public void FectTimeEvent()
        {
            // Countdowns advance before the time callbacks run, and both use the same
            // Time.deltaTime.
            UpdateCountDown();
            // The snapshot lets a callback register or remove time events during the loop; the
            // change applies from the next call.
            EventTask[] timeEvents = timeEventList.ToArray();
            for (int i = 0, count = timeEvents.Length; i < count; i++)
            {
                EventTask item = timeEvents[i];
                LuaState.PushArg(Time.deltaTime, item.LuaState);
                LuaState.CallFunc(item.method, item.LuaState, 1);
            }
        }
        #endregion

        /// <summary>
        /// 刷新全局倒计时
        /// </summary>
        public void UpdateCountDown()
        {
            // The count is read once, so countdowns added during this pass wait for the next call;
            // each gets the frame's Time.deltaTime.
            for (int i = 0,count = countDownList.Count; i < count; i++)
            {
                
                CountDown countDown = countDownList[i];
                countDown.ChangeUpdate(Time.deltaTime);
            }
        }
    }
}

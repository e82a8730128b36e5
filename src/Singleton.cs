/*
 * Plain C# singletons with a shared registry. Each Singleton<T> registers itself when first
 * constructed, and DisposeAllSingletonObject disposes every registered one and empties the
 * registry. Singleton<T> creates its instance lazily and runs _Init once for it. Dispose runs the
 * managed and unmanaged cleanup hooks, leaves the registry and frees the static slot, so a later
 * access builds a new instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class Singleton
{
    static List<IDisposable> st_SingletonList = new List<IDisposable>();
    //싱글톤 전체 제거 함수.
    //어플리케이션 Finalize Phase에서 호출됨.
    public static void DisposeAllSingletonObject()
    {
        List<IDisposable> copylist = new List<IDisposable>();
        // The loop iterates a copy because each Dispose calls UnregisterSingletonObject, which
        // removes entries from st_SingletonList during the loop.
        copylist = new List<IDisposable>(st_SingletonList);
        for (int i = 0; i < copylist.Count; i++)
		{
            if(copylist[i] == null)
                continue;

            copylist[i].Dispose();
		}

        copylist.Clear();
        // Clearing afterwards also empties the registry of the null entries skipped above.
        st_SingletonList.Clear();
    }

    public static void UnregisterSingletonObject(IDisposable singletonObj)
    {
        if (!st_SingletonList.Contains(singletonObj))
            return;

        st_SingletonList.Remove(singletonObj);
    }

    public static void RegisterSingletonObject(IDisposable singletonObj)
    {
        // Duplicate registrations are ignored, so each object appears once in the registry.
        if (st_SingletonList.Contains(singletonObj))
            return;

        st_SingletonList.Add(singletonObj);
    }
}

public abstract class Singleton<T> : IDisposable where T : Singleton<T>, new()
{
    static T st_Instance = null;

    #region ImplementIDisposable
    ~Singleton()
    {
        Dispose(false);
    }

    bool m_bDisposed = false;
    
    protected abstract void _Init();

    public Singleton()
    {
        // A second construction while an instance exists only logs; that object is not registered,
        // _Init does not run, and instance keeps returning the first object.
        if (st_Instance != null)
        {
            CLogger.Log(GString.Append("SingleTon<{0}> Has Another Instance.\n", typeof(T).Name));
            return;
        }
        st_Instance = this as T;
        Singleton.RegisterSingletonObject(this);
        // _Init runs after the slot is set, so code inside it that reads instance gets this object
        // instead of constructing another.
        _Init();
    }

    public static T instance
    {
        get
        {
            if (st_Instance == null)
            {
                // Activator.CreateInstance calls T's parameterless constructor, guaranteed by the
                // new() constraint, and the base constructor fills st_Instance with the same
                // object.
                st_Instance = Activator.CreateInstance<T>();
            }
            return st_Instance;
        }
    }

    public void ForceAwake()
    {
    }

    #endregion

    /// 싱글톤 객체의 삭제시점은 보장하지 않는다.
    /// 각 인스턴스의 소멸자에 CLogger.Log 등 예외 발생위험이 있는
    /// 함수 호출시 예외 체크를 해 주어야 함.
    public virtual void Dispose()
    {
        Dispose(true);
        // Suppressing finalization keeps the destructor from calling Dispose(false) later on an
        // object already cleaned up.
        GC.SuppressFinalize(this);//finalize호출 안함.
    }


    protected virtual void Dispose(bool bDisposing)
    {
        // m_bDisposed makes repeated Dispose calls do nothing.
        if (!m_bDisposed)
        {
            // The finalizer passes false, so OnDestoryManaged runs only on an explicit Dispose,
            // while OnDestroyUnManaged runs on both paths.
            if (bDisposing)
            {
                OnDestoryManaged();
            }


            OnDestroyUnManaged();
            m_bDisposed = true;
            Singleton.UnregisterSingletonObject(this);

            // The slot is cleared only when it holds this object, so the next instance access
            // creates a new singleton without touching a different current one.
            if (st_Instance == this)
                st_Instance = null;
        }
    }

    protected virtual void OnDestoryManaged()
    {
        
    }

    protected virtual void OnDestroyUnManaged()
    {
    }

    public static bool isCreated
    {
        get
        {
            return !(st_Instance == null);
        }
    }
}

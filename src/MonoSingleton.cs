/*
 * Per-type scene singleton base for components. The instance property finds an existing component
 * of type T, or creates a GameObject named after T and adds one. Awake claims the static slot if
 * it is empty, and OnDestroy frees the slot and destroys every child of the object. isCreated
 * reports whether the slot is filled without starting that lookup or creation.
 */
using UnityEngine;


public abstract class MonoSingleton<T> : UnityEngine.MonoBehaviour
                                        where T : MonoSingleton<T>
{
    static T st_Instance = null;

    public static T instance
    {
        get
        {
            if (st_Instance == null)
            {
                // FindObjectOfType returns null when no active component of T is loaded, which
                // leads to the creation branch below.
                st_Instance = FindObjectOfType(typeof(T)) as T;
                
                try
                {
                    //Find 못찾을경우, 빈 오브젝트 생성
                    if (st_Instance == null)
                    {
                        // AddComponent runs the new component's Awake, which fills the empty slot
                        // with itself; the assignment here then stores that same object.
                        st_Instance = new GameObject() { name = typeof(T).Name }.AddComponent<T>();
                    }
                }
                catch (System.Exception e)
                {
                	CLogger.Log("MonoSingleton Create Fail. Error: ");
                	CLogger.Log(e.Message);
                }
            }
            return st_Instance;
        }
        protected set
        {
            st_Instance = value;
        }
    }
    //----------Awake/Destroy------------
    protected virtual void Awake()
    {
        //인스턴스가 할당되있지 않으면 본인이 인스턴스가 된다.
        //인스턴스가 할당되있는경우 dupicate만 예외사항이거나
        //ADV의 add-on 오브젝트인 경우가 있다
        if (st_Instance == null)
        {
            // A second component of T that wakes while the slot is filled leaves the slot
            // unchanged and keeps running as an ordinary component.
            st_Instance = this as T;
        }
    }
	
	//MonoBehaviour 은 신 전환시에 Destroy(getInstance()); 해준다
	protected virtual void OnDestroy()
    {

        // Only the registered component clears the slot, so destroying a duplicate leaves the live
        // instance in place.
        if (st_Instance == this)
            st_Instance = null;

        //---자식들 destroy-------
        var childCount = transform.childCount;
        // Children are first gathered into a list, and then each child GameObject is destroyed.
        var arrayChildList = new System.Collections.Generic.List<Transform>();

        for (int i = 0; i < childCount; i++)
        {
            arrayChildList.Add(transform.GetChild(i));
        }

        for (int i = 0; i < arrayChildList.Count; i++)
        {
            Destroy(arrayChildList[i].gameObject);//자식들까지 참조를 끊음.
        }
        //arrayChildList->GC				
    }


    //---------------------GetFunction----------------------	
    public static bool isCreated
    {
        get
        {
            // Unlike instance, this never creates an object, so SoundListener.Play2D can check for
            // the singleton without spawning one.
            return !(st_Instance == null);
        }
    }
   
}

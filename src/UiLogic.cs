/*
 * Bridges Lua scripts to C# and Unity objects. Each Lua userdata holds a GCHandle pointer to a
 * luaData record carrying the wrapped object, its type name and sometimes a fullName. lua_index
 * and lua_newindex resolve the record's type and then try, in order, global C functions (reads
 * only), hand-written property cases, cached reflected properties, cached reflected fields, and
 * finally a method call through lua_Method, which finds the method name in the shared g_Domethod
 * field. Values going back to Lua become numbers, booleans or strings where possible and otherwise
 * new "View" userdata. The remaining callbacks are UI helpers for scroll views, listener byte
 * streams, positions and panel offsets.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;
using AOT;
using System.Reflection;
using Game;
/// <summary>
/// 集合C#中的各种方法
/// </summary>
public class UiLogic
{
    /// <summary>
    /// Reflection cache shared by getPro and setPro, keyed "TypeName|member" with the short type
    /// name. A null PropertyInfo is stored too, so a name that is not a property of that type is
    /// reflected only once and afterwards goes straight to the field or method path.
    /// </summary>
    public static Dictionary<string, PropertyInfo> PropertyMap = new Dictionary<string, PropertyInfo>();
    /// <summary>
    /// Field cache shared by getField and setField, with the same "TypeName|member" key and the
    /// same caching of null misses as PropertyMap.
    /// </summary>
    public static Dictionary<string, FieldInfo> FieldMap = new Dictionary<string, FieldInfo>();
    /// <summary>
    /// Method cache keyed by type name, method name, argument count and the argument types' full
    /// names. A null lookup result is cached as well, so an unmatched signature is not searched
    /// again.
    /// </summary>
    public static Dictionary<string, MethodInfo> MethodMap = new Dictionary<string, MethodInfo>();

    /// <summary>
    /// Releases the GCHandle whose pointer sits in the userdata at stack index 1, letting the
    /// luaData and its object be collected; after this the handle pointer in that userdata must not
    /// be read again.
    /// </summary>
    [MonoPInvokeCallback(typeof(lua.lua_CFunction))]
    public static int DestoryCTest(System.IntPtr L)
    {
        IntPtr ptr = IntPtr.Zero;
        // Reads the pointer-sized value stored in the userdata block, which is the IntPtr produced
        // by GCHandle.ToIntPtr when the userdata was created.
        lua.lua_topointer_ptr(L, 1, ref ptr);
        GCHandle gch = GCHandle.FromIntPtr(ptr);
        gch.Target = null;
        gch.Free();
        return 0;
    }

    /// <summary>
    /// Reads a member for lua_index. It pushes one value and returns 1 on success; when it returns
    /// 0 it has pushed nothing, so the caller can go on to fields.
    /// </summary>
    static private int getPro(IntPtr L, luaData t_obj, Type type, string func)
    {
        // "active" reports activeSelf, the object's own flag, and ignores whether its parents are
        // active.
        if (func == "active")
        {
            GameObject temp = (GameObject)t_obj.obj;
            if (temp != null)
            {
                lua.lua_pushboolean(L, temp.activeSelf ? 1 : 0);
                return 1;
            }
        }
        else if (func == "name")
        {
            GameObject temp = t_obj.obj as GameObject;
            if (temp != null)
            {
                lua.lua_pushstring(L, temp.name);
                return 1;
            }
        }
        else if (func == "spriteName")
        {
            UISprite temp = (UISprite)t_obj.obj;
            if (temp != null)
            {
                lua.lua_pushstring(L, temp.spriteName);
                return 1;
            }
        }
        else if(func == "Show")
        {
            // "Show" is read directly from UI.UIGroup without reflection; a null target falls
            // through to the reflected lookup below.
            UI.UIGroup g = (UI.UIGroup)t_obj.obj;
            if (g != null)
            {
                lua.lua_pushboolean(L, g.Show ? 1 : 0);
                return 1;
            }
        }
        // Every other name goes through reflection, with the PropertyInfo cached per type and
        // name.
        PropertyInfo propertyInfo = null;
        string key = type.Name + "|" + func;
        if (PropertyMap.ContainsKey(key))
        {
            propertyInfo = PropertyMap[key];
        }
        else
        {
            propertyInfo = type.GetProperty(func, BindingFlags.Public | BindingFlags.Instance);
            // The result is added even when it is null, so the next lookup of a missing property
            // hits the cache.
            PropertyMap.Add(key, propertyInfo);
        }

        if (propertyInfo == null)
        {
            return 0;
        }
        else
        {
            // The getter runs on every read, and PusProView converts the result.
            object value = propertyInfo.GetValue(t_obj.obj, null);
            PusProView(L, value);
            return 1;
        }
    }
        
    /// <summary>
    /// Pushes exactly one Lua value for a C# object. Null becomes nil, int, float and enums become
    /// numbers, bool becomes a boolean, and string becomes a string. Any other type, including
    /// double and long, is wrapped as "View" userdata.
    /// </summary>
    static void PusProView(System.IntPtr L, object value)
    {
        if (value == null)
        {
            lua.lua_pushnil(L);
        }
        else if (value is int)
        {
            int temp = (int)value;
            lua.lua_pushnumber(L, temp);
        }
        else if (value is float)
        {
            float temp = (float)value;
            lua.lua_pushnumber(L, temp);
        }
        else if (value is bool)
        {
            bool temp = (bool)value;
            lua.lua_pushboolean(L, temp ? 1 : 0);
        }
        else if (value is Enum)
        {
            // An enum is pushed as its integer value, so Lua sees the number and never the enum
            // name.
            lua.lua_pushnumber(L, (int)value);
        }
        else if (value is string)
        {
            lua.lua_pushstring(L, (string)value);
        }
        else
        {
            // Wraps the object in a new luaData and pins it with a GCHandle. The handle stays
            // allocated until something such as DestoryCTest frees it, so every wrap made here
            // costs one handle.
            luaData lobj = new luaData();
            lobj.obj = value;
            // Type.ToString gives the namespace-qualified name, such as "UnityEngine.Vector3",
            // which lua_index later resolves with Type.GetType, retrying with the ", UnityEngine"
            // assembly suffix.
            lobj.calssName = value.GetType().ToString();
            GCHandle gch = GCHandle.Alloc(lobj);
            IntPtr pObj = GCHandle.ToIntPtr(gch);
            lua.lua_newuserdata_ptr(L, IntPtr.Size, ref pObj);
            // Every wrapper in this file takes the same "View" metatable, so wrapped results can
            // be indexed again from Lua.
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);
        }
    }

    /// <summary>
    /// The field counterpart of getPro, tried only after no property matched. It returns 1 with one
    /// value pushed, or 0 with nothing pushed when the type has no public instance field of that
    /// name.
    /// </summary>
    static private int getField(IntPtr L, luaData t_obj, Type type, string func)
    {
        FieldInfo fieldInfo = null;
        string key = type.Name + "|" + func;
        if (FieldMap.ContainsKey(key))
        {
            fieldInfo = FieldMap[key];
        }
        else
        {
            fieldInfo = type.GetField(func, BindingFlags.Public | BindingFlags.Instance);
            FieldMap.Add(key, fieldInfo);
        }
        
        if (fieldInfo == null)
        {
            return 0;
        }
        else
        {
            // The conversion below matches PusProView case for case, so a field and a property of
            // the same type look the same to Lua.
            object ret = fieldInfo.GetValue(t_obj.obj);
            if (ret == null)
            {
                lua.lua_pushnil(L);
            }
            else if (ret is int)
            {
                lua.lua_pushnumber(L, (int)ret);
            }
            else if (ret is float)
            {
                lua.lua_pushnumber(L, (float)ret);
            }
            else if (ret is bool)
            {
                bool temp = (bool)ret;
                lua.lua_pushboolean(L, temp ? 1 : 0);
            }
            else if (ret is Enum)
            {
                lua.lua_pushnumber(L, (int)ret);
            }
            else if (ret is string)
            {
                lua.lua_pushstring(L, (string)ret);
            }
            else
            {
                luaData lobj = new luaData();
                lobj.obj = ret;
                lobj.calssName = ret.GetType().ToString();
                GCHandle gch = GCHandle.Alloc(lobj);
                IntPtr pObj = GCHandle.ToIntPtr(gch);
                lua.lua_newuserdata_ptr(L, IntPtr.Size, ref pObj);
                lua.luaL_getmetatable(L, "View");
                lua.lua_setmetatable(L, -2);
            }
            return 1;
        }
    }

    /// <summary>
    /// Decodes a Lua number into a typed argument. The fourth decimal digit is a type tag: 1 means
    /// int, 2 float, 3 double, 4 short and 5 enum, and any other digit (0 or 6 to 9) means int. obj
    /// and type are both replaced.
    /// </summary>
    public static void GetNumType(ref object obj, ref Type type)
    {
        double num = (double)obj;
        // A negative number carries its tag on its magnitude: -1.5002 is the float -1.5.
        double sign = num < 0 ? -1.0 : 1.0;
        // 进行精度补偿, 保证不产生精度误差
        num = sign * num + 0.00005;
        // Take 3.0001: num becomes 3.00015, times 10000 gives 30001.5, the long is 30001 and %10
        // gives 1, so the result is int 3. An untagged 2.5 gives 25000.5, then 25000 and %10 gives
        // 0, so it falls to default and becomes int 2.
        int temp = (int)((long)(num * 10000) % 10);
        switch (temp)
        {
            case 1:
                type = typeof(int);
                obj = (int)(sign * num);
                break;
            // Take 1.5002: num becomes 1.50025, and 15002 %10 is 2. Subtracting 0.0002 leaves
            // 1.50005 before the cast to float, so the result keeps the 0.00005 from the
            // compensation step.
            case 2:
                type = typeof(float);
                obj = (float)(sign * (num - 0.0002));
                break;
            // Take 2.5003: num becomes 2.50035, and 25003 %10 is 3. Subtracting 0.00035 removes
            // both the tag and the compensation, which gives 2.5.
            case 3:
                type = typeof(double);
                obj = (double)(sign * (num - 0.00035));
                break;
            case 4:
                type = typeof(short);
                obj = (short)(sign * num);
                break;
            // The value stays a boxed int but the reported type is System.Enum, and that type goes
            // into lua_Method's signature lookup.
            case 5:
                type = typeof(Enum);
                int n = (int)(sign * num);
                obj = n;
                break;
            default:
                type = typeof(int);
                obj = (int)(sign * num);
                break;
        }
    }

    /// <summary>
    /// Method name remembered by lua_index for the call that follows. lua_Method must be the next
    /// View callback to run after the __index that set it, because any other __index in between
    /// replaces it.
    /// </summary>
    public static string g_Domethod = "";
    /// <summary>
    /// Runs the method named in g_Domethod on the object at stack index 1, using the stack values
    /// from index 2 upward as arguments. It finds the overload by the argument types and pushes at
    /// most one result.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
    public static int lua_Method(System.IntPtr L)
    {
        IntPtr ptr = IntPtr.Zero;
        lua.lua_topointer_ptr(L, 1, ref ptr);
        GCHandle gch = GCHandle.FromIntPtr(ptr);
        luaData t_obj = (luaData)gch.Target;
        
        // Tries the stored name as given first, and then with the UnityEngine assembly suffix,
        // because Type.GetType alone searches only the calling assembly and mscorlib.
        Type type = System.Type.GetType(t_obj.calssName);
        if (type == null)
        {
            string tempstr = t_obj.calssName +", UnityEngine";
            type = System.Type.GetType(tempstr);
        }
        if (type == null)
        {
            // If both lookups fail, four short names map to fixed Unity types. Any other
            // unresolved name leaves type null.
            if (t_obj.calssName == "BoxCollider" || t_obj.calssName == "SphereCollider")
            {
                if (t_obj.calssName == "BoxCollider")
                {
                    type = typeof(BoxCollider);
                }
                else if (t_obj.calssName == "SphereCollider")
                {
                    type = typeof(SphereCollider);
                }
            }
            else if (type == null && t_obj.calssName == "Animation")
            {
                type = typeof(Animation);
            }
            else if (type == null && t_obj.calssName == "Animator")
            {
                type = typeof(Animator);
            }
        }

        List<Type> parTyList = new List<Type>();
        List<object> parList = new List<object>();

        // Index 1 is the target object. The loop reads arguments until lua_type reports -1 for the
        // first slot above the stack top.
        int top = 2;
        int  func_par_type;
        while ((func_par_type = lua.lua_type(L, top)) != -1)
        {
            object pvalue = null;
            Type ptype = null;
            // Other Lua types add a null value and are looked up as object, which still count
            // toward the argument count.
            if (func_par_type == (int)lua.lua_TType.LUA_TNUMBER)  // number
            {
                pvalue = lua.lua_tonumber( L, top);
                // GetNumType replaces the double with a typed value, so "obj:Foo(3.0002)" looks up
                // Foo(float) and passes the float 3.0002.
                GetNumType(ref pvalue, ref ptype);
            }
            else if (func_par_type == (int)lua.lua_TType.LUA_TSTRING)
            {
                pvalue = lua.IntPtr2String(lua.lua_tostring(L, top));
                ptype = typeof(string);
            }
            else if (func_par_type == (int)lua.lua_TType.LUA_TBOOLEAN)
            {
                pvalue = (lua.lua_toboolean(L, top) != 0);
                ptype = typeof(bool);
            }
            else if (func_par_type == (int)lua.lua_TType.LUA_TUSERDATA)      // user data
            {
                IntPtr vptr = IntPtr.Zero;
                lua.lua_topointer_ptr(L, top, ref vptr);
                GCHandle vgch = GCHandle.FromIntPtr(vptr);
                luaData vt_obj = (luaData)vgch.Target;
                pvalue = vt_obj.obj;

                ptype = Type.GetType(vt_obj.calssName);
                if (ptype == null)
                {
                    string tempstr = vt_obj.calssName + ", UnityEngine";
                    ptype = System.Type.GetType(tempstr);
                }
            }
            // nil, tables and functions add a null value, as does a userdata whose type name
            // cannot be resolved; the lookup then uses object as the parameter type.
            parTyList.Add(ptype ?? typeof(object));
            parList.Add(pvalue);

            top++;
        }

        MethodInfo methodInfo = null;
        // 函数键值
        string key = type.Name + "|" + g_Domethod + "|" + parTyList.Count + "|" + string.Join(",", parTyList.ConvertAll(t => t.FullName).ToArray());
        if (MethodMap.ContainsKey(key))
        {
            methodInfo = MethodMap[key];
        }
        else
        {
            // Reflection finds a public instance overload for the argument type list; if none is
            // accepted, the null result is cached and the call pushes nothing.
            methodInfo = type.GetMethod(g_Domethod, BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, CallingConventions.Any, parTyList.ToArray(), null);
            MethodMap.Add(key, methodInfo);
        }
        if (methodInfo != null)
        {
            Type returnT = methodInfo.ReturnType;
            // The argument list is passed in stack order, and any exception thrown by the method
            // comes out of Invoke wrapped in a TargetInvocationException.
            object ret = methodInfo.Invoke(t_obj.obj, parList.ToArray());

            string returnTName = returnT.FullName;
            // A void method returns 0 results to Lua.
            if (returnTName == "System.Void")
            {
                return 0;
            }
            else
            {
                if (ret != null)
                {
                    string retstr = ret.ToString();
                    // A result whose ToString() text is "null" counts as no value and returns 0
                    // results.
                    if (retstr == "null")
                    {
                        return 0;
                    }
                }
                
                if (ret != null)
                {
                    // PushRawValue receives both the result and its declared return type, and its
                    // count is returned to Lua unchanged.
                    return LuaStackUtil.PushRawValue(L, ret, returnT, true);
                }
                return 0;
            }

        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Creates a scroll-view item. The arguments are: 1 the wrapped UIScrollView, 2 a wrapped
    /// source GameObject, 3 the new object's name, and 4 and 5 its local x and y. It returns the
    /// new item as "View" userdata.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
    public static int ScrollViewInstance(System.IntPtr L)
    {
        IntPtr ptr = IntPtr.Zero;
        lua.lua_topointer_ptr(L, 1, ref ptr);
        GCHandle gch = GCHandle.FromIntPtr(ptr);
        luaData t_obj = (luaData)gch.Target;

        // Checks only the name argument. Arguments 4 and 5 go through luaL_checknumber, which
        // raises a Lua error when they are not numbers.
        if (lua.lua_isstring(L, 3) == 0)
        {
            CLogger.Log("invalid arg 1");
            return 0;
        }
        IntPtr sourceptr = IntPtr.Zero;
        lua.lua_topointer_ptr(L, 2, ref sourceptr);
        GCHandle sourcegch = GCHandle.FromIntPtr(sourceptr);
        luaData source_data = (luaData)sourcegch.Target;
        string objectName = lua.IntPtr2String(lua.lua_tostring(L, 3));
        float posX = (float)lua.luaL_checknumber(L, 4);
        float posY = (float)lua.luaL_checknumber(L, 5);
        UIScrollView scrollView = t_obj.obj as UIScrollView;
        if (scrollView == null)
        {
            CLogger.LogError("ScrollViewInstance scrollView is null");
        }

        // UIScrollView.InstanceObject supplies the new item. It is renamed before being cast to
        // GameObject.
        UnityEngine.Object scrollItemObj = scrollView.InstanceObject(L);

        scrollItemObj.name = objectName;
        GameObject scrollItem = (GameObject)scrollItemObj;
        GameObject source = (GameObject)source_data.obj;

        // The item takes the source's parent, layer and local scale. Each one is assigned only
        // when it differs from the source.
        if (scrollItem.transform.parent != source.transform.parent)
        {
            scrollItem.transform.parent = source.transform.parent;
        }
        if (scrollItem.layer != source.layer)
        {
            scrollItem.layer = source.layer;
        }
        if (scrollItem.transform.localScale != source.transform.localScale)
        {
            scrollItem.transform.localScale = source.transform.localScale;
        }
        // Only x and y come from Lua; z keeps the item's own local depth.
        Vector3 newpos = new Vector3(posX,posY,scrollItem.transform.localPosition.z);
        scrollItem.transform.localPosition = newpos;

        Game.LuaState i_state = UI.ResourceManager.GetInstance().FromIntptrGetLuaState(L);
        // Passing true includes inactive children. Each listener's stream is rewound and bound to
        // the Lua state that called this function.
        ListenerEventBase[] childList = scrollItem.GetComponentsInChildren<ListenerEventBase>(true);
        foreach (ListenerEventBase sChild in childList)
        {
            if (sChild.dataStream != null)
                sChild.dataStream.Position = 0;
            sChild.SetLuaState(i_state);
        }
            

        // The item's fullName is the source's fullName, an underscore and the new name, for
        // example "Panel_List_Item3".
        String fullName = source_data.fullName + "_" + scrollItemObj.name;
         luaData lobj = new luaData();
         lobj.obj = scrollItemObj;
         lobj.fullName = fullName;
         lobj.calssName = "UnityEngine.GameObject";
         if (lobj != null)
         {
             GCHandle gch2 = GCHandle.Alloc(lobj);
             IntPtr pObj2 = GCHandle.ToIntPtr(gch2);
             lua.lua_newuserdata_ptr(L, IntPtr.Size, ref pObj2);
             lua.luaL_getmetatable(L, "View");
             lua.lua_setmetatable(L, -2);
         }
         else
         {
             lua.lua_pushnil(L);
         }
         return 1;
    }

    /// <summary>
    /// Takes the wrapped UIScrollView at index 1 and an item name at index 2. It removes the name's
    /// entry from UiRead.ObjectPool and hands the pooled GameObject back to the scroll view. A
    /// target that is not a UIScrollView does nothing. It pushes no results.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
    public static int ScrollViewDeleteObject(System.IntPtr L)
    {
        IntPtr ptr = IntPtr.Zero;
        lua.lua_topointer_ptr(L, 1, ref ptr);
        GCHandle gch = GCHandle.FromIntPtr(ptr);
        luaData t_obj = (luaData)gch.Target;

        if (t_obj.obj is UIScrollView)
        {
            UIScrollView scrollView = (UIScrollView)t_obj.obj;

            string delItemName = lua.IntPtr2String(lua.lua_tostring(L, 2));

            // The object is read before the entry is cleared and removed, because it is needed
            // afterwards by ReleaseObject.
            object delObj = UiRead.ObjectPool[delItemName].obj;

            UiRead.ObjectPool[delItemName] = null;
            UiRead.ObjectPool.Remove(delItemName);
            scrollView.ReleaseObject((GameObject)delObj);
        }

        return 0;
    }

    [MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
    public static int lua_index(System.IntPtr L)
    {
        IntPtr ptr = IntPtr.Zero;
        lua.lua_topointer_ptr(L, 1, ref ptr);
        GCHandle gch = GCHandle.FromIntPtr(ptr);
        luaData t_obj = (luaData)gch.Target;
        
        Type type = System.Type.GetType(t_obj.calssName);
        string func = lua.IntPtr2String(lua.lua_tostring(L, 2));
        if (type == null)
        {
            string tempstr = t_obj.calssName +", UnityEngine";
            type = System.Type.GetType(tempstr);
        }
        if (type == null)
        {
            if (t_obj.calssName == "BoxCollider" || t_obj.calssName == "SphereCollider")
            {
                if (t_obj.calssName == "BoxCollider")
                {
                    type = typeof(BoxCollider);
                }
                else if (t_obj.calssName == "SphereCollider")
                {
                    type = typeof(SphereCollider);
                }
            }
            else if (type == null && t_obj.calssName == "Animation")
            {
                type = typeof(Animation);
            }
            else if (type == null && t_obj.calssName == "Animator")
            {
                type = typeof(Animator);
            }
        }        


        // globalCFun names take priority over every member of the object, so a property with the
        // same name cannot be read through this path.
        if (LuaState.globalCFun.ContainsKey(func))
        {
            lua.lua_CFunction fun = LuaState.globalCFun[func];
            lua.lua_pushcfunction(L, fun);
            return 1;
        }


        if (getPro(L, t_obj, type, func) == 1)
        {
            return 1;
        }
        

        if (getField(L, t_obj, type, func) == 1)
        {
            return 1;
        }


        // The name is stored globally and not captured, which is why "obj.Foo" and the call that
        // follows must run back to back.
        g_Domethod = func;
        lua.lua_pushcfunction(L, new lua.lua_CFunction(UiLogic.lua_Method));
        return 1;
    }

    /// <summary>
    /// Writes the value at stack index 3 into a property. It returns 1 when it handled the name,
    /// even if nothing was assigned, so lua_newindex does not try a field. It returns 0 only when
    /// the type has no such property.
    /// </summary>
    public static int setPro(IntPtr L, luaData t_obj, Type type, string func)
    {
        // Only a boolean changes "active", and only a string changes "name". Any other value is
        // ignored, but the write still counts as handled.
        if (func == "active")
        {
            GameObject temp = (GameObject)t_obj.obj;
            if (temp != null)
            {
                int propertyType = lua.lua_type(L, 3);
                if (propertyType == (int)lua.lua_TType.LUA_TBOOLEAN)
                {
                    int value = lua.lua_toboolean(L, 3);
                    temp.SetActive(value == 1);
                }
 
                return 1;
            }
        }
        else if (func == "name")
        {
            GameObject temp = t_obj.obj as GameObject;
            if (temp != null)
            {
                int propertyType = lua.lua_type(L, 3);
                if (propertyType == (int)lua.lua_TType.LUA_TSTRING)
                {
                    string newName = lua.IntPtr2String(lua.lua_tostring(L, 3));
                    temp.name = newName;
                }
                return 1;
            }
        }
        
        PropertyInfo propertyInfo = null;
        string key = type.Name + "|" + func;
        if (PropertyMap.ContainsKey(key))
        {
            propertyInfo = PropertyMap[key];
        }
        else
        {
            propertyInfo = type.GetProperty(func, BindingFlags.Public | BindingFlags.Instance);
            PropertyMap.Add(key, propertyInfo);
        }

        if (propertyInfo == null)
        {
            return 0;
        }
        else
        {
            // The Lua type of the value picks the conversion. nil, tables and functions set
            // nothing.
            int vType = lua.lua_type(L, 3);
            if (vType == (int)lua.lua_TType.LUA_TBOOLEAN)
            {
                int value = lua.lua_toboolean(L, 3);
                propertyInfo.SetValue(t_obj.obj, (value == 1), null);
            }
            else if (vType == (int)lua.lua_TType.LUA_TSTRING)
            {
                string value = lua.IntPtr2String(lua.lua_tostring(L, 3));
                propertyInfo.SetValue(t_obj.obj, value, null);
            }
            else if (vType == (int)lua.lua_TType.LUA_TNUMBER)
            {
                // Numbers are converted through their string text. int targets use int.Parse and
                // float or double targets use float.Parse. Other numeric property types are left
                // unchanged.
                Type pType = propertyInfo.PropertyType;
                if (typeof(int) == pType)
                {
                    int value = int.Parse(lua.IntPtr2String(lua.lua_tostring(L, 3)));
                    propertyInfo.SetValue(t_obj.obj, value, null);
                }
                else if (typeof(float) == pType || typeof(double) == pType)
                {
                    float value = float.Parse(lua.IntPtr2String(lua.lua_tostring(L, 3)));
                    propertyInfo.SetValue(t_obj.obj, value, null);
                }
            }
            else if (vType == (int)lua.lua_TType.LUA_TUSERDATA)
            {
                IntPtr vptr = IntPtr.Zero;
                lua.lua_topointer_ptr(L, 3, ref vptr);
                GCHandle vgch = GCHandle.FromIntPtr(vptr);
                // A handle target may be a luaData, whose wrapped object is assigned, or something
                // else such as a byte-array stream, which is assigned as it is.
                object tempobj = vgch.Target;
                if (tempobj is luaData)
                {
                    luaData temp_obj = (luaData)tempobj;
                    propertyInfo.SetValue(t_obj.obj, temp_obj.obj, null);
                }
                else
                {
                    propertyInfo.SetValue(t_obj.obj, tempobj, null);
                }
            }
            return 1;
        }
    }

    /// <summary>
    /// The field counterpart of setPro, reached only when no property matched. It uses the same
    /// conversions, returns 1 once the field exists and returns 0 otherwise.
    /// </summary>
    static public int setField(IntPtr L, luaData t_obj, Type type, string func)
    {
        FieldInfo fieldInfo = null;
        string key = type.Name + "|" + func;
        if (FieldMap.ContainsKey(key))
        {
            fieldInfo = FieldMap[key];
        }
        else
        {
            fieldInfo = type.GetField(func, BindingFlags.Public | BindingFlags.Instance);
            FieldMap.Add(key, fieldInfo);
        }
       
        if (fieldInfo == null)
        {
            return 0;
        }
        else
        {
            int vType = lua.lua_type(L, 3);
            if (vType == (int)lua.lua_TType.LUA_TBOOLEAN)
            {
                int value = lua.lua_toboolean(L, 3);
                fieldInfo.SetValue(t_obj.obj, (value == 1));
            }
            else if (vType == (int)lua.lua_TType.LUA_TSTRING)
            {
                string value = lua.IntPtr2String(lua.lua_tostring(L, 3));
                fieldInfo.SetValue(t_obj.obj, value);
            }
            else if (vType == (int)lua.lua_TType.LUA_TNUMBER)
            {
                Type pType = fieldInfo.FieldType;
                if (typeof(int) == pType)
                {
                    int value = int.Parse(lua.IntPtr2String(lua.lua_tostring(L, 3)));
                    fieldInfo.SetValue(t_obj.obj, value);
                }
                else if (typeof(float) == pType || typeof(double) == pType)
                {
                    float value = float.Parse(lua.IntPtr2String(lua.lua_tostring(L, 3)));
                    fieldInfo.SetValue(t_obj.obj, value);
                }
            }
            else if (vType == (int)lua.lua_TType.LUA_TUSERDATA)
            {
                IntPtr vptr = IntPtr.Zero;
                lua.lua_topointer_ptr(L, 3, ref vptr);
                GCHandle vgch = GCHandle.FromIntPtr(vptr);
                object temp_obj = vgch.Target;
                if (temp_obj is luaData)
                {
                    // A luaData is unwrapped to its object; any other handle target is stored
                    // directly.
                    temp_obj = ((luaData)temp_obj).obj;
                }
                fieldInfo.SetValue(t_obj.obj, temp_obj);
            }
            return 1;
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
    public static int lua_newindex(System.IntPtr L)
    {
        IntPtr ptr = IntPtr.Zero;
        lua.lua_topointer_ptr(L, 1, ref ptr);
        GCHandle gch = GCHandle.FromIntPtr(ptr);
        luaData t_obj = (luaData)gch.Target;
        
        Type type = System.Type.GetType(t_obj.calssName);

        if (type == null)
        {
            string tempstr = t_obj.calssName +", UnityEngine";
            type = System.Type.GetType(tempstr);
        }

        if (type == null)
        {
            if (t_obj.calssName == "BoxCollider" || t_obj.calssName == "SphereCollider")
            {
                if (t_obj.calssName == "BoxCollider")
                {
                    type = typeof(BoxCollider);
                }
                else if (t_obj.calssName == "SphereCollider")
                {
                    type = typeof(SphereCollider);
                }
            }
            else if (type == null && t_obj.calssName == "Animation")
            {
                type = typeof(Animation);
            }
            else if (type == null && t_obj.calssName == "Animator")
            {
                type = typeof(Animator);
            }
        }
        // The key is read after the type has been resolved. Indexes 2 and 3 hold the member name
        // and the new value.
        string func = lua.IntPtr2String(lua.lua_tostring(L, 2));


        if (setPro(L, t_obj, type, func) == 1)
        {
            return 0;
        }


        if (setField(L,t_obj,type,func) == 1)
        {
            return 0;
        }
        return 0;
    }

    [MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
    public static int Equal(System.IntPtr L)
    {
        IntPtr ptr = IntPtr.Zero;
        lua.lua_topointer_ptr(L, 1, ref ptr);
        GCHandle gch = GCHandle.FromIntPtr(ptr);
        luaData t_obj = (luaData)gch.Target;

        IntPtr ptr2 = IntPtr.Zero;
        lua.lua_topointer_ptr(L, 2, ref ptr2);
        GCHandle gch2 = GCHandle.FromIntPtr(ptr2);
        luaData t_obj2 = (luaData)gch2.Target;

        if (t_obj.calssName.Equals(t_obj2.calssName))
        {
            lua.lua_pushboolean(L, t_obj.obj == t_obj2.obj ? 1 : 0);
        }
        else
        {
            lua.lua_pushboolean(L, 0);
        }
        return 1;
    }

    [MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
    public static int GetWriteStream(System.IntPtr L)
    {
        IntPtr ptr = IntPtr.Zero;
        lua.lua_topointer_ptr(L, 1, ref ptr);
        GCHandle gch = GCHandle.FromIntPtr(ptr);
        luaData t_obj = (luaData)gch.Target;
        ListenerEventBase lis = null;

        if (t_obj.obj is ListenerEventBase)
        {
            lis = (ListenerEventBase)t_obj.obj;
        }

        if (lis == null && t_obj.obj is GameObject)
        {
            GameObject temp = (GameObject)t_obj.obj;
            lis = temp.GetComponent<ListenerEventBase>();
        }


        if (lis != null)
        {
            WriteByteArray value = lis.dataStream;

            // Here the handle pins the stream itself, not a luaData, so "View" callbacks cannot
            // read this userdata.
            GCHandle gch2 = GCHandle.Alloc(value);
            IntPtr pObj2 = GCHandle.ToIntPtr(gch2);
            lua.lua_newuserdata_ptr(L, IntPtr.Size, ref pObj2);
            lua.luaL_getmetatable(L, "WriteByteArray");
            lua.lua_setmetatable(L, -2);
        }
        else
        {
            lua.lua_pushnil(L);
        }
        return 1;
    }

    [MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
    public static int SetPosition(System.IntPtr L)
    {
        IntPtr ptr = IntPtr.Zero;
        lua.lua_topointer_ptr(L, 1, ref ptr);
        GCHandle gch = GCHandle.FromIntPtr(ptr);
        luaData t_obj = (luaData)gch.Target;
        Transform transform = null;

        if (t_obj.obj is GameObject)
        {
            GameObject temp = (GameObject)t_obj.obj;
            transform = temp.transform;
        }
        else
        {
            return 0;
        }

        if (transform != null)
        {
            // lua_tonumber yields 0 for a missing or non-numeric argument, so omitted coordinates
            // become 0.
            float posx = (float)lua.lua_tonumber(L, 2);
            float posy = (float)lua.lua_tonumber(L, 3);

            transform.position = new Vector3(posx, posy, 0);
        }
        else
        {
            CLogger.LogError("first param is not Transform object");
        }
        return 0;
    }

    [MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
    public static int SetLocalPosition(System.IntPtr L)
    {
        IntPtr ptr = IntPtr.Zero;
        lua.lua_topointer_ptr(L, 1, ref ptr);
        GCHandle gch = GCHandle.FromIntPtr(ptr);
        luaData t_obj = (luaData)gch.Target;
        Transform transform = null;

        if (t_obj.obj is GameObject)
        {
            GameObject temp = (GameObject)t_obj.obj;
            transform = temp.transform;
        }
        else
        {
            return 0;
        }

        if (transform != null)
        {
            float posx = (float)lua.lua_tonumber(L, 2);
            float posy = (float)lua.lua_tonumber(L, 3);

            transform.localPosition = new Vector3(posx, posy, 0);
        }
        else
        {
            CLogger.LogError("first param is not Transform object");
        }
        return 0;
    }

    [MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
    public static int Setoffset(System.IntPtr L)
    {
        IntPtr ptr = IntPtr.Zero;
        lua.lua_topointer_ptr(L, 1, ref ptr);
        GCHandle gch = GCHandle.FromIntPtr(ptr);
        luaData t_obj = (luaData)gch.Target;
        UIPanel SPanel = null;

        if (t_obj.obj is GameObject)
        {
            GameObject temp = (GameObject)t_obj.obj;
            SPanel = temp.GetComponent<UIPanel>();
        }
        else
        {
            return 0;
        }

        if (SPanel != null)
        {
            float posx = (float)lua.lua_tonumber(L, 2);
            float posy = (float)lua.lua_tonumber(L, 3);

            SPanel.clipOffset = new Vector2(posx, posy);
        }
        else
        {
            CLogger.LogError("first param is not Transform object");
        }
        return 0;
    }
    [MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
    public static int GetReadStream(System.IntPtr L)
    {
        IntPtr ptr = IntPtr.Zero;
        lua.lua_topointer_ptr(L, 1, ref ptr);
        GCHandle gch = GCHandle.FromIntPtr(ptr);
        luaData t_obj = (luaData)gch.Target;

        ListenerEventBase lis = null;
        
        if (t_obj.obj is ListenerEventBase)
        {
            lis = (ListenerEventBase)t_obj.obj;
        }

        if (lis == null && t_obj.obj is GameObject)
        {
            GameObject temp = (GameObject)t_obj.obj;
            lis = temp.GetComponent<ListenerEventBase>();
        }
        

        if (lis != null)
        {
            WriteByteArray value = lis.dataStream;

            ReadByteArray readValue = new ReadByteArray(value);
            readValue.Position = 0;

            GCHandle gch2 = GCHandle.Alloc(readValue);
            IntPtr pObj2 = GCHandle.ToIntPtr(gch2);
            lua.lua_newuserdata_ptr(L, IntPtr.Size, ref pObj2);
            lua.luaL_getmetatable(L, "ReadByteArray");
            lua.lua_setmetatable(L, -2);
        }
        else
        {
            lua.lua_pushnil(L);
        }
        return 1;
    }

    [MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
    public static int GetLocalPosition(System.IntPtr L)
    {
        IntPtr ptr = IntPtr.Zero;
        lua.lua_topointer_ptr(L, 1, ref ptr);
        GCHandle gch = GCHandle.FromIntPtr(ptr);
        luaData t_obj = (luaData)gch.Target;
        Vector3 localPos = Vector3.zero;
        if (t_obj.obj is GameObject)
        {
            GameObject temp = (GameObject)t_obj.obj;
            localPos = temp.transform.localPosition;
        }
        else if (t_obj.obj is Component)
        {
            Component temp = t_obj.obj as Component;
            localPos = temp.gameObject.transform.localPosition;
        }

        luaData lobj2 = new luaData();
        // The Vector3 is boxed as a copy, so changing its fields through the returned userdata
        // does not move the object.
        lobj2.obj = localPos;
        lobj2.calssName = localPos.GetType().ToString();
        GCHandle gch3 = GCHandle.Alloc(lobj2);
        IntPtr pObj3 = GCHandle.ToIntPtr(gch3);
        lua.lua_newuserdata_ptr(L, IntPtr.Size, ref pObj3);
        lua.luaL_getmetatable(L, "View");
        lua.lua_setmetatable(L, -2);

        return 1;
    }

    [MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
    public static int GetLocalPositionX(System.IntPtr L)
    {
        IntPtr ptr = IntPtr.Zero;
        lua.lua_topointer_ptr(L, 1, ref ptr);
        GCHandle gch = GCHandle.FromIntPtr(ptr);
        luaData t_obj = (luaData)gch.Target;

        Vector3 localPos = Vector3.zero;
        if (t_obj.obj is GameObject)
        {
            GameObject temp = (GameObject)t_obj.obj;
            localPos = temp.transform.localPosition;
        }
        else if (t_obj.obj is Component)
        {
            Component temp = t_obj.obj as Component;
            localPos = temp.gameObject.transform.localPosition;
        }

        lua.lua_pushnumber(L, localPos.x);

        return 1;
    }

    [MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
    public static int GetLocalPositionY(System.IntPtr L)
    {
        IntPtr ptr = IntPtr.Zero;
        lua.lua_topointer_ptr(L, 1, ref ptr);
        GCHandle gch = GCHandle.FromIntPtr(ptr);
        luaData t_obj = (luaData)gch.Target;

        Vector3 localPos = Vector3.zero;
        if (t_obj.obj is GameObject)
        {
            GameObject temp = (GameObject)t_obj.obj;
            localPos = temp.transform.localPosition;
        }
        else if (t_obj.obj is Component)
        {
            Component temp = t_obj.obj as Component;
            localPos = temp.gameObject.transform.localPosition;
        }

        lua.lua_pushnumber(L, localPos.y);

        return 1;
    }

    [MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
    public static int GetPositionX(System.IntPtr L)
    {
        IntPtr ptr = IntPtr.Zero;
        lua.lua_topointer_ptr(L, 1, ref ptr);
        GCHandle gch = GCHandle.FromIntPtr(ptr);
        luaData t_obj = (luaData)gch.Target;

        Vector3 localPos = Vector3.zero;
        if (t_obj.obj is GameObject)
        {
            GameObject temp = (GameObject)t_obj.obj;
            localPos = temp.transform.position;
        }
        else if (t_obj.obj is Component)
        {
            Component temp = t_obj.obj as Component;
            localPos = temp.gameObject.transform.position;
        }

        lua.lua_pushnumber(L, localPos.x);

        return 1;
    }

    [MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
    public static int GetPositionY(System.IntPtr L)
    {
        IntPtr ptr = IntPtr.Zero;
        lua.lua_topointer_ptr(L, 1, ref ptr);
        GCHandle gch = GCHandle.FromIntPtr(ptr);
        luaData t_obj = (luaData)gch.Target;

        Vector3 localPos = Vector3.zero;
        if (t_obj.obj is GameObject)
        {
            GameObject temp = (GameObject)t_obj.obj;
            localPos = temp.transform.position;
        }
        else if (t_obj.obj is Component)
        {
            Component temp = t_obj.obj as Component;
            localPos = temp.gameObject.transform.position;
        }

        lua.lua_pushnumber(L, localPos.y);

        return 1;
    }
}

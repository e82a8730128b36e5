/*
 * Borrows an existing character GameObject for display in the UI and plays animations on it.
 * Setting model first restores the previously borrowed object, then picks a new object by number,
 * saves its transform, parent and layer, and turns it 180 degrees on Y. Setting DoAction
 * cross-fades to a named clip if the object has it. The constructor sets model before DoAction
 * because changeAction reads instance.
 */
using LuaInterface;
using Lua;
using UnityEngine;

public class UIAnimation
{

    public GameObject instance;
    /// <summary>
    /// These are saved by changeModel and written back by ResetAnimation, so the borrowed object
    /// returns to where it was.
    /// </summary>
    Transform OldParant;
    int OldLayer;
    Vector3 OldPosition;
    Quaternion OldRotation;
    Vector3 OldScale;

    private int _model = 0;

    private string _DoAction = "";

    //构造函数
    public UIAnimation(int modeltype, string action) {
        model = modeltype;
        DoAction = action;
    }


    //属性----模型
    public int model
    {
        get
        {
            return _model;
        }
        set
        {
            // changeModel runs before the field is stored. If it returns early, _model still takes
            // the new value while instance keeps the previous object.
            changeModel(value);
            _model = value;
        }
    }

    //属性----动画
    public string DoAction
    {
        get
        {
            return _DoAction;
        }
        set
        {
            // Null or empty names are ignored, and the previous value is kept.
            if (string.IsNullOrEmpty(value))
                return;
            changeAction(value);
            _DoAction = value;
        }
    }

    /// <summary>
    /// Looks on instance first, then through DataCentre.getComponentByChild. Returns null when no
    /// Animation is found; the indexer gives null for an unknown clip name.
    /// </summary>
    public AnimationState getClip(string name)
    {
        Animation pAni = instance.GetComponent<Animation>();
        if (pAni == null)
        {
            pAni = (Animation)Lua.DataCentre.getComponentByChild(instance, "Animation");
        }

        if (pAni != null)
        {
            AnimationState state = pAni[name];
            return state;
        }
        else
        {
            return null;
        }
    }

    //切换动作
    private void changeAction(string act) {
        // Searches the object, then its children. An unknown clip leaves the current animation
        // playing, yet the setter still stores the new name.
        Animation pAni = instance.GetComponent<Animation>();
        if (pAni == null)
        {
            pAni = instance.GetComponentInChildren<Animation>();
        }
        if (pAni == null)
            return;

        AnimationState state = pAni[act];
        if (state == null)
            return;

        // Blends over 0.2 seconds instead of switching instantly.
        pAni.CrossFade(act, 0.2f);
    }

    //切换模型
    private void changeModel(int model) {
        // Returns the previous object to its saved parent, transform and layer before picking a
        // new one.
        if (instance != null) {
            ResetAnimation();

        }        

        GameObject pObj = null;
        uint id = 0;

        // 100 and above is used directly as a character id. 3, when petId is nonzero, selects the
        // pet, and nothing is picked if m_Pet is null. Numbers below the slot count index
        // m_charSlotNumber. Anything else indexes m_charSlotNumberNoUser after subtracting the
        // slot count, so with 4 slots, model 6 reads entry 2.
        if (model >= 100)
        {
            DDPlayerCharacter pPlayerCha = MonoSingleton<DDPlayer>.instance.GetCharacterAll((uint)model);
            if (pPlayerCha == null)
            {
                CLogger.LogError("没有找到这个人物===>" + model);
                return;
            }
            DDPlayerShader.self.setUIShader(0, pPlayerCha.gameObject);
            pObj = pPlayerCha.gameObject;

        }
        else if (model == 3 && MonoSingleton<DDPlayer>.instance.petId != 0)
        {
            if (MonoSingleton<DDPlayer>.instance.m_Pet != null) { 
                //---宠物特殊
                pObj = MonoSingleton<DDPlayer>.instance.m_Pet.gameObject;

                // The pet's child named Ability_IceBolt is removed if it is found.
                GameObject ObjBall = Lua.DataCentre.GetChildByName(pObj, "Ability_IceBolt", true);

                DDPlayerShader.self.setUIShader(0, pObj);
                if (ObjBall != null)
                {
                    MonoBehaviour.Destroy(ObjBall);
                }
            }
        }
        else if (model < MonoSingleton<DDPlayer>.instance.m_charSlotNumber.Count)
        {

            id = MonoSingleton<DDPlayer>.instance.m_charSlotNumber[model];

            DDPlayerCharacter pPlayerCha = MonoSingleton<DDPlayer>.instance.GetCharacter((uint)id);
            DDPlayerShader.self.setUIShader(0, pPlayerCha.gameObject);

            pObj = pPlayerCha.gameObject;

        }
        else
        {

            id = MonoSingleton<DDPlayer>.instance.m_charSlotNumberNoUser[model - MonoSingleton<DDPlayer>.instance.m_charSlotNumber.Count];
            // A zero id in this list means there is no character there, so it logs and stops.
            if (id == 0)
            {
                CLogger.LogError("没有找到这个人物===>" + model);
                return;
            }
            DDPlayerCharacter pPlayerCha = MonoSingleton<DDPlayer>.instance.GetCharacterUnUser((uint)id);
            DDPlayerShader.self.setUIShader(0, pPlayerCha.gameObject);

            pObj = pPlayerCha.gameObject;
        }
        if (pObj == null)
            return;
        // The object is activated before its transform is saved.
        NGUITools.SetActive(pObj, true);
        OldScale = pObj.transform.localScale;
        OldPosition = pObj.transform.localPosition;
        OldRotation = pObj.transform.localRotation;
        OldParant = pObj.transform.parent;
        OldLayer = pObj.layer;
        // Only local rotation changes here; parent and layer are recorded but not altered.
        pObj.transform.localEulerAngles = new Vector3(0.0F, 180.0F, 0.0F);

        instance = pObj;
    }

    /// <summary>
    /// This and the other transform accessors need instance to be set and work on local values.
    /// </summary>
    public Vector3 GetPosition()
    {
        return instance.transform.localPosition;
    }

    public void SetPosition(Vector3 position)
    {
        instance.transform.localPosition = position;
    }

    public void SetRotation(Vector3 position)
    {
        instance.transform.localEulerAngles = position;
    }

    public void ResetAnimation()
    {
        // Does nothing before any object has been picked.
        if (instance == null)
            return;

        instance.transform.parent = OldParant;
        instance.transform.localScale = OldScale;
        instance.transform.localPosition = OldPosition;
        instance.transform.localRotation = OldRotation;
        instance.layer = OldLayer;
    }

    public Vector3 GetRotation()
    {
        return instance.transform.localEulerAngles;
    }

}

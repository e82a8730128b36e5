/*
 * Singleton list of all owned and buyable characters. On every enable, UpdateInfo returns the
 * existing entries through OnDeactive and spawns one pooled entry for each character in DDPlayer's
 * characterList. It then lets each entry fill itself and repositions the grid. PrevPage and
 * NextPage scroll the view by a fixed amount.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_CharacterSelect : MonoSingleton<UI_CharacterSelect>
{
    private IObjectPool m_CharacterButtonPool;
    private Dictionary<uint, DDPlayerCharacter> m_CharacterList;


    public UIScrollView m_ScrollView;
    public UIGrid m_ButtonPivot;
    private List<UIButton_CharacterSelect> m_ButtonList = new List<UIButton_CharacterSelect>();


    protected override void Awake()
    {
        base.Awake();

        m_CharacterButtonPool = ObjectSpawner.GetObjectPool("UIButton_CharacterSelect");

        // This is the player's own dictionary, so characters added to it show up the next time the
        // list rebuilds.
        m_CharacterList = MonoSingleton<DDPlayer>.instance.characterList;

        // The scroll view is taken from the grid's parent, replacing any value set in the
        // inspector.
        m_ScrollView = (m_ButtonPivot.transform).parent.GetComponent<UIScrollView>();
    }
    #region Create / Update
    private void _CreateButtons()
    {
        foreach (KeyValuePair<uint, DDPlayerCharacter> pair in m_CharacterList)
        {
            _CreateButton(pair.Value);
        }
    }

    private void _CreateButton(DDPlayerCharacter character)
    {
        UIButton_CharacterSelect newCharButton = m_CharacterButtonPool.SpawnObject2D<UIButton_CharacterSelect>(m_ButtonPivot.transform, Vector3.zero);
        newCharButton.RegisterCharacter(character);
        m_ButtonList.Add(newCharButton);
    }

    private void OnEnable()
    {
        UpdateInfo();
    }

    public void UpdateInfo()
    {
        // Old entries are cleared first, so rebuilding never duplicates buttons.
        Clear();
        _CreateButtons();

        for (int i = 0; i < m_ButtonList.Count; i++)
        {
            m_ButtonList[i].UpdateInfo();     
        }

        m_ButtonPivot.Reposition();
    }
    #endregion
    #region InActive
    private void Clear()
    { 
        for (int i = 0; i < m_ButtonList.Count; i++)
        {
            m_ButtonList[i].OnDeactive();
        }

        m_ButtonList.Clear();
    }

    private void OnDisable()
    {
    }
    #endregion
    #region Button functions
    public void PrevPage()
    {
        m_ScrollView.Scroll(-2.0f);
    }

    public void NextPage()
    {
        m_ScrollView.Scroll(2.0f);
    }
    #endregion
}

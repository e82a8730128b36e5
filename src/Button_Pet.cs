/*
 * Shows one pet slot in a pet list, filled from a DDPetInfo. A pet with a level above zero shows
 * its icon, number, class, grade, level, new badge and equip mark. A null or level-zero pet shows
 * the unknown sprite and a placeholder or stored name. UpdateIcon caches the info and slot number,
 * and OnClick redraws the slot, turns on the highlight and passes the number and info to the
 * UI_Pet singleton. The highlight sprite depends on whether the unknown sprite is showing, so it
 * must be read only after the slot is drawn.
 */
using UnityEngine;

public class Button_Pet : MonoBehaviour
{
    public UISprite m_UnknownSpr;
    public UISprite m_IconSpr;
    public UILabel m_PetIDLabel;
    public UISprite m_ClassSpr;
    public UISprite m_GradeSpr;
    public UILabel m_LevelLabel;
    public UISprite m_EquipSpr;
    public UISprite m_PetSelectedSprite;
    public UISprite m_UnknownSelectedSprite;
    public UILabel m_NameLabel;

    /// <summary>
    /// Returns the unknown-slot highlight while m_UnknownSpr is active, and the pet highlight
    /// otherwise, so the result follows whichever look the slot last drew.
    /// </summary>
    public UISprite m_SelectSpr
    {
        get
        {
            if( m_UnknownSpr.gameObject.activeSelf )
            {
                return m_UnknownSelectedSprite;
            }
            else
            {
                return m_PetSelectedSprite;
            }
        }
    }

    public UISprite m_NewSpr;

    private DDPetInfo m_PetInfo;
    public DDPetInfo petInfo { get { return m_PetInfo; } }

    /// <summary>
    /// Starts at -1, so the first empty-slot call for any other number rebuilds the slot.
    /// </summary>
    private int m_iPetNumber = -1;
    /// <summary>
    /// Used as the displayed name only when UpdateIcon gets a null petInfo.
    /// </summary>
    public string m_strTempPetName = "Temp Pet Name";

    public void UpdateIcon(int iPetNumber, DDPetInfo petInfo)
    {
        m_PetInfo = petInfo;
       
        // A level of 0 is drawn as an empty slot, but its own name is kept.
        if (petInfo == null || petInfo.level == 0)
        {
            string strName = (petInfo == null ? m_strTempPetName : petInfo.name);

            // An empty slot is rebuilt only when the number changes; repeating the same number
            // leaves every sprite and label, including the highlight, as it was.
            if(m_iPetNumber != iPetNumber)
                _UpdateEmptyIcon(iPetNumber, strName);
        }
        else
        {
            m_iPetNumber = iPetNumber;

            m_UnknownSpr.gameObject.SetActive(false);
            m_IconSpr.gameObject.SetActive(true);
            m_IconSpr.spriteName = petInfo.iconSpriteName;

            // With standard composite formatting, {0:000} pads to three digits, so slot 7 shows as
            // NO. 007.
            m_PetIDLabel.text = GString.Append("NO. {0:000}", iPetNumber);

            m_ClassSpr.gameObject.SetActive(true);

            string strClassSpr = string.Empty;

            // Any class other than Attacker_ or Helper_ leaves the sprite name empty.
            switch( petInfo.petClass )
            {
                case PETCLASS_.Attacker_:
                    strClassSpr = "UI_Icon_Iteminfo_PetWarrior";
                    break;
                case PETCLASS_.Helper_:
                    strClassSpr = "UI_Icon_Iteminfo_PetHelper";
                    break;
            }

            m_ClassSpr.spriteName = strClassSpr;

            m_GradeSpr.gameObject.SetActive(true);

            string strGradeSprite = string.Empty;
            // Only grades 1 and 2 have sprites; any other grade gets an empty sprite name.
            switch ( petInfo.grade )
            {
                case 1:
                    strGradeSprite = "UI_Icon_Normal";
                    break;
                case 2:
                    strGradeSprite = "UI_Icon_Rare";
                    break;
            }
            
            m_GradeSpr.spriteName = strGradeSprite;

            m_LevelLabel.gameObject.SetActive(true);
            m_LevelLabel.text = GString.Append("Lv. {0}", petInfo.level);

            m_NameLabel.text = petInfo.name;

            m_NewSpr.gameObject.SetActive( petInfo.checkNew );

            // Each redraw clears the highlight; OnClick turns it back on afterwards.
            m_SelectSpr.gameObject.SetActive(false);
            bool bEquip = false;

            // The equip mark shows when the player's current pet holds this same info, compared
            // with ==.
            if( MonoSingleton<DDPlayer>.instance.m_Pet != null )
            {
                if(MonoSingleton<DDPlayer>.instance.m_Pet.m_PetInfo == petInfo )
                {
                    bEquip = true;
                }                
            }

            m_EquipSpr.gameObject.SetActive( bEquip );
  
        }

        return;
    
    }

    private void _UpdateEmptyIcon(int iPetNumber, string strPetName)
    {
        m_iPetNumber = iPetNumber;

        m_UnknownSpr.gameObject.SetActive(true);
        m_IconSpr.gameObject.SetActive(false);

        m_PetIDLabel.text = GString.Append("NO. {0:000}", iPetNumber);

        m_ClassSpr.gameObject.SetActive(false);
        m_GradeSpr.gameObject.SetActive(false);
        m_LevelLabel.gameObject.SetActive(false);
        m_NameLabel.text = strPetName;

        m_NewSpr.gameObject.SetActive(false);

        m_SelectSpr.gameObject.SetActive(false);
        m_EquipSpr.gameObject.SetActive(false);
    }


    /// <summary>
    /// Clearing checkNew before the redraw hides the new badge, and the number is taken from petID
    /// rather than the cached slot number.
    /// </summary>
    public void OnClick()
    {
        if( m_PetInfo != null )
        {
            m_PetInfo.checkNew = false;
            UpdateIcon( m_PetInfo.petID, m_PetInfo );
        }
        else
        {
            // With no info and an unchanged number, UpdateIcon skips the rebuild and only the
            // highlight below changes.
            UpdateIcon( m_iPetNumber, null);
        }

        // Done after UpdateIcon so m_SelectSpr chooses the highlight that matches the freshly
        // drawn look.
        m_SelectSpr.gameObject.SetActive(true);

        MonoSingleton<UI_Pet>.instance.UpdatePetInfo( m_iPetNumber, m_PetInfo );
    }
}

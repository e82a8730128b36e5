/*
 * Shows icons for the party's active character, two sub characters and a friend character, and
 * animates the three party slots rotating when the active character changes. Awake records each
 * slot sprite's starting local position and scale and sets the static instance; Start fills sprite
 * names from DDPartySystem and hides slots that have no character. ForwardRoll and BackwardRoll
 * play slot-to-slot animations; after one clip length, _SwapImage rotates which sprite field
 * refers to which slot and resets depths, so each field names the sprite now standing in that
 * slot. Reset stops pending coroutines and puts the three sprites back at the recorded positions
 * and scales.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwapCharIcon : MonoBehaviour
{
    public UISprite m_Char1Sprite;
    public UISprite m_Char2Sprite;
    public UISprite m_Char3Sprite;
    static SwapCharIcon	st_Instance = null;

    public UISprite m_FriendSprite;

    /// <summary>
    /// Indexed by slot: 0 is the active slot, 1 and 2 the sub slots. These are captured in Awake
    /// before any roll moves the sprites, so Reset can return whichever sprite now fills a slot to
    /// that slot's pose.
    /// </summary>
    private Vector3 [] m_vStartLocalPos = new Vector3[3];
    private Vector3 [] m_vStartLocalScale = new Vector3[3];

	// Use this for initialization
    void Awake()
    {
        // instance returns whichever SwapCharIcon ran Awake most recently.
        st_Instance = this;

        m_vStartLocalPos[0] = m_Char1Sprite.transform.localPosition;
        m_vStartLocalPos[1] = m_Char2Sprite.transform.localPosition;
        m_vStartLocalPos[2] = m_Char3Sprite.transform.localPosition;

        m_vStartLocalScale [0] = m_Char1Sprite.transform.localScale;
        m_vStartLocalScale [1] = m_Char2Sprite.transform.localScale;
        m_vStartLocalScale [2] = m_Char3Sprite.transform.localScale;
    }

    public static SwapCharIcon instance
    {
        get
        {
            return st_Instance;
        }
    }
	void Start ()
    {
        _SetIcon();   
	}

    /// <summary>
    /// 캐릭터 에이콘 구성
    /// </summary>
    void _SetIcon()
    {
        // Slots are filled in the order active, sub 1, sub 2. A slot with no character is
        // deactivated instead of getting a blank sprite, which also makes the roll methods skip
        // its animation.
        if (DDPartySystem.system.activeCharacter)
            m_Char1Sprite.spriteName = DDPartySystem.system.activeCharacter.m_CharacterInfo.iconPath;
        else
            m_Char1Sprite.gameObject.SetActive(false);

        if (DDPartySystem.system.subCharacter1)
            m_Char2Sprite.spriteName = DDPartySystem.system.subCharacter1.m_CharacterInfo.iconPath;
        else
            m_Char2Sprite.gameObject.SetActive(false);

        if (DDPartySystem.system.subCharacter2)
            m_Char3Sprite.spriteName = DDPartySystem.system.subCharacter2.m_CharacterInfo.iconPath;
        else
            m_Char3Sprite.gameObject.SetActive(false);

        if ( DDPartySystem.system.friendCharacter != null )
            m_FriendSprite.spriteName = DDPartySystem.system.friendCharacter.m_CharacterInfo.iconPath;
        else 
            m_FriendSprite.gameObject.SetActive( false );
    }

    public void Dead()
    {
        // If the active character is flagged as the friend character, only the friend icon plays
        // its death clip and the first slot stays visible. Otherwise the first slot plays its
        // death clip and _OffSprite hides it once the clip has run.
        if (!DDPartySystem.system.activeCharacter.friendCharacter)
        {
            m_Char1Sprite.animation.Play("IngameCharIcon_Dead");
            StartCoroutine(_OffSprite());
        }
        else
        {
            m_FriendSprite.animation.Play( "IngameIcon_FriendDead" );
        }
    }

    public void Reset()
    {
        // Stops a pending _OffSprite or _SwapImage so that neither can hide a sprite or rotate the
        // slot fields after the reset.
        StopAllCoroutines();

        // The first slot is always shown again, while the sub slots come back only if the party
        // still has those characters.
        m_Char1Sprite.gameObject.SetActive(true);

        if (DDPartySystem.system.subCharacter1 != null)
            m_Char2Sprite.gameObject.SetActive(true);

        if (DDPartySystem.system.subCharacter2)
            m_Char3Sprite.gameObject.SetActive(true);


        
        //원래 위치로 강제이동
        m_Char1Sprite.transform.localPosition = m_vStartLocalPos[0];
        m_Char2Sprite.transform.localPosition = m_vStartLocalPos[1];
        m_Char3Sprite.transform.localPosition = m_vStartLocalPos[2];
        
        m_Char1Sprite.transform.localScale = m_vStartLocalScale [0];
        m_Char2Sprite.transform.localScale = m_vStartLocalScale [1];
        m_Char3Sprite.transform.localScale = m_vStartLocalScale [2];
    }

    IEnumerator _OffSprite()
    {
        // Waits the full length of the death clip so the icon disappears only after the animation
        // finishes.
        yield return new WaitForSeconds( m_Char1Sprite.animation["IngameCharIcon_Dead"].length );
        m_Char1Sprite.gameObject.SetActive( false );
    }

    //Active가 다음 순번으로 넘어감.
    public void ForwardRoll()
    {
        // StartCoroutine cannot run on an inactive object, so a roll requested while this is
        // hidden is ignored completely.
        if ( !this.gameObject.activeSelf )
            return;
        // Each visible sprite plays the move from its current slot to the next one: active goes to
        // sub 2, sub 1 goes to active, and sub 2 goes to sub 1.
        if (m_Char1Sprite.gameObject.activeSelf)
            m_Char1Sprite.animation.Play("ActiveToSub2");

        if (m_Char2Sprite.gameObject.activeSelf)
            m_Char2Sprite.animation.Play("Sub1ToActive");

        if (m_Char3Sprite.gameObject.activeSelf)
            m_Char3Sprite.animation.Play("Sub2ToSub1");

        StartCoroutine(_SwapImage(true));
    }

    public void BackwardRoll()
    {
        if (m_Char1Sprite.gameObject.activeSelf)
            m_Char1Sprite.animation.Play("ActiveToSub1");

        if (m_Char2Sprite.gameObject.activeSelf)
            m_Char2Sprite.animation.Play("Sub1ToSub2");

        if (m_Char3Sprite.gameObject.activeSelf)
            m_Char3Sprite.animation.Play("Sub2ToActive");

        StartCoroutine(_SwapImage(false));
    }
    
    public void AppearFriend()
    {
        m_FriendSprite.animation.Play( "IngameIcon_AppearFriend" );
    }

    //애니메이션 종료후 이미지 교체.
    IEnumerator _SwapImage(bool bForward)
    {
        // Both directions wait for the length of ActiveToSub2, so the swap lands when that clip
        // ends.
        yield return new WaitForSeconds( m_Char1Sprite.animation["ActiveToSub2"].length );

        UISprite tempSprite = null;
        // Forward example: sprites A, B, C in the active, sub 1 and sub 2 slots become B, C, A,
        // matching where the animations left them. Backward gives C, A, B.
        if (bForward)
        {
            tempSprite = m_Char1Sprite;
            m_Char1Sprite = m_Char2Sprite;
            m_Char2Sprite = m_Char3Sprite;
            m_Char3Sprite = tempSprite;
        }
        else
        {
            tempSprite = m_Char1Sprite;
            m_Char1Sprite = m_Char3Sprite;
            m_Char3Sprite = m_Char2Sprite;

            m_Char2Sprite = tempSprite;
        }

        _ResetDepth();
    }

    void _ResetDepth()
    {
        // The active slot draws on top at depth 0, with the sub slots behind it at -1 and -2, so
        // after a rotation the new active icon overlaps the others.
        m_Char1Sprite.depth = 0;
        m_Char2Sprite.depth = -1;
        m_Char3Sprite.depth = -2;
    }
}

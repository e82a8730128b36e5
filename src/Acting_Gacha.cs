/*
 * Plays the gacha reveal scene. The normal cameras are swapped for the act cameras and the
 * player's character is moved onto a stage pivot. An NPC juggles, and each tap speeds the juggling
 * up; then the won equipment is shown with effects and an OK button. StartAct stores the equipment
 * and the end callback, hands ActStart to a fade, and ActStart runs the _Act coroutine. OK calls
 * EndActing, which fades out; when that fade ends, the cameras are restored, the callback runs and
 * UnSetCharacter puts the character back exactly as SetCharacter found it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

public class Acting_Gacha : MonoSingleton<Acting_Gacha> {
	#region Info
	/// <summary>
	/// Runs once the closing fade has finished, before the character is restored.
	/// </summary>
	private EventDelegate.Callback m_CallBack;
	/// <summary>
	/// The equipment being revealed; its grade picks the character's reaction in ShowTargetIcon.
	/// </summary>
	private IEquip	m_TargetEquip;
	#endregion

	#region Value
	public Camera[] m_CameraList;
	public Camera[] m_ActCameraList;
	
	public Button_ItemIcon	m_TargetEquipIcon;
	public Collider			m_Collider;

	public Camera			m_3DActCam;
	public UITexture		m_BackgroundSprite;

	public GameObject		m_NPC;
	public GameObject		m_Gfloor;

	public UISprite FB_SHARE_GACHA;

	public AudioClip		m_JuggKeySnd;
	#endregion

	#region Player Character Value
	private DDPlayerCharacter m_Character;
	/// <summary>
	/// SetCharacter saves the character's position, rotation, parent, active state and layer in
	/// these fields so UnSetCharacter can restore them.
	/// </summary>
	private Vector3 m_vCharLocalPos;
	private Quaternion m_qtCharLocalRotate;
	private Transform m_CharacterParent;
	private bool m_bCharacterActivated;
	private int m_iCharacterLayer;
	public Transform m_CharacterPivot;
	#endregion

	/// <summary>
	/// Seconds of juggling before _Act switches to the failing-juggle animations; taps change the
	/// animation speed but not this wait.
	/// </summary>
	private float m_fJuggTime = 3.5f;
	public ParticleSystem m_ExplosionEffect;
	public string m_strCongEffName = "Ef_Congratu";
	public DDEffectCaller m_CongEffCaller = new DDEffectCaller();

	public UIButton			m_OKButton;
	/// <summary>
	/// EndActing sets this so a second OK press during the fade-out is ignored; _Act clears it when
	/// the button reappears.
	/// </summary>
	private bool			m_bOKPress;
	
	public AudioClip m_CelebrationSnd;
	
	string str_ShareReward = string.Empty;

	protected override void Awake() {
		base.Awake();
		// The congratulation effect is loaded once here and unloaded in OnDestroy; _Act plays it
		// at the icon's position.
		m_CongEffCaller.InitEffectCaller(m_strCongEffName, EFFECTCALLTYPE_.ATTACH_, null);
	}

	protected override void OnDestroy() {
		base.OnDestroy();

		if(m_CongEffCaller != null) {
			m_CongEffCaller.UnloadEffect();
		}
	}

	public void StartAct(IEquip GachaEquip, EventDelegate.Callback endActingFunc) {
		m_TargetEquip = GachaEquip;
		m_CallBack = endActingFunc;
		
		// Hides the normal cameras and enables the act cameras; _EndShadowTweenEnd reverses both
		// loops.
		for(int i = 0; i < m_CameraList.Length; i++) {
			m_CameraList[i].enabled = false;
		}
		for(int i = 0; i < m_ActCameraList.Length; i++) {
			m_ActCameraList[i].enabled = true;
		}
		m_Collider.enabled = true;
		
		// OK and the reward icon stay hidden until _Act shows them.
		m_OKButton.gameObject.SetActive(false);
		m_TargetEquipIcon.gameObject.SetActive(false);
		
		// ActStart is handed to the fade as its callback, while the idle animations below start
		// right away.
		MonoSingleton<FadeShadow>.instance.FadeIn(ActStart, 0.7f);
		
		// Speeds are reset to 1 because InputJuggKey raises them and the same animation states are
		// reused on every act.
		m_NPC.animation["Npc_juggling1"].speed = 1.0f;
		m_Gfloor.animation["Gfloor_juggling1"].speed = 1.0f;

		m_NPC.animation.Play("Npc_juggling1");
		m_Gfloor.animation.Play("Gfloor_juggling1");
		
		m_3DActCam.animation.Play("ActGacha_Cam_Idle");
		m_BackgroundSprite.animation.Play("ActGacha_Background_Idle");

		SetCharacter();	
	}

	/// <summary>
	/// Each tap adds 0.15 to both juggling speeds, e.g. four taps give 1.0 + 4 × 0.15 = 1.6; the
	/// total is not capped.
	/// </summary>
	public void InputJuggKey() {
		if(m_JuggKeySnd) {
			SoundListener.Play2D(m_JuggKeySnd);
		}

		m_NPC.animation["Npc_juggling1"].speed += 0.15f;
		m_Gfloor.animation["Gfloor_juggling1"].speed += 0.15f;		
	}

	/// <summary>
	/// Picks the character in the first of party slots 0, 1 and 2 that holds a non-zero ID; if all
	/// three are empty, it takes the first purchased character in characterList's enumeration
	/// order.
	/// </summary>
	private void SetCharacter() {
		if(MonoSingleton<DDPlayer>.instance.m_charSlotNumber[0] != 0) {
			m_Character = MonoSingleton<DDPlayer>.instance.GetCharacter(MonoSingleton<DDPlayer>.instance.m_charSlotNumber[0]);
		}
		else if(MonoSingleton<DDPlayer>.instance.m_charSlotNumber[1] != 0) {
			m_Character = MonoSingleton<DDPlayer>.instance.GetCharacter(MonoSingleton<DDPlayer>.instance.m_charSlotNumber[1]);
		}
		else if(MonoSingleton<DDPlayer>.instance.m_charSlotNumber[2] != 0) {
			m_Character = MonoSingleton<DDPlayer>.instance.GetCharacter(MonoSingleton<DDPlayer>.instance.m_charSlotNumber[2]);
		}
		else {
			foreach(KeyValuePair<uint, DDPlayerCharacter> data in MonoSingleton<DDPlayer>.instance.characterList) {
				if(data.Value.isPurchased) {
					m_Character = data.Value;
					break;
				}
			}
		}

		// These values are remembered so UnSetCharacter can put the character back after the act.
		m_vCharLocalPos = m_Character.transform.localPosition;
		m_qtCharLocalRotate = m_Character.transform.localRotation;
		m_CharacterParent = m_Character.transform.parent;
		m_bCharacterActivated = m_Character.gameObject.activeSelf;
		m_iCharacterLayer = m_Character.gameObject.layer;

		m_Character.transform.parent = m_CharacterPivot;
		m_Character.transform.localPosition = Vector3.zero;
		m_Character.transform.localRotation = Quaternion.identity;
		m_Character.gameObject.SetActive(true);
		// Puts the character on the BlackSmithCam layer through Focus3DCamera; UnSetCharacter
		// passes the saved layer back.
		MonoSingleton<Focus3DCamera>.instance.ChangeLayer_ExcludeWeapon(m_Character.transform, "BlackSmithCam");

		// Enchant music plays during the act; _EndActing switches back to lobby music.
		MonoSingleton<SoundListener>.instance.ChangeBGM(BGMLIST_.ENCHANT_);

		m_Character.animation.Play("Idle1");
	}
	
	#region Act
	public void ActStart() {
		StartCoroutine(_Act());
	}
	
	/// <summary>
	/// Timeline: juggling runs for m_fJuggTime seconds, then the failure animations and the head
	/// strike play. After the juggling2 clip's length minus 0.3 s the prize appears, and 2 s later
	/// OK is enabled.
	/// </summary>
	private IEnumerator _Act() {
		yield return new WaitForSeconds(m_fJuggTime);

		m_NPC.animation.CrossFade("Npc_juggling2", 0.1f);
		m_Gfloor.animation.CrossFade("Gfloor_juggling2", 0.1f);
		m_3DActCam.animation.Play("ActGacha_Cam_JugFail");
		m_BackgroundSprite.animation.Play("ActGacha_Background_JugFail");

		m_Character.animation.CrossFade("com_HeadStrike", 0.2f);
		
		// The wait uses the clip's own length, not its playback speed, so the prize shows 0.3 s
		// before that length runs out.
		yield return new WaitForSeconds(m_Gfloor.animation["Gfloor_juggling2"].length - 0.3f);
		
		m_NPC.animation.CrossFade("Npc_Idle", 0.4f);

		// The icon, the explosion and the congratulation effect start together; the effect is
		// placed at the icon's world position.
		ShowTargetIcon();
		m_ExplosionEffect.Play();
		m_CongEffCaller.Play(m_TargetEquipIcon.transform.position);
		
		yield return new WaitForSeconds(2.0f);

		// The flag is reset before OK is shown, so EndActing accepts the next press.
		m_bOKPress = false;
		m_OKButton.gameObject.SetActive(true);
	}
	#endregion

	/// <summary>
	/// Runs once per act: the flag blocks repeat presses until _Act clears it again.
	/// </summary>
	public void EndActing() {
		if(m_bOKPress) {
			return;
		}
		m_bOKPress = true;

		m_OKButton.gameObject.SetActive(false);
		FB_SHARE_GACHA.gameObject.SetActive(false);
		
		_EndActing();
	}

	/// <summary>
	/// Pulses the sprite's alpha between its start value and 60% of it while the sprite's object
	/// stays active. The fade down runs at 1.5 per second (about 0.67 s) and the fade back at 4 per
	/// second (0.25 s). Subtracting 1 keeps the overshoot, and Color.Lerp clamps t to 0..1.
	/// </summary>
	public IEnumerator _ShareTwinkle(UISprite btn) {
		float fs = 0.0f;
		bool isAlphaOne = true;
		Color Start = btn.color;
		Color End = new Color(Start.r, Start.g, Start.b, Start.a * 0.6f);
		while(btn.gameObject.activeSelf) {
			if(isAlphaOne) {
				fs += Time.deltaTime * 1.5f;
				btn.color = Color.Lerp(Start, End, fs); 
				if(fs >= 1.0f) {
					fs--;
					isAlphaOne = false;
				}
			}
			else {
				fs += Time.deltaTime * 4f;
				btn.color = Color.Lerp(End, Start, fs); 
				if(fs >= 1.0f) {
					fs--;
					isAlphaOne = true;
				}
			}
			yield return null;
		}
	}

	public void Gacha_Share_FB() {
		Dictionary<string, string> m_dicPropertise = new Dictionary<string, string>();
		m_dicPropertise.Add("description", str_ShareReward);
	}

	private void _EndActing() {
		MonoSingleton<FadeShadow>.instance.FadeOut(_EndShadowTweenEnd, 0.7f);
		MonoSingleton<SoundListener>.instance.ChangeBGM(BGMLIST_.LOBBY_);
	}
	
	/// <summary>
	/// Cameras are restored first, then the callback runs, then the character returns to its
	/// parent, so the callback sees the character still on the act pivot.
	/// </summary>
	private void _EndShadowTweenEnd() {
		for(int i = 0; i < m_CameraList.Length; i++) {
			m_CameraList[i].enabled = true;
		}
		for(int i = 0; i < m_ActCameraList.Length; i++) {
			m_ActCameraList[i].enabled = false;
		}
		m_Collider.enabled = false;

		m_CallBack();
		
		UnSetCharacter();		
		
		m_TargetEquipIcon.gameObject.SetActive(false);
	}

	private void ShowTargetIcon() {
		m_TargetEquipIcon.UpdateEquip(m_TargetEquip);
		m_TargetEquipIcon.animation.Play("GachaTargetShow");
		
		string strNextAct = "com_greatsuccess";
		SoundListener.Play2D(m_CelebrationSnd);
		// Grades 1–2 give com_success, 3–4 com_bigsuccess and 5–6 com_greatsuccess; any other
		// grade, e.g. 0 or 7, keeps the com_greatsuccess default.
		switch(m_TargetEquip.m_EquipInfo.grade) {
		case 1:
		case 2:
			strNextAct = "com_success";
			break;
		case 3:
		case 4:
			strNextAct = "com_bigsuccess";
			break;
		case 5:
		case 6:
			strNextAct = "com_greatsuccess";
			break;
		}
		m_Character.animation.CrossFade(strNextAct, 0.2f);		
	}

	/// <summary>
	/// Reverses SetCharacter with the values it saved; a character that was inactive before the act
	/// is set inactive again.
	/// </summary>
	private void UnSetCharacter() {
		m_Character.transform.parent = m_CharacterParent;
		m_Character.transform.localPosition = m_vCharLocalPos;
		m_Character.transform.localRotation = m_qtCharLocalRotate;
		m_Character.gameObject.SetActive(m_bCharacterActivated);
		MonoSingleton<Focus3DCamera>.instance.ChangeLayer_ExcludeWeapon(m_Character.transform, m_iCharacterLayer);

		m_Character.animation.Play("Idle1");
	}
}

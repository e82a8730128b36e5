/*
 * Shows a clickable background and the slot colliders for one listener at a time; a click on the
 * background notifies that listener, then hides everything.
 */
using UnityEngine;

public class Background_Focus : MonoSingleton<Background_Focus> {

	#region Info
	private IBackgroundFocusListener m_Target;
	#endregion

	#region Value
	public UISprite m_Sprite;
	public Collider m_Collider;

	public BoxCollider[] m_SelectCharBoxCollider;
	#endregion
	
	/// <summary>
	/// Slot colliders are enabled on every call. An object that is already active only re-enables
	/// its sprite and collider; an inactive one is activated. Returns itself for chaining.
	/// </summary>
	public Background_Focus ShowBackground(IBackgroundFocusListener target) {
		for(int i = 0; i < m_SelectCharBoxCollider.Length; i++) {
			m_SelectCharBoxCollider[i].enabled = true;
		}

		if(gameObject.activeSelf == true) {
			m_Sprite.enabled = true;
			m_Collider.enabled = true;
		}
		else {
			gameObject.SetActive(true);
		}
		
		m_Target = target;
		
		return this;
	}

	/// <summary>
	/// The listener is called before Hide, because Hide clears m_Target and turns the slot
	/// colliders off.
	/// </summary>
	public void OnClick() {
		m_Target.ClickBackground();
		Hide();	
	}

	public void Hide() {
		m_Target = null;

		if(m_Sprite.enabled == true) {
			gameObject.SetActive(false);
		}
		for(int i = 0; i < m_SelectCharBoxCollider.Length; i++) {
			m_SelectCharBoxCollider[i].enabled = false;
		}
	}
}

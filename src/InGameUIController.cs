/*
 * Counts consecutive hits as a combo and shows the combo UI from the second hit onward. It raises
 * GameManager's MaxCombo whenever the count passes it. Update ends the combo after two seconds
 * without a hit, and DDPartySystem then receives the final count. Other code reaches the component
 * through the static controller property.
 */
using UnityEngine;

public class InGameUIController : MonoBehaviour
{
	public DoubleLabels m_ComboLabel;
	public GameObject m_ComboPivot;
	public UISprite m_ComboSpr;
    
    /// <summary>
    /// Assigned in Start, so controller is null until this component's Start has run; a later
    /// instance replaces it.
    /// </summary>
    private static InGameUIController st_Controller = null;
    public static InGameUIController controller {
        get { return InGameUIController.st_Controller; }
    }



	private int m_iComboCount = 0;
	private float m_fComboTime = 0.0f;

	private bool m_bShowCombo = false;

	private void Start() {
        InGameUIController.st_Controller = this;
	}

	private void _StartComboUI() {
		m_fComboTime = 0.0f;
		m_bShowCombo = true;
		m_ComboPivot.animation.Play("ComboStart");
	}
    public int comboCount
    {
        get { return m_iComboCount; }
    }

	private void _HighLightComboNumber() {
	}

	private void _EndComboUI() {
        if (m_iComboCount >= 10) { }
        if (m_iComboCount >= 50) { }
        if (m_iComboCount >= 100) { }

        DDPartySystem.system.OnEndCombo(m_iComboCount);

		m_fComboTime = 0.0f;
		m_iComboCount = 0;
		
		m_bShowCombo = false;

		m_ComboPivot.animation.Play("ComboEnd");
	}

	/// <summary>
	/// Example: the first hit makes the count 1 with no UI, and the second makes it 2 and starts
	/// the UI. Every hit restarts the timeout.
	/// </summary>
	public void AddCombo(bool bAddSkillGage) {
		m_iComboCount++;

		if (!m_bShowCombo) {
			if (m_iComboCount >= 2) {
                _StartComboUI();
			}
		}

		if ((int)GameManager.getInstance().MaxCombo < m_iComboCount) {
			GameManager.getInstance().MaxCombo = m_iComboCount;
		}
		
		m_ComboLabel.text = m_iComboCount.ToString();
		
		_HighLightComboNumber();
		
		m_fComboTime = 0.0f;
		
		m_ComboLabel.animation.Stop();
		m_ComboLabel.animation.Play("HLComboNumber");

		m_ComboSpr.animation.Play("ComboSprShake");

        // When requested, each hit adds 3 to the active character's skill gauge.
        if (bAddSkillGage)
            DDPartySystem.system.activeCharacter.AddSkillGage(3);
	}

	/// <summary>
	/// DDPartySystem is notified only if the UI was showing, so a single-hit count is cleared
	/// without a report.
	/// </summary>
	public void EndCombo() {
		if (m_bShowCombo) {
			_EndComboUI();
		}

		m_iComboCount = 0;
		m_fComboTime = 0.0f;
	}
    
    private void Update()
    {
        // A lone hit never times out here; it stays until EndCombo or the next hit.
        if (m_iComboCount <= 1)
            return;

        m_fComboTime += Time.deltaTime;

        // Once the combo has ended the count is 0, so later frames return early above.
        if (m_fComboTime > 2.0f)
            _EndComboUI();
    }
}

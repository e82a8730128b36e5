/*
 * Shows one pair of UI objects and hides another: OnClick first hides both deactivate targets,
 * then shows both activate targets.
 */
using UnityEngine;

public class BtnMgr : MonoBehaviour {

    public GameObject ActiveUI1;
    public GameObject ActiveUI2;
    public GameObject DeActiveUI1;
    public GameObject DeActiveUI2;

    public void OnClick()
    {
        DeActiveUI1.SetActive(false);
        DeActiveUI2.SetActive(false);

        ActiveUI1.SetActive(true);
        ActiveUI2.SetActive(true);

    }
}

using UnityEngine;

public class NewBehaviourScript : MonoBehaviour {
 	
    private int curIndex;

    private UIGrid grid;
    // Use this for initialization
	void Start () {
        grid = gameObject.GetComponentInChildren<UIGrid>();
	}
	
	// Update is called once per frame
	void Update () {
	}
    /// <summary>
    /// Centres on the grid child at curIndex; grid is found once in Start.
    /// </summary>
    public void aa(int curIndex)
    {
        gameObject.GetComponentInChildren<UICenterOnChild>().CenterOn(grid.GetChild(curIndex));
    } 
}

using UnityEngine;

public class UIGridChildrenOnList : MonoBehaviour
{
    private int curIndex = 0;

    private UIGrid grid = null ;
	// Use this for initialization
	void Start() {
	
        grid = this.gameObject.GetComponentInChildren<UIGrid>();

	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void aa(int curIndex)
    {
        // grid is found in Start, so this must not run earlier. curIndex picks a grid child by its
        // index.
        this.gameObject.GetComponentInChildren<UICenterOnChild>().CenterOn(grid.GetChild(curIndex));
    }
	
}

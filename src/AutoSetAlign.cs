/*
 * Lays out the active children of this widget in one horizontal row centered on x = 0, using
 * 126-pixel cells and 20-pixel gaps. SpringPosition animates each child to its slot. The layout
 * runs once each time m_bSetAlign is set, on the next Update while the object is active.
 */
using UnityEngine;

public class AutoSetAlign : UIWidget
{

    public bool m_bSetAlign = false;
    int m_nGapPixel = 20;
    int m_nCellWidth = 126;
    int m_nCellHeight = 146;


	
    // Update is called once per frame
    void Update()
    {
        if (m_bSetAlign && NGUITools.GetActive(this.gameObject))
        {

            // Cleared first, so the request is used up even when there are no children.
            m_bSetAlign = false;
            Transform curTransform = this.transform;
            if (curTransform.childCount == 0)
            {
                return;
            }

            System.Collections.Generic.List<GameObject> listChild = new System.Collections.Generic.List<GameObject>();
            for (int i = 0; i < curTransform.childCount; i++)
            {
                GameObject child = curTransform.GetChild(i).gameObject;
                if (!NGUITools.GetActive(child))
                {
                    continue;
                }
                listChild.Add(child);
            }
            int childCount = listChild.Count;
            Vector3 curPos = new Vector3(0f, 0f, 0f);
            // Integer math. Example: three children give -(378 + 40) / 2 + 63 = -146, so the
            // targets are -146, 0 and 146.
            curPos.x = -(m_nCellWidth * childCount + (childCount - 1) * m_nGapPixel) / 2 + (m_nCellWidth) / 2;

            Debug.Log(m_nCellWidth + "*" + childCount + "+(" + childCount + "- 1) *" + m_nGapPixel + ")/2+" + m_nCellWidth + "/2");
            Debug.Log(" pos = " + curPos.ToString());
            foreach (GameObject child in listChild)
            {
                // Target y and z are 0.
                SpringPosition.Begin(child, curPos, 8f);

                curPos.x += m_nCellWidth + m_nGapPixel;
            }
        }
    }
}

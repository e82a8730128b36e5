/*
 * Virtual joystick thumb driven by NGUI press and drag events. Dragging moves the thumb under the
 * touch, clamped to radius around its parent's origin, and position reports the offset scaled to a
 * length of at most 1. Press and release move the thumb back to its start. With isSaveEndPass, the
 * last direction is kept and restored on the next press.
 */
using UnityEngine;
 
public class JoyControl : MonoBehaviour 
{
 
    // 上下左右移动的数值
 
    public Vector2 position;

    public bool isSaveEndPass = false;
 
    // 最大移动半径
 
    public float radius = 50;
 
    // 初始位置
 
    public Vector3 StartPosition;
    private Vector3 EndDir = new Vector3(0, 0, 3);
    private Vector3 OldCurrentPos = Vector3.zero;
    public bool IsPass = false;
    private void Start() {
 
        StartPosition = transform.localPosition;
    }

    private void OnDragStart() {
        // OnDrag does not use its delta, so any value works here.
        OnDrag(Vector3.one);
    }
    private void OnDisable()
    {
        IsPass = false;
    }
    private void OnDrag(Vector2 delta)
    {
        Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.lastTouchPosition);
        Vector3 pos = ray.origin;
        pos.z = 0;
        transform.position = pos + OldCurrentPos;

        // 取得區域物件中心值的長度
 
        float len = transform.localPosition.magnitude;
 
        // 如果移動物件中心長度大於區域物件半徑
 
        if (len > radius) 
 
        {
 
            // 將範圍宣告Vector3補上
 
            transform.localPosition =
 
                Vector3.ClampMagnitude(transform.localPosition, radius);
 
        }
 
        // 上下左右移動的數值等於範圍區域物件的範圍除上移動物件中心值
 
        position = transform.localPosition;
 
        // InverseLerp(radius, 2, 1) clamps to 1 for any radius above 2. For example, radius 50
        // with the thumb at (25, 0) gives (0.5, 0).
        position = position / radius * Mathf.InverseLerp(radius, 2, 1);
    }
 
    public void OnPress(bool pressed) 
    {
        IsPass = pressed;
        // 壓下至全域物件時所抓的數值
        transform.localPosition = StartPosition;
        OldCurrentPos = Vector3.zero;

        if (!pressed)
        {
            if (isSaveEndPass && EndDir.sqrMagnitude > 0)
            {
                EndDir = position;
                // The stored direction is capped at length 1.
                if (EndDir.sqrMagnitude > 1) EndDir.Normalize();
            }
            position = Vector2.zero;
        }
        else
        {

            if (isSaveEndPass)
            {
                transform.localPosition = position = EndDir * 3;
            }
        }


    }
}

using UnityEngine;

// Skybox을 회전시켜주는 script
public class RotateSkybox : MonoBehaviour {
    Vector3 m_vZRotAxis = new Vector3(0, 0, 1);
    Vector3 m_vYRotAxis = new Vector3(0, 1, 0);
    public float m_fRotateSpeed = -5f;
    public bool m_bZRotate;

	// Update is called once per frame
	void Update () {
        // Degrees per second around Z or Y; a negative speed reverses the direction.
        transform.Rotate(m_bZRotate ? m_vZRotAxis : m_vYRotAxis, m_fRotateSpeed * (Time.smoothDeltaTime));
    }
}

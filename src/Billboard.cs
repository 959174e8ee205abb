/*
 * Each render, sets the object's rotation to the rendering camera's rotation, rolled about its
 * forward axis by an angle that grows at rotationSpeed.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Billboard : MonoBehaviour {
    [SerializeField]
    private float rotationSpeed;

    private float angle;

    private void OnWillRenderObject() {
        angle += Time.deltaTime * rotationSpeed;
        transform.rotation = Camera.current.transform.rotation * Quaternion.AngleAxis(angle, Vector3.forward);
    }
}

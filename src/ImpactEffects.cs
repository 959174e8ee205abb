/*
 * Emits two particles from the attached particle system at the given point, rotated to face along
 * the surface normal and tinted with the given color.
 */
using UnityEngine;

public class ImpactEffects : MonoBehaviour {
	private ParticleSystem ps;
	
	void Start() {
		ps = GetComponent<ParticleSystem>();
	}

	void Update() {
	}

	public void Emit(Vector3 position, Vector3 normal, Color color) {
		Quaternion rotation = Quaternion.LookRotation(normal);
		var emitParams = new ParticleSystem.EmitParams();
		emitParams.position = position;
		emitParams.rotation3D = rotation.eulerAngles;
		emitParams.startColor = color;
        ps.Emit(emitParams, 2);
	}
}

/*
 * Every frame, in edit mode as well, copies the player's position, rotation and active flag onto
 * this object, finding the player by path once.
 */
using UnityEngine;
using ShootingEngine;

[ExecuteInEditMode]
[DefaultExecutionOrder(100)]
public class PlayerPosition : MonoBehaviour {
	Transform player;

	public void Update() {
		if(player == null) {
			player = UiUtil.FindTransform("MissionCommon:EnemyTimeManager/Camera/Field/Player");
			if(player == null) { return; }
		}

		gameObject.SetActive(player.gameObject.activeSelf);

		transform.position = player.position;
		transform.rotation = player.rotation;
	}
}

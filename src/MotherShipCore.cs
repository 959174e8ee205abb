/*
 * Fires this boss core's scheduled shots and turns its child cannons on or off depending on how
 * close the player is on screen. Each frame it does nothing while the boss rendering mode is 0 or
 * GrobalColorNoShadow, or while boss life is zero or below. Otherwise it advances a timer, which
 * restarts only in OnEnable, and fires every scheduled shot whose time was crossed this frame.
 */
using UnityEngine;
using ShootingEngine;

public class MotherShipCore : MonoBehaviour {

	/// <summary>
	/// Paired by index with shotIds, so shotIds needs at least as many entries as this array.
	/// </summary>
	[SerializeField]float[] shotTimes;

	[SerializeField]int[] shotIds;

	GameStatus status;

	Player player;

	float time = 0f;
	EnemyShotManager enemyShotManager;

	MotherShipCoreCannon[] cannons;

	// Use this for initialization
	void Start () {
		status = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");
		enemyShotManager = UiUtil.FindComponent<EnemyShotManager>("MissionCommon:EnemyTimeManager");
		player = UiUtil.FindComponent<Player>("MissionCommon:EnemyTimeManager/Camera/Field/Player");
		cannons = GetComponentsInChildren<MotherShipCoreCannon>();
	}
	
	// Update is called once per frame
	void Update () {
		int state = (int)status.GetGameStateTaskValue(GameStates.Mission1Boss, BossGameStateTaskMessages.RenderingMode);
		if (state == 0 || state == (int)ModelRenderingMode.GrobalColorNoShadow) {
			return;
		}

		float bossHP = (float) status.GetGameStateTaskValue(GameStates.Mission1Boss, BossGameStateTaskMessages.LifePoint);
		if (bossHP <= 0f) {
			return;
		}

		float prevTime = time;
		time += Time.deltaTime;
		for ( int i=0; i<shotTimes.Length; i++ ) {
			// Firing on the crossing means each entry fires once per enable, even when a frame
			// skips past its time.
			if (prevTime < shotTimes[i] && time >= shotTimes[i] ) {
				enemyShotManager.Shot(transform, shotIds[i], transform.position, transform.rotation);
			}
		}

		Vector3 corepos = Camera.main.WorldToViewportPoint(transform.position);
		Vector3 playerpos = Camera.main.WorldToViewportPoint( player.transform.position );
		// Zeroing depth compares only screen x/y in viewport units, so 0.2 is a fifth of the
		// screen's width or height.
		playerpos.z = corepos.z = 0;
		float dis = Vector3.Distance(corepos, playerpos);
		bool cannonEnabled = dis < 0.2f;

		for ( int i = 0; i < cannons.Length; i++ ) {
			cannons[i].enabled = cannonEnabled;
		}


	}

	void OnEnable() {
		time = 0f;
	}
}

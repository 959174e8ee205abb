/*
 * Runs a repeating fire cycle for one core cannon while the game is in the Mission1Boss state and
 * shots are allowed. The timer loops with a period of interval plus afterShotTime, which is 5.1
 * seconds. During the last 0.25 seconds before interval, emission on the cannon's material rises
 * from 0 to 5. When the timer crosses interval, the cannon fires the shot at shotIndex and plays a
 * sound, and the glow holds at 5 until the timer wraps.
 */
using UnityEngine;
using ShootingEngine;

public class MotherShipCoreCannon : MonoBehaviour {

	[SerializeField] int[] shotIds;

	GameStatus status;
	float time;
	float flashTime = 0.25f;
	float afterShotTime = 0.1f;
	float interval = 5f; // 射撃インターバル
	EnemyShotManager enemyShotManager;
	int shotIndex;
	float[] afterShotTimes;

	Material flashMaterial;
	int emissionIntensityNameId;

	// Use this for initialization
	void Start () {
		enemyShotManager = UiUtil.FindComponent<EnemyShotManager>("MissionCommon:EnemyTimeManager");
		status = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");
		flashMaterial = GetComponent<Renderer>().material;
		emissionIntensityNameId = Shader.PropertyToID("_emmision_intensity");

		afterShotTimes = new float[shotIds.Length];
		for ( int i = 0; i < shotIds.Length; i++ ) {
			var shot = enemyShotManager.FindShotInfo(shotIds[i]);
			if ( shot != null ) {
				afterShotTimes[i] = shot.LifeLength + shot.Count * (shot.Interval / (float)ShootingEngine.TimeManager.Fps) * 0.1f;
			}
		}

		shotIndex = 0;
		// 射撃タイミングを分散させるために、兄弟順ごとに開始時間をずらしてスタート
		time = transform.GetSiblingIndex() % interval;
	}
	
	// Update is called once per frame
	void Update () {
		if (status.State != GameStates.Mission1Boss || !status.IsShottable) return;

		float prevtime = time;
		float intensity = 0f;

		time += Time.deltaTime;

		// 射撃前フラッシュ
		if ( time > interval - flashTime ) {
			// The ramp runs from 0 to 1 over the flash window, so at time 4.875 the rate is (4.875
			// - 4.75) / 0.25 = 0.5, and intensity is 2.5.
			float flashRateTime = (time - (interval - flashTime)) / flashTime;
			intensity = flashRateTime * 5f;
		}

		// 射撃の瞬間
		if ( prevtime < interval && time > interval ) {
			Ray lazerRay = new Ray();
			lazerRay.origin = Camera.main.transform.position;
			var pos = transform.position;
			lazerRay.direction = (pos - lazerRay.origin).normalized;

			if ( shotIndex < shotIds.Length ) {
				enemyShotManager.Shot(transform, shotIds[shotIndex], transform.position, transform.rotation);
				SingletonMonoBehaviour<SoundManager>.Instance.Play(62104);

				Debug.DrawLine(lazerRay.origin, pos, Color.green, 1.0f);
			}
		} 

		// フラッシュおさまる
		if ( time > interval ) {
			intensity = 5f;
		} 

		if ( time > interval + afterShotTime ) {
			// The time is reduced by the period rather than reset to zero, so the overshoot
			// carries into the next cycle, e.g. 5.13 becomes 0.03.
			time -= (interval + afterShotTime);
		}

		flashMaterial.SetFloat(emissionIntensityNameId, intensity);
	}
}

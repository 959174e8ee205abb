/*
 * Scripted bullet that flies in a straight line from its start point to a randomly offset point
 * near a target transform. The flight lasts a slightly randomized lifetime; at the end the bullet
 * plays an impact burst on the scene's shared particle system and returns itself to the
 * EnemyEventShotManager on its parent. Init must run before the first Update, because it sets the
 * target, the timing and the start point.
 */
using System;
using UnityEngine;

public class EnemyEventShot : IDisappearableShot
{
	float time;
	EnemyShotMasterRecord shot;
	Transform target;
	Vector3 startPosition, targetOffset;
	float lifeTime;

	Vector3 TargetPosition {
		get {
			// Read live every frame, so the bullet follows a moving target; the offset stays fixed
			// per shot.
			return target.position + targetOffset;	
		}	
	}

	void Start()
	{

	}

	void Update()
	{
		time += Time.deltaTime;
		if (time > lifeTime) {
			var effect = GameObject.Find("EnemyNormalShotEffect").GetComponent<ParticleSystem>();
			effect.transform.position = transform.position;
			// Faces the burst opposite the bullet's heading.
			effect.transform.rotation = transform.rotation * Quaternion.Euler(0, 180, 0);
			effect.Emit(20);
		   	transform.parent.GetComponent<EnemyEventShotManager>().DestroyBullet(this);
		} else {
			float t = time / lifeTime;
			transform.position = Vector3.Lerp(startPosition, TargetPosition, t);
			transform.rotation = Quaternion.LookRotation(TargetPosition - startPosition);
		}
	}

	public void Init(Vector3 position, Quaternion rotation, EnemyShotMasterRecord info, Transform target)
	{
		shot = info;
		this.target = target;
		time = 0;
		// Random offset of up to one unit per axis around the target.
		targetOffset = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));

		// Lifetime is LifeLength plus up to 10% extra; for example, 2 becomes 2 to 2.2 seconds.
		lifeTime = shot.LifeLength + UnityEngine.Random.Range(0, shot.LifeLength * 0.1f);
		transform.position = startPosition = position;
		transform.rotation = Quaternion.LookRotation(TargetPosition - startPosition);
	}

	public override void Disappear()
	{

	}
}

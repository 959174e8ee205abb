/*
 * Breakable egg enemy whose armour comes from its master record. It can only be hit in the upper
 * two thirds of the screen. When destroyed at a point the camera can see, it fires a counter shot
 * with an explosion and a sound.
 */
using ShootingEngine;
using UnityEngine;

public class EnemyWaspEgg : EnemyObject
{
	[SerializeField]
	private DamageFlash damageFlash;

	protected override void Start()
	{
		base.Init();
		this.damageFlash = base.GetComponent<DamageFlash>();
		this.enemyInfo = this.status.MasterData.EnemyMaster[this.CharacterID];
		// Without a master record, the egg gets 1 armour.
		this.armor = ((this.enemyInfo == null) ? 1 : this.enemyInfo.HP);
	}

	private void Update()
	{
		Vector3 vector = Camera.main.WorldToViewportPoint(base.transform.position);
		base.GetComponent<Collider>().enabled = (vector.y > 0.33f);
	}

	public override void Damage(WeaponMasterRecord weapon, Vector3 position, Vector3 normal, float forceMultiplier = 2.5f)
	{
		if (base.IsDead)
		{
			return;
		}
		this.armor -= weapon.AP;
		if (base.IsDead)
		{
			this.status.Kill((this.Score * weapon.ScoreWeight + 50) / 100, base.name);
			Vector3 cameraPos = Camera.main.transform.position;
			// The counter shot starts 4 units below the egg along its up axis. It fires only if
			// stage geometry does not block the camera's view of that point, and the egg is hidden
			// either way.
			Vector3 vector = base.transform.position + base.transform.up * -4f;
			Vector3 a = vector - cameraPos;
			if (!Physics.Raycast(cameraPos, a.normalized, a.magnitude, CollisionUtil.StageMask))
			{
				base.Shot(null, this.enemyInfo.CounterShotID, vector, base.transform.rotation, 0, 0);
				ParticleSystem particleSystem = UiUtil.FindComponent<ParticleSystem>("beehive:EggExplosionEffect");
				particleSystem.transform.position = position;
				particleSystem.Emit(40);
				SingletonMonoBehaviour<SoundManager>.Instance.Play(62103, null, 1f);
			}
			base.gameObject.SetActive(false);
		}
		else
		{
			this.damageFlash.Flash(0f, 0);
		}
		this.status.Hit();
	}
}

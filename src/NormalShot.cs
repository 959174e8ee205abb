/*
 * A bullet aimed at the Enemy layer. Its weapon record sets scale, speed and damage. On a hit it
 * sends damage by layer to EnemyObject, HectorArmManager or ShieldPlane, emits five particles at
 * the contact, returns itself to the parent BulletManager pool and plays the weapon's landing
 * sound.
 */
using UnityEngine;

/// <summary>
/// 通常の弾
/// </summary>
public class NormalShot : ShotBase
{
	[SerializeField]
    ParticleSystem ps;

	// 弾の武器情報
	WeaponMasterRecord weapon;

	/// <summary>
	/// 敵がもっているショットのレイヤー
	/// </summary>
	/// <value>The target shot layer.</value>
	protected override string TargetLayerName { get { return "Enemy"; } }

	protected override void DestroyBullet()
	{
		// Every removal, whether from a hit or leaving view, also sends a OneShotCount message to
		// the quest status.
		GetComponentInParent<BulletManager>().DestroyBullet(this);

		var gameStatus = UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus");
		gameStatus.SendGameStateTaskMessage(CountQuestTaskMessages.OneShotCount, 0);
	}

	protected override void Hit(Transform target, Vector3 position, Vector3 normal)
	{
		if(target.gameObject.layer == this.EnemyLayer){
			
			// 当たったオブジェクトに応じて処理を呼びだす
			var enemy = target.GetComponentInParent<EnemyObject>() ?? target.GetComponent<EnemyObject>();
			if (enemy != null)
			{
				// Passes the contact point, the normal and 2.5 to EnemyObject.Damage.
				enemy.Damage(weapon, position, normal, 2.5f);
			}
		}else if(target.gameObject.layer == this.partLayer){
			// On the Part layer, enemy may be null, and it is still passed to the arm manager.
			var enemy = target.GetComponentInParent<EnemyObject>() ?? target.GetComponent<EnemyObject>();
			
			var with = target.GetComponentInParent<HectorArmManager>() ?? target.GetComponent<HectorArmManager>();
			if(with != null){
				with.Damage(enemy, weapon, position, normal, 2.5f);
			}
		}else if(target.gameObject.layer == this.shieldLayer){
			var shield = target.GetComponentInParent<ShieldPlane>() ?? target.GetComponentInParent<ShieldPlane>();
			if(shield != null){
				shield.Hit(position, normal);
			}
		}
		// The particles are placed at the contact, facing along the surface normal, before the
		// bullet is returned to the pool.
		ps.transform.position = position;
		ps.transform.rotation = Quaternion.LookRotation(normal);
		ps.Emit(5);
		DestroyBullet();
		SingletonMonoBehaviour<SoundManager>.Instance.Play(weapon.SoundGroup, SoundVerbs.Landing);
	}

	protected override void HitPart(Transform target, Vector3 position, Vector3 normal){
		base.HitPart(target, position, normal);
		ps.transform.position = position;
		// Reverses the vector because ShotBase passes the move direction here, not a surface
		// normal, so the particles face back toward the shooter.
		ps.transform.rotation = Quaternion.LookRotation(-normal);
		ps.Emit(5);
	}

	#region プロパティ

	public WeaponMasterRecord WeaponInfo { set {
			// BulletManager assigns this before calling Move, so the first step already uses the
			// weapon's speed and scale.
			transform.localScale = Vector3.one * value.Scale;
			Velocity = value.Speed;
			this.Damage = value.AP;
			this.weapon = value;
		} }

	#endregion

	public override void Disappear ()
	{
	}
}

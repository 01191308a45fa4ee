/*
 * Moves an enemy's tuning values between a BaseEnemy and an EnemyPropertyParams record. Attack,
 * range and speed values are floats on the enemy but are stored as ints, so a round trip drops
 * their fractional part.
 */
using UnityEngine;
using Assets.Services.Parameter;

namespace Assets.Services.Convertor{
	public class RewardConverter : ScriptableObject {

		public static void ConvertToPropertyParams (BaseEnemy enemy, out EnemyPropertyParams enemyPropertyParams) {

			enemyPropertyParams = new EnemyPropertyParams();
			enemyPropertyParams.EnemyName = enemy.name;
			enemyPropertyParams.EnemyID = enemy.prefabID.ToString();
			// The int casts truncate toward zero: a hpByAttack of 2.7 is stored as 2 and comes
			// back as 2.0.
			enemyPropertyParams.Attack = (int)enemy.hpByAttack;
			enemyPropertyParams.ADDAttack = (int)enemy.hpByAddAttack;
			enemyPropertyParams.AttackRange = (int)enemy.radiusAttribute.attackBeginRadius;
			enemyPropertyParams.ChargeSpeed = (int)enemy.speedAttribute.chargeWalkSpeed;
			enemyPropertyParams.ADDCharge = (int)enemy.speedAttribute.addChargeWalkSpeed;
			enemyPropertyParams.WalkSpeed = (int)enemy.speedAttribute.normalWalkSpeed;
			enemyPropertyParams.ADDWalk = (int)enemy.speedAttribute.addNormalWalkSpeed;
			enemyPropertyParams.EnemyHP = enemy.maxHp;
			enemyPropertyParams.ADDHP = enemy.maxAddHp;
			enemyPropertyParams.score = enemy.scoreByKilled;
		}

		/// <summary>
		/// Only the numeric stats are written back; the enemy's name and prefab ID are left
		/// unchanged, so EnemyName and EnemyID only flow out of the enemy.
		/// </summary>
		public static void ConvertBackToBaseEnemy (EnemyPropertyParams enemyPropertyParams, ref BaseEnemy enemy) {

			enemy.hpByAttack = (float)enemyPropertyParams.Attack;
			enemy.hpByAddAttack = (float)enemyPropertyParams.ADDAttack;
			enemy.radiusAttribute.attackBeginRadius = (float)enemyPropertyParams.AttackRange;
			enemy.speedAttribute.chargeWalkSpeed = (float)enemyPropertyParams.ChargeSpeed;
			enemy.speedAttribute.addChargeWalkSpeed = (float)enemyPropertyParams.ADDCharge;
			enemy.speedAttribute.normalWalkSpeed = (float)enemyPropertyParams.WalkSpeed;
			enemy.speedAttribute.addNormalWalkSpeed = (float)enemyPropertyParams.ADDWalk;
			enemy.maxHp = enemyPropertyParams.EnemyHP;
			enemy.maxAddHp = enemyPropertyParams.ADDHP;
			enemy.scoreByKilled = enemyPropertyParams.score;
		}
	}
}

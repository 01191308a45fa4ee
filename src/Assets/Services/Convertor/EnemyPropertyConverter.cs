/*
 * Copies an enemy's tuning values into a flat parameter record and writes them back again. The
 * enemy's name and prefab ID go only one way: they are exported but never restored.
 */
using Assets.Services.Parameter;

namespace Assets.Services.Convertor
{
    public static class EnemyPropertyConverter
    {
        /// <summary>
        /// Always creates a new record. EnemyID is the prefab enum's name, and both AttackRange and
        /// AttactBeginRadius take the same attackBeginRadius value.
        /// </summary>
        public static void ToParam(BaseEnemy enemy, out EnemyPropertyParams enemyPropertyParams)
        {
            enemyPropertyParams = new EnemyPropertyParams
            {
                EnemyName = enemy.name,
                EnemyID = enemy.prefabID.ToString(),
                Attack = enemy.hpByAttack,
                ADDAttack = enemy.hpByAddAttack,
                AttackRange = enemy.radiusAttribute.attackBeginRadius,
                ChargeSpeed = enemy.speedAttribute.chargeWalkSpeed,
                ADDCharge = enemy.speedAttribute.addChargeWalkSpeed,
                WalkSpeed = enemy.speedAttribute.normalWalkSpeed,
                ADDWalk = enemy.speedAttribute.addNormalWalkSpeed,
                EnemyHP = enemy.maxHp,
                ADDHP = enemy.maxAddHp,
                score = enemy.scoreByKilled,
                AttactBeginRadius = enemy.radiusAttribute.attackBeginRadius,
                AttactEndRadius = enemy.radiusAttribute.attackEndRadius,
                NormalShowRadius = enemy.radiusAttribute.shadowRadiusWhenNormal,
                AngleOfView = enemy.angleOfView
            };

        }

        /// <summary>
        /// Writes every value except name and ID back onto the existing enemy object, narrowing
        /// numbers to float where the target is a float.
        /// </summary>
        public static void ToComponent(EnemyPropertyParams enemyPropertyParams, ref BaseEnemy enemy)
        {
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
            // This second write to attackBeginRadius comes after the AttackRange write, so when
            // the two params differ, AttactBeginRadius wins.
            enemy.radiusAttribute.attackBeginRadius = (float)enemyPropertyParams.AttactBeginRadius;
            enemy.radiusAttribute.attackEndRadius = (float)enemyPropertyParams.AttactEndRadius;
            enemy.radiusAttribute.shadowRadiusWhenNormal = (float)enemyPropertyParams.NormalShowRadius;
            enemy.angleOfView = (float)enemyPropertyParams.AngleOfView;
        }
    }
}

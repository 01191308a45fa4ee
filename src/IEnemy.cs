using UnityEngine;

/// <summary>
/// 敌人的接口类
/// </summary>
/// <remarks>
/// 主要存储敌人如何响应与主角的沟通(Communication)与交互(Interaction)的接口。
/// 曾叫做villager。
/// </remarks>
public abstract class IEnemy : MonoBehaviour
{
    /// <summary>
    /// Default wall and obstacle mask, which subclasses may override.
    /// </summary>
    protected int mLayerMask = NPCLayerDefinition.WALL_OBSTACLE_MASK;

    public int PresetIndex = 0;

	public virtual int GetLayerMask()
	{
		return mLayerMask;
	}

	public virtual void OnEnterDoor(GameObject obj){}

	/// <summary>
	/// Respond to rody attack
	/// </summary>
	/// <param name="bodyAttackType">BodyAttackType 1:前攻击  -1:后攻击 </param>
	public virtual bool BeBodyAttacked(int bodyAttackType) { return false; }

    public virtual void ActiveAlertMarker()
    {

    }

    public virtual bool ShowDieVfx()
    {
        return false;
    }

    public virtual void OnAnimationEnd()
    {

    }
}

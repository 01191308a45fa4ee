/*
 * Moves a bullet along its forward axis until its distance budget runs out or it hits something,
 * then removes it through CommonSpawner. Awake reads the speed and attaches the effect, and
 * InitParaments must set direction, range and damage before the first Update. Each physics step
 * damages Fang or a defence target in range, and any solid collider in the second mask also ends
 * the bullet.
 */
using System.Linq;
using UnityEngine;
using static Assets.Scripts._SharedData.SpecialParamData;

public class SlowBullet : MonoBehaviour {

	public LayerMask collisionLayers1;
	public LayerMask collisionLayers2;
	
	public float speed = 15.0f;
	public float damageHP = 10.0f;
	public float radius = 1.0f;
	public float maxDistance = 100;
	
	public GameObject bulletFX;
	//-----------------------------------
	Transform tr;
	float dist;
	//============================
	void Awake () {
		tr = transform;
		
		// Only the first matching entry is used; if its Param1 cannot be converted, the inspector
		// speed is kept.
		foreach(var paramStruct in SharedDataBase.Instance.SpecialParam.Data.Where(paramStruct => paramStruct.InnerType == ParamType.Slowbullet))	
		{
			float speedNew;
			try {
				speedNew = (float)System.Convert.ToDouble(paramStruct.Param1);
			} 
			catch(System.Exception) {
				speedNew = speed;
			}
			speed = speedNew;
			break;
		}
		
		GameObject playerGO = GameObject.Instantiate(bulletFX) as GameObject;
		if(playerGO != null)
		{
			playerGO.transform.parent = transform;
			playerGO.transform.localPosition = Vector3.zero;
			playerGO.transform.localScale = Vector3.one;
			playerGO.transform.localRotation = Quaternion.Euler(0, 180, 0);
			playerGO.SetActive(true);
		}
	}
	//============================
	void Start () {
	}
	//for sniper
	public void InitParaments(Quaternion toQuat,float damage)
	{
		tr.rotation = toQuat;
		// dist starts at 0, so without this call Update destroys the bullet on its first frame.
		dist = maxDistance;
		damageHP = damage;
	}
	//============================
	void Update () {
		if (dist <= 0) {
			DestroyBullet();
			return;
		}
		
		if (tr != null) {
			// With speed 15 and maxDistance 100, the bullet lasts about 6.7 seconds of scaled
			// time.
			float frameDist = speed * Time.deltaTime;
			tr.position += tr.forward * frameDist;
			
			dist -= frameDist;
		}
	}
	//============================
	void FixedUpdate () {
		Vector3 fromPoint = tr.position;
		if (GameService.FangTransform != null)
		{
			// The test uses Fang's height instead of the bullet's, so a bullet flying above or
			// below still hits at Fang's level.
			fromPoint.y = GameService.FangTransform.position.y;
		}
		
		var colliders = Physics.OverlapSphere(fromPoint, radius, collisionLayers1.value);
		bool bDestroyBullet = false;
		foreach (var collider in colliders)
		{
			if(collider.isTrigger) continue;
			
			if(collider.gameObject.layer == 13)
			{
				Fang fangScriptActor = collider.GetComponent<Fang>();
				if (fangScriptActor)
				{
					fangScriptActor.DecreaseHP(BaseEnemy.PrefabID.UNKNOW, damageHP,false);
				}
				// A layer-13 hit ends the bullet even without a Fang component, and one step can
				// damage several colliders.
				bDestroyBullet = true;
			}
			else 
			{
				// defence target
				Fang_DefenceTarget obstacle = collider.GetComponent<Fang_DefenceTarget>();
				if (obstacle!=null)
				{
					obstacle.DecreaseHP(BaseEnemy.PrefabID.UNKNOW, damageHP,false);
					bDestroyBullet = true;
				}
			}
		}
		
		if (!bDestroyBullet) {
			
			// Reached only when nothing was hit; this wider-mask check deals no damage.
			colliders = Physics.OverlapSphere(tr.position, 0.1f, collisionLayers2.value);
			foreach (var collider in colliders)
			{
				if(collider.isTrigger) continue;
				
				bDestroyBullet = true;
			}
		}
		if (bDestroyBullet)
		{
			DestroyBullet();
			return;
		}
		
	}
	
	void DestroyBullet()
	{
		CommonSpawner.Destroy(gameObject);
	}
}

/*
 * Spins this object about Y, grows its X and Z scale from zero after SpawnBats, and places the
 * four bats on the ±X and ±Z axes at height 100. SpawnBats records the current scale as the
 * target, shrinks it to zero and puts the bats at radius 80 fully opaque. DeSpawnBats starts a
 * phase in which Update pushes the bats outward toward dispearRadius while fading them.
 */
using UnityEngine;

public class BatSpawner : MonoBehaviour {

	public Transform[] bats;
	public float scaleSpeed = 0.3f;
	public float rotationSpeed = 80;
	public float dispearRadius = 120;
	public float changeSpeed = 0.5f;
	
	private Vector3 originScale;
	private float currentScale;
	
	private float radiusChanger;
	private float alpha = 1;
	
	private bool isDispearing;
	private float changTimer;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		if(isDispearing)
		{
			changTimer += Time.deltaTime * changeSpeed;
			// changTimer grows every frame, so the lerp factor rises toward 1; with changeSpeed
			// 0.5 the radius reaches dispearRadius after about two seconds.
			radiusChanger = Mathf.Lerp(radiusChanger, dispearRadius, changTimer);
			// Alpha drops 0.5 per second, so from 1 it reaches 0 after about two seconds.
			alpha = alpha - Time.deltaTime * 0.5f;
			SetRadiusAndAlpha(radiusChanger, alpha);
		}
		transform.Rotate(0,rotationSpeed * Time.deltaTime, 0);

		if(currentScale<1)
		{
			currentScale += scaleSpeed * Time.deltaTime;
			currentScale = Mathf.Clamp01(currentScale);
			// Only X and Z are scaled; Y keeps the scale recorded at spawn.
			Vector3 newScale = new Vector3(currentScale * originScale.x, originScale.y, currentScale * originScale.z);
			transform.localScale = newScale;
		}
		
	}
	
	public void SpawnBats()
	{
		isDispearing = false;
		currentScale = 0;
		changTimer = 0;
		// Recorded before zeroing, so growth ends at the scale the object had when SpawnBats was
		// called.
		originScale = transform.localScale;
		transform.localScale = Vector3.zero;
		alpha = 1;
		SetRadiusAndAlpha(80, alpha);
	}
	
	public void DeSpawnBats()
	{
		isDispearing = true;
		
		radiusChanger = 80;
		alpha = alpha - Time.deltaTime * 0.5f;
		SetRadiusAndAlpha(radiusChanger, alpha);

	}
	
	void SetRadiusAndAlpha(float radius, float alpha)
	{	
		// Indices 0 to 3 are written directly, so bats needs at least four entries.
		bats[0].localPosition = new Vector3(radius, 100, 0);
		bats[1].localPosition = new Vector3(0, 100, radius * -1);
		bats[2].localPosition = new Vector3(radius * -1, 100, 0);
		bats[3].localPosition = new Vector3(0, 100, radius * 1);
		for(int i=0; i<bats.Length; i++)
		{
			// Alpha is written into each renderer's own material.
			MeshRenderer[] renders = bats[i].GetComponentsInChildren<MeshRenderer>();
			foreach(MeshRenderer r in renders)
			{
				Color col = r.material.color;
				col.a = alpha;
				r.material.color = col;
			}
		}
	}
}

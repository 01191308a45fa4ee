/*
 * Spawns a set of bubble copies beside a template mesh and bobs each one along its local z.
 * DoStart clones bubbleMesh numberOfBubbles times at random offsets, sizes and wave speeds and
 * records each clone with its speed in a Bubbles entry. Each frame Update rewrites every clone's
 * local z from a sine of time. Setting reset destroys all clones and runs DoStart again.
 */
using UnityEngine;
using System.Collections;

public class Bubbles {
	public GameObject bubbleObject = null;
	public float waveSpeed = 0;
}

public class BloodBarBubbles : MonoBehaviour {
	public GameObject bubbleMesh = null;
	public int numberOfBubbles = 10;
	public float endPositionX = 1;
	public float endPositionY = 0.01f;
	public float waveSpeed = 1;
	public float waveScale = 0.001f;
	public float startSizeRange = 0;
	public float endSizeRange = 0;
	public bool reset = false;
	/// <summary>
	/// Created in Start before DoStart fills it, so Update can rely on it being non-null.
	/// </summary>
	private ArrayList bubbles = null;
	
	// Use this for initialization
	void Start () {
		bubbles = new ArrayList();
		DoStart();
	}
	
	// Update is called once per frame
	void Update () {
		for(int i = bubbles.Count-1;i>=0;i--){
			Bubbles pt = (Bubbles)bubbles[i];
			Vector3 pos = pt.bubbleObject.transform.localPosition;
			// The z offset stays within plus or minus waveScale; with 0.001 a bubble moves at most
			// 0.001 either side of local z 0.
			pos.z = Mathf.Sin(Time.time*pt.waveSpeed)*waveScale;
			pt.bubbleObject.transform.localPosition = pos;
		}
	
		if(reset){
			reset = false;
			// Walking backwards keeps the remaining indices valid while RemoveAt shrinks the list.
			for(int i = bubbles.Count-1; i>=0;i--){
				Bubbles pt = (Bubbles)bubbles[i];
				Destroy(pt.bubbleObject);
				bubbles.RemoveAt(i);
			}
			DoStart();
		}
		
	}
	void DoStart(){
		for(int i = 0;i < numberOfBubbles;i++){
			Bubbles tempBub = new Bubbles();
			
			Vector3 pos = bubbleMesh.transform.position;
			
			// Offsets are added to the template's world position, so x lands 0.1 to endPositionX
			// to one side of it.
			pos.x += Random.Range(0.1f,endPositionX);
			pos.y += Random.Range(-endPositionY,endPositionY);
			
			tempBub.bubbleObject = (GameObject)Instantiate(bubbleMesh,pos,bubbleMesh.transform.rotation);
			
			float scale = Random.Range(startSizeRange,endSizeRange);
			tempBub.bubbleObject.transform.localScale = new Vector3(scale,scale,scale);
			
			tempBub.bubbleObject.transform.parent = this.transform;
			
			tempBub.waveSpeed = Random.Range(0.01f,waveSpeed);
			
			bubbles.Add(tempBub);
		}
	}
}

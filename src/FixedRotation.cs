using UnityEngine;


/// <summary>
/// Keeps the rotation from Awake every frame, so the object does not turn with its parent.
/// </summary>
public class FixedRotation : MonoBehaviour
{
	//The object's original Quaternion
  	protected Quaternion original;
	protected Transform trans;
	
  	//Called immediately after OBJECT is instantiated
  	void Awake()
  	{
    trans = gameObject.transform;
    //Store the original Quaternion
    original = trans.rotation;
  	}
	
  //Called once per frame
  void Update()
  {
    //Set the rotation to the original rotation always
    trans.rotation = original;
  	}
}

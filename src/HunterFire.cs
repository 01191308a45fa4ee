/*
 * Spawns an arrow and aims it at the hunter's FangObj, on a flat line.
 */
using UnityEngine;

public class HunterFire : MonoBehaviour
{
    public GameObject arrowPrefab;
    public Hunter hunterScript;
    public void LaunchArrow()
    {
        GameObject go = Instantiate(arrowPrefab, transform.position,
            hunterScript.transform.rotation) as GameObject;
        
        // Zeroing y keeps the arrow level. dist still uses the full 3D distance and is set before
        // OnStart.
        Vector3 dir =  hunterScript.FangObj.transform.position - transform.position;
        dir.y = 0f;
        go.transform.LookAt(transform.position + dir);
        SimpleArrow fA  = go.GetComponent<SimpleArrow>();
        fA.dist = Vector3.Distance( transform.position,
                hunterScript.FangObj.transform.position);
        fA.OnStart();
    }
}

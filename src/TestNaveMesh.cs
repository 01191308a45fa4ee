/*
 * Keeps the NavMeshAgent heading to target, calling SetDestination again only on frames where the
 * target's position has changed.
 */
using UnityEngine;

public class TestNaveMesh : MonoBehaviour{
	public Transform target;
	private NavMeshAgent agent;
	private Vector3 prevPos;
	void Start () {
		agent = GetComponent<NavMeshAgent>();
		prevPos = target.position;
		agent.SetDestination(target.position);
	}
	void Update () {
		if(prevPos != target.position){
		prevPos = target.position;
		agent.SetDestination(target.position);
		}
	}
}

using UnityEngine;

/// <summary>
/// A pool of skinned meshes whose bones are handed out one at a time. An object is shown at the
/// origin while any of its bones are in use and parked off screen when none are.
/// </summary>
public class DynamicsAsSkinning : MonoBehaviour {
	public GameObject mSkinningObjectPrefab;	// prefab of skinning object. prefab must have a name.
	public int mSkinningObjectNum;				// must clone more than own requirement.
	
	protected GameObject[] mSkinningObjects;
	protected Transform[] mSkinningBones;		// all of the bone that collection in all of the skinny object
	
	protected int mObjectBoneNum;
	protected int mTotalBoneNum;
	
	protected bool[] mUsage;
	protected GameObject[] mUsers;				// show user
	protected int mUserCount;
	
	protected int[] mObjectUserCount;
	
	protected int mNextAllocIndex;
	
	protected Vector3 mOffScreen;
	
	void Awake() {
		mOffScreen = new Vector3(-1000, 0, -1000);
		mObjectBoneNum = mSkinningObjectPrefab.GetComponent<SkinnedMeshRenderer>().bones.Length;
		// e.g. 4 objects with 20 bones each give indices 0..79; index / 20 is the owning object.
		mTotalBoneNum = mSkinningObjectNum * mObjectBoneNum;
		
		mSkinningObjects = new GameObject[mSkinningObjectNum];
		mSkinningBones = new Transform[mTotalBoneNum];
		
		int boneIndex = 0;
		for (int so = 0; so < mSkinningObjectNum; ++so) {
			mSkinningObjects[so] = Instantiate(mSkinningObjectPrefab) as GameObject;
			mSkinningObjects[so].name = "SO_" + mSkinningObjectPrefab.name + "_" + so;
			
			mSkinningObjects[so].transform.position = mOffScreen;
			mSkinningObjects[so].active = false;
			
			SkinnedMeshRenderer skMR = mSkinningObjects[so].GetComponent<SkinnedMeshRenderer>();
			
			for (int bone = 0; bone < mObjectBoneNum; ++bone) {
				mSkinningBones[boneIndex] = skMR.bones[bone];
				mSkinningBones[boneIndex].position = new Vector3(0, 0, 0);
				++boneIndex;
			}
		}
		
		mUsage = new bool[mTotalBoneNum];
		mUsers = new GameObject[mTotalBoneNum];
		mObjectUserCount = new int[mSkinningObjectNum];
	}

	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}
	
	private void activeBone(int index, GameObject user) {
		mUsage[index] = true;
		mUsers[index] = user;
		++mUserCount;
		
		mNextAllocIndex = index + 1;
		// Wraps at equality as well, so allocBone's own wrap check also covers mNextAllocIndex ==
		// mTotalBoneNum.
		if (mNextAllocIndex > mTotalBoneNum) {
			mNextAllocIndex -= mTotalBoneNum;
		}
		
		int objIndex = index / mObjectBoneNum;
		++mObjectUserCount[objIndex];
		if (mObjectUserCount[objIndex] == 1) {
			mSkinningObjects[objIndex].active = true;
			mSkinningObjects[objIndex].transform.position = new Vector3(0, 0, 0);
		}
	}
	
	private void deactiveBone(int index) {
		mSkinningBones[index].position = new Vector3(0, 0, 0);
		
		mUsage[index] = false;
		mUsers[index] = null;
		--mUserCount;
		
		// Moves the search start back to a freed lower index so low slots are reused first.
		if (mNextAllocIndex > index) {
			mNextAllocIndex = index;
		}
		
		int objIndex = index / mObjectBoneNum;
		--mObjectUserCount[objIndex];
		if (mObjectUserCount[objIndex] <= 0)
		{
			mSkinningObjects[objIndex].active = false;
			mSkinningObjects[objIndex].transform.position = mOffScreen;
			
			mObjectUserCount[objIndex] = 0;
		}
	}
	
	// Why return boneIndex ?
	// In our case , there can only be 1 skeleton for a specific timing.
	// if i can return GameObject of SkinningObject as alloc result, the alloc function can be more flexibility and perfectness.
	// if only a boneIndex be returned, it can alloc only one skeleton.
	// if use the second method, the code should be considered like the Model of OpenGl. Model - View - Control.
	// there should be more operation about model, but reality code do it in other way.
	public int allocBone(GameObject user) {
		int retIndex = -1;
		int index = -1;
		bool go = false;
		
		// Returns -1 when every bone is in use.
		if (mUserCount < mTotalBoneNum) {
			for (int i = 0; i < mTotalBoneNum && !go; ++i) {
				index = mNextAllocIndex + i;
				
				if (index >= mTotalBoneNum) {
					index -= mTotalBoneNum;
				}
				if (!mUsage[index]) {
					retIndex = index;
					go = true;
				}
			}
			
			if (go && retIndex != -1) {
				activeBone(retIndex, user);
			}
		}
		
		return retIndex;
	}
	
	public bool releaseBone(GameObject user, int index) {
		// Out-of-range or unused indices are ignored and return false; the user argument is not
		// checked.
		if (index >= 0 && index < mTotalBoneNum && mUsage[index]) {
			deactiveBone(index);
			return true;
		}
		
		return false;
	}
	
	public void updateMyBone(int index, Transform trans) {
		if (index >= 0 && index < mTotalBoneNum && mUsage[index]) {
			mSkinningBones[index].transform.position = trans.position;
			mSkinningBones[index].transform.rotation = trans.rotation;
			mSkinningBones[index].transform.localScale = trans.localScale;
		}
	}
}

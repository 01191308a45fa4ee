/// <summary>
/// Plain class with a lazily created singleton. It needs no scene object.
/// </summary>
public class AppleRateManager  {
	public bool hasRated = false;
	public bool meetConditionAtMainMap = false;
	public bool meetConditionAtFriendProgress = false;
	
	/// <summary>  inters be seconds,before 30분  </summary>
	private float timeInterval = 1800f;
	
	public float lastTriggerTime = -1f;
	public int beginLevelProgress = 5;

	#region singletion
	private static AppleRateManager instance = null;
	public static AppleRateManager Instance {
		get {
			if(instance == null) {
				instance = new AppleRateManager();
			}
			
			return instance;
		} 
	}
	#endregion

	/// <summary>
	/// Must run before hasRated is read, or hasRated stays false.
	/// </summary>
	public void InitMyParameters(){
		hasRated = GameConfiguration.GetGameSaveInfo(false).hasRated;
	}
	
	/// <summary>
	/// found the rate box appear condition.
	/// </summary>
	/// <returns><c>true</c>, if rate at main map was needed, <c>false</c> otherwise.</returns>
	public bool NeedOpenRateAtMainMap(){
		return false;
	}	
	
	public bool NeedOpenRateAtFriendProgress(){
		return false;
	}
}

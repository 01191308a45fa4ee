using System.Collections.Generic;

/// <summary>
/// The friends of the signed-in user (SocialInterface.GetFriends).
/// </summary>
public class FriendInfoList
{
    public List<FriendInfo> data = new List<FriendInfo>();
}

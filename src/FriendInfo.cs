/// <summary>
/// A friend of the signed-in user on the social platform.
/// </summary>
public class FriendInfo
{
    public string ID;
}

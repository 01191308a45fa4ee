/// <summary>
/// The signed-in user of the social platform (SocialInterface.GetUserInfo).
/// </summary>
public class UserInfo
{
    public string ID;
    public string Name;
}

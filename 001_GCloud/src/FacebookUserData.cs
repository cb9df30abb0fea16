/// <summary>
/// The Facebook account signed in through FacebookDelegate.
/// </summary>
public class FacebookUserData : LoginUserDataBase
{
}

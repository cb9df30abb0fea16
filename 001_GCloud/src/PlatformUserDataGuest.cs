/// <summary>
/// Guest login carries no account data; the server knows the guest by the device fields.
/// </summary>
public class PlatformUserDataGuest : LoginUserDataBase
{
}

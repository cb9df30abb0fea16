/// <summary>
/// What a sign-in platform hands over after a successful login; the same platform's
/// CreateLoginForm turns it into the game server's login request.
/// </summary>
public class LoginUserDataBase
{
}

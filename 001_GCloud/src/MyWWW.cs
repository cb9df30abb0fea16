/// <summary>
/// The request handed to a WWWFinishCallback; no game file reads anything from it.
/// </summary>
public class MyWWW
{
}

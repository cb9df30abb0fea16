/// <summary>
/// Named by the hotfix configuration only; no game file uses its contents.
/// </summary>
public class SerializableTransform
{
}

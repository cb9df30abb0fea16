/// <summary>
/// Named by the hotfix configuration only; no game file downloads through it.
/// </summary>
public class DownloadHelper
{
}

/// <summary>
/// One resource patch file to download: its url, the md5 of its content and its size in bytes.
/// </summary>
public class ResourcePatchNode
{
    public string url;
    public string md5;
    public int size;

    public ResourcePatchNode(string url, string md5, int size)
    {
        this.url = url;
        this.md5 = md5;
        this.size = size;
    }
}

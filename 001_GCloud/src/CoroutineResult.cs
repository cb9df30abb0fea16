/*
 * Carries a success flag and an optional result object, which SetResult always sets together.
 */
using XLua;


[Hotfix]
public class CoroutineResult
{
    public bool result;
    public object resultObject;

    public CoroutineResult()
    {
    }

    public void SetResult(bool isSuccess, object retObj = null)
    {
        result = isSuccess;
        resultObject = retObj;
    }

    /// <summary>
    /// Restores the same false and null values a new instance starts with.
    /// </summary>
    public void Reset()
    {
        result = false;
        resultObject = null;
    }
}

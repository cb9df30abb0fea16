/// <summary>
/// Declares one parameterless method, UpdateRedPoint, for implementers to provide.
/// </summary>
interface ActBtnRedPointUpdate
{
    void UpdateRedPoint();
};

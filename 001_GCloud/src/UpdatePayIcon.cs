/// <summary>
/// The store icon on the quick-buy panels; UIWantedPayIcon holds the choice of sprite.
/// </summary>
public class UpdatePayIcon : UIWantedPayIcon
{
    public void UpdateIcon()
    {
        SetType();
    }
}

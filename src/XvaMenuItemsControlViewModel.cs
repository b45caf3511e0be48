namespace ZalnoVex.Xva.UI
{
    public class XvaMenuItemsControlViewModel
    {
    }
}

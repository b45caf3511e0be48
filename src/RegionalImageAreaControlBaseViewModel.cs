namespace ZalnoVex.Xva.UI
{
    public class RegionalImageAreaControlBaseViewModel
    {
    }
}

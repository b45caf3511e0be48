namespace ZalnoVex.Xva.UI
{
    public class VentricleViewResultsControlBaseViewModel
    {
    }
}

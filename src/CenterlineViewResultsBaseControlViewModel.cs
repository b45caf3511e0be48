namespace ZalnoVex.Xva.UI
{
    public class CenterlineViewResultsBaseControlViewModel
    {
    }
}

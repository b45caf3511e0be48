namespace ZalnoVex.Xva.UI
{
    public class VentricleImagePartialReportViewModel
    {
    }
}

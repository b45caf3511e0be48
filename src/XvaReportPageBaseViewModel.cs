namespace ZalnoVex.Xva.UI
{
    public class XvaReportPageBaseViewModel
    {
    }
}

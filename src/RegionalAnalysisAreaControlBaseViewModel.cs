namespace ZalnoVex.Xva.UI
{
    public class RegionalAnalysisAreaControlBaseViewModel
    {
    }
}

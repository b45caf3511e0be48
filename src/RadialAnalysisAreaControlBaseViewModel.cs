namespace ZalnoVex.Xva.UI
{
    public class RadialAnalysisAreaControlBaseViewModel
    {
    }
}

namespace ZalnoVex.Xva.UI
{
    public class RadialImageAreaControlBaseViewModel
    {
    }
}

namespace ZalnoVex.Xva.UI
{
    public class VentricleTabViewModel
    {
    }
}

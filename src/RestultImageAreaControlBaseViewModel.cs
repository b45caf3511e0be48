namespace ZalnoVex.Xva.UI
{
    public class RestultImageAreaControlBaseViewModel
    {
    }
}

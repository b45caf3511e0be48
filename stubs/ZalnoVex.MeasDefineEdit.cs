// Stand-in for the maker's ZalnoVex.MeasDefineEdit namespace (the measurement define-edit of a viewport): only the members this library calls.
namespace ZalnoVex.MeasDefineEdit
{
    /// <summary>
    /// The measurement define-edit a viewport carries; the ventricle define-edit passes its events to it.
    /// </summary>
    public class MeasDefineEdit
    {
    }
}

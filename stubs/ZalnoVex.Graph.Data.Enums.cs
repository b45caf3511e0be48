// Stand-in for the maker's ZalnoVex.Graph.Data.Enums namespace (graph library enums): only the members this library calls.
namespace ZalnoVex.Graph.Data.Enums
{
    /// <summary>
    /// Where an axis is drawn across the graph.
    /// </summary>
    public enum AxisPosition
    {
        Left,
        Center,
        Right
    }
}

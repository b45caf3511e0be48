// Stand-in for the maker's ZalnoVex.Graph.Primitives namespace (graph library colour type): only the members this library calls.
namespace ZalnoVex.Graph.Primitives
{
    /// <summary>
    /// A graph colour as its channels; free of WPF so graph settings load without PresentationCore.
    /// The alpha channel only matters to the renderer, which is not rebuilt.
    /// </summary>
    public class Color
    {
        public Color(byte red, byte green, byte blue, byte alpha)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        public Color(System.Drawing.Color color)
            : this(color.R, color.G, color.B, color.A)
        {
        }

        public byte Red { get; }

        public byte Green { get; }

        public byte Blue { get; }
    }
}

/*
 * Returns the opposite image-set orientation: Frontal gives Lateral, and Lateral gives Frontal.
 */
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{
    public static class EnumHelper
    {
        public static ImageSetOrientation GetOtherOrientation(ImageSetOrientation orientation)
        {
            switch (orientation)
            {
                case ImageSetOrientation.Frontal:
                    return ImageSetOrientation.Lateral;
                case ImageSetOrientation.Lateral:
                    return ImageSetOrientation.Frontal;
                // Unknown, or any value not listed, maps to Unknown.
                default:
                    return ImageSetOrientation.Unknown;
            }
        }
    }
}

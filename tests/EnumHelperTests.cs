/*
 * Checks that EnumHelper maps Frontal and Lateral to each other, and Both to Unknown.
 */
using Xunit;
using ZalnoVex.Xva.Data;
using ZalnoVex.Xva.UI;

namespace ZalnoVex.Xva.UI.Tests
{
    public class EnumHelperTests
    {
        [Fact]
        public void FrontalAndLateralAreEachOthersOtherOrientation()
        {
            Assert.Equal(ImageSetOrientation.Lateral, EnumHelper.GetOtherOrientation(ImageSetOrientation.Frontal));
            Assert.Equal(ImageSetOrientation.Frontal, EnumHelper.GetOtherOrientation(ImageSetOrientation.Lateral));
        }

        [Fact]
        public void BothHasNoOtherOrientation()
        {
            // Both has no single opposite orientation, so the helper returns Unknown.
            Assert.Equal(ImageSetOrientation.Unknown, EnumHelper.GetOtherOrientation(ImageSetOrientation.Both));
        }
    }
}

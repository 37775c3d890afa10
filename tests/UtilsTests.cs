using Adav2.Interop;
using Xunit;

namespace Tests
{
    public class UtilsTests
    {
        // A9: a medium's name; a value without one gives "".
        [Theory]
        [InlineData(Types.MediumType.CD_RW, "CD-RW")]
        [InlineData(Types.MediumType.NONE, "")]
        public void A9_MediumTypeToString(Types.MediumType mediumType, string name)
        {
            // Underscores become hyphens, so CD_RW gives CD-RW.
            Assert.Equal(name, Utils.MediumTypeToString(mediumType));
        }
    }
}

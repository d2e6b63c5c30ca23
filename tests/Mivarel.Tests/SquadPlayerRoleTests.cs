/*
 * Checks how SquadPlayerRole maps pitch coordinates and position codes onto the roles GK, DF, MF
 * and ST. It expects null or an empty string where nothing matches, and checks the distance
 * between two roles.
 */
using Xunit;

namespace Mivarel.Tests
{
    public class SquadPlayerRoleTests
    {
        [Theory]
        [InlineData(-54, 0, "GK")]
        [InlineData(39, 0, "ST")]
        [InlineData(80, 0, null)]
        public void PitchPositionGivesRole(int x, int y, string role)
        {
            Assert.Equal(role, SquadPlayerRole.GetRoleInPosition(x, y));
        }

        [Fact]
        public void PositionsGroupIntoRolesAndRoleDistance()
        {
            Assert.Equal("DF", SquadPlayerRole.GetRoleInPosition("DR"));
            Assert.Equal("MF", SquadPlayerRole.GetRoleInPosition("AMC"));
            // AML is grouped with ST, not with MF, while AMC stays MF.
            Assert.Equal("ST", SquadPlayerRole.GetRoleInPosition("AML"));
            Assert.Equal("GK", SquadPlayerRole.GetRoleInPosition("GK"));
            Assert.Equal(string.Empty, SquadPlayerRole.GetRoleInPosition("XX"));
            // DF and ST count as two steps apart, and a role against itself as zero.
            Assert.Equal(2, SquadPlayerRole.GetDifferenceInRole("DF", "ST"));
            Assert.Equal(0, SquadPlayerRole.GetDifferenceInRole("MF", "MF"));
        }
    }
}

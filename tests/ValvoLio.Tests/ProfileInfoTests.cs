/*
 * Checks both directions of ProfileInfo's link to the service's active profile: setting IsActive
 * writes ActiveProfile, and a change in the service updates IsActive on each ProfileInfo.
 */
using ValvoLio.ViewModel;
using Xunit;

namespace ValvoLio.Tests
{
    public class ProfileInfoTests
    {
        [Fact]
        public void PickingAProfileMakesItTheServicesActiveProfile()
        {
            var service = StandIn.Service;
            service.ActiveProfile = 3;
            var music = new ProfileInfo(1, 2, "Music", "");

            music.IsActive = true;

            Assert.Equal(2, service.ActiveProfile);
        }

        [Fact]
        public void AChangeInTheServiceMovesIsActive()
        {
            var service = StandIn.Service;
            service.ActiveProfile = 3;
            var movie = new ProfileInfo(0, 3, "Movie", "");
            // Game has picture 2 but service profile 1, and IsActive follows the profile number.
            var game = new ProfileInfo(2, 1, "Game", "");
            Assert.True(movie.IsActive);

            service.ActiveProfile = 1;

            Assert.False(movie.IsActive);
            Assert.True(game.IsActive);
        }
    }
}

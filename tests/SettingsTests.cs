/*
 * Saves one DataClass through Settings.SaveState, loads it back with Settings.LoadState, and
 * checks both fields.
 */
using Seminar2_VZOR_Praha;
using Xunit;

namespace Seminar2_VZOR_Praha.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SavedSettingsLoadBack()
        {
            Settings.Data = new DataClass { MaxScore = 4711, UserName = "Pavel" };
            Settings.SaveState();
            // Replacing Data first means the asserted values can only come from what LoadState
            // reads back.
            Settings.Data = new DataClass();
            Settings.LoadState();
            Assert.Equal(4711, Settings.Data.MaxScore);
            Assert.Equal("Pavel", Settings.Data.UserName);
        }
    }
}

using SkySonde_Processor.Properties;
using Xunit;

namespace SkySonde_Processor.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SavedSettingsKeepTheirValuesOnTheNextStart()
        {
            // Start saves the settings (the output folder); what the next start reads must be what was saved.
            Settings settings = Settings.Default;
            string server = settings.mlsDataServer;
            int investigators = settings.investigatorNamesLast.Count;
            settings.Save();
            settings.Reload();
            Assert.Equal(server, settings.mlsDataServer);
            Assert.Equal(investigators, settings.investigatorNamesLast.Count);
            Assert.NotEqual("", settings.mlsDataServer);
        }
    }
}

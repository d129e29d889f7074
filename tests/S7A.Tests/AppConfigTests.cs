/*
 * Checks IDO_AppConfig_GP against app.config files written to the temp folder. OpenConfig wraps
 * the given appSettings entries in a minimal configuration document and opens it as a mapped exe
 * configuration. One test reads every GP key, writes two changed values back, saves, and then
 * reads a freshly opened Configuration to confirm the values persisted. The other test supplies
 * only GP.Reserve3 and expects both the read and the write to report failure while the fallback
 * values remain.
 */
using System.Configuration;
using System.IO;
using ICSSharedClassLibrary;
using Xunit;

namespace S7A.Tests
{
    /// <summary>
    /// C1: IDO_AppConfig_GP reads and writes the GP.* settings of an app.config.
    /// </summary>
    public class AppConfigTests
    {
        /// <summary>
        /// Each call writes to a new random file name, so tests never share a config file. The
        /// settings XML is inserted verbatim between the appSettings tags.
        /// </summary>
        private static Configuration OpenConfig(string settings)
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".config");
            File.WriteAllText(path, "<?xml version=\"1.0\"?><configuration><appSettings>" + settings + "</appSettings></configuration>");
            return ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = path }, ConfigurationUserLevel.None);
        }

        [Fact]
        public void ReadsTheGPKeysAndWritesThemBack()
        {
            Configuration config = OpenConfig(
                "<add key=\"GP.Log2File\" value=\"True\"/><add key=\"GP.LogFilePath\" value=\"C:\\Logs\"/>" +
                "<add key=\"GP.LogFilePer\" value=\"Day\"/><add key=\"GP.LogFilesMax\" value=\"ten\"/>" +
                "<add key=\"GP.ValueNodesOnly\" value=\"true\"/><add key=\"GP.Reserve2\" value=\"7\"/>" +
                "<add key=\"GP.Reserve3\" value=\"r3\"/><add key=\"GP.Reserve4\" value=\"r4\"/>");
            IDO_AppConfig_GP gp = new IDO_AppConfig_GP();

            Assert.True(gp.ReadFromAppSettingSection(config.AppSettings));
            Assert.Equal("True", gp.Log2File);
            Assert.Equal("C:\\Logs", gp.LogFilePath);
            Assert.Equal("Day", gp.LogFilePer);
            Assert.Equal(10, gp.LogFilesMax);   // not a number: the default
            Assert.True(gp.ValueNodesOnly);
            Assert.Equal(7, gp.Reserve2);
            Assert.Equal("r4", gp.Reserve4);

            gp.LogFilesMax = 3;
            gp.ValueNodesOnly = false;
            Assert.True(gp.WriteToAppSettingSection(config.AppSettings));
            config.Save();

            // Reopening from FilePath, rather than reusing config, makes the second read come from
            // the saved file on disk.
            Configuration reread = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = config.FilePath }, ConfigurationUserLevel.None);
            IDO_AppConfig_GP gp2 = new IDO_AppConfig_GP();
            Assert.True(gp2.ReadFromAppSettingSection(reread.AppSettings));
            Assert.Equal(3, gp2.LogFilesMax);
            Assert.False(gp2.ValueNodesOnly);
        }

        [Fact]
        public void MissingReserveKeyFailsTheReadAndMissingOthersFallBack()
        {
            Configuration config = OpenConfig("<add key=\"GP.Reserve3\" value=\"r3\"/>");
            IDO_AppConfig_GP gp = new IDO_AppConfig_GP();

            // With only GP.Reserve3 present, the read returns false, but the fields still hold the
            // fallbacks "Logs", "Hour" and "False".
            Assert.False(gp.ReadFromAppSettingSection(config.AppSettings));
            Assert.Equal("Logs", gp.LogFilePath);
            Assert.Equal("Hour", gp.LogFilePer);
            Assert.Equal("False", gp.Log2File);

            // Keys are never created by the write.
            Assert.False(gp.WriteToAppSettingSection(config.AppSettings));
        }
    }
}

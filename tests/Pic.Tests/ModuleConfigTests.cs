/*
 * Checks that ModuleConfig reads and writes its settings file in a throwaway ASP.NET site. Each
 * test builds a temp site whose web.config points Pic_SettingFile at ~/Pic.config. It then calls
 * SiteHost inside that site's application domain while writing the file directly from the test
 * side.
 */
namespace Lannovia.Gartetec.Pic.Configuration.Tests
{
    using System;
    using System.IO;
    using System.Web;
    using System.Web.Hosting;
    using Xunit;

    /// <summary>
    /// Runs ModuleConfig inside an ASP.NET application domain, one request a call.
    /// </summary>
    public class SiteHost : MarshalByRefObject
    {
        /// <summary>
        /// Reads the connection string through ModuleConfig.GetSettings.
        /// </summary>
        public string Read()
        {
            // Each call sets a fresh HttpContext for the site root so ModuleConfig has a current
            // request.
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("", "", TextWriter.Null));
            return ModuleConfig.GetSettings().GartetecConnectionString;
        }

        /// <summary>
        /// Saves the connection string through ModuleConfig.SaveSettings.
        /// </summary>
        public void Save(string connectionString)
        {
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("", "", TextWriter.Null));
            ModuleSettings settings = new ModuleSettings();
            settings.GartetecConnectionString = connectionString;
            ModuleConfig.SaveSettings(settings);
        }
    }

    public class ModuleConfigTests
    {
        /// <summary>
        /// xUnit creates a new instance per test, so each test gets its own site directory and
        /// Pic.config.
        /// </summary>
        private readonly string siteDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        private SiteHost StartSite()
        {
            string binDir = Path.Combine(siteDir, "bin");
            Directory.CreateDirectory(binDir);
            // CreateApplicationHost loads SiteHost from the site's bin folder, so the test's DLLs
            // are copied there first.
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                File.Copy(file, Path.Combine(binDir, Path.GetFileName(file)));
            }
            File.WriteAllText(Path.Combine(siteDir, "web.config"),
                "<configuration><appSettings><add key=\"Pic_SettingFile\" value=\"~/Pic.config\" /></appSettings></configuration>");
            // SiteHost derives from MarshalByRefObject, so this returns a proxy and its calls run
            // in the new domain.
            return (SiteHost) ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", siteDir);
        }

        private void WriteByHand(string connectionString)
        {
            // Writes Pic.config directly, not through SaveSettings, to check that reads pick up
            // outside edits.
            File.WriteAllText(Path.Combine(siteDir, "Pic.config"),
                "<ModuleSettings><GartetecConnectionString>" + connectionString + "</GartetecConnectionString></ModuleSettings>");
        }

        [Fact]
        public void SavedSettingsAreReadBack()
        {
            SiteHost site = StartSite();
            site.Save("Server=saved");
            Assert.Equal("Server=saved", site.Read());
        }

        [Fact]
        public void ReadGivesDefaultsWithoutFileAndSeesAHandEdit()
        {
            SiteHost site = StartSite();
            // There is no Pic.config yet, so Read returns default settings with a null connection
            // string.
            Assert.Null(site.Read());
            WriteByHand("Server=first");
            Assert.Equal("Server=first", site.Read());
            WriteByHand("Server=edited");
            // Polls up to 50 times at 100 ms, about 5 seconds, for the edit to show up, then
            // asserts.
            for (int i = 0; i < 50 && site.Read() != "Server=edited"; i++)
            {
                System.Threading.Thread.Sleep(100);
            }
            Assert.Equal("Server=edited", site.Read());
        }
    }
}

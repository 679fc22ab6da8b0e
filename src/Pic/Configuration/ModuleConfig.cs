namespace Lannovia.Gartetec.Pic.Configuration
{
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Web.Caching;
    using System.Configuration;

    /// <summary>
    /// This class reads and writes the ModuleSettings object to an XML file with the specified name.
    /// </summary>
    public class ModuleConfig
    {
        /// <summary>
        /// Returns the current settings instance.
        /// </summary>
        /// <returns></returns>
        public static ModuleSettings GetSettings()
        {
            // Check cache first
            System.Web.HttpContext current = System.Web.HttpContext.Current;
            // Null when nothing is cached yet or the entry was evicted because the settings file
            // changed.
            ModuleSettings settings = (ModuleSettings) current.Cache["Pic_Settings"];
			
            if (settings == null)
            {
                // cache empty, read/insert from file and deserialize settings
                XmlSerializer ser = new XmlSerializer(typeof(ModuleSettings));

                // Only a missing file falls back to defaults; other read or parse errors
                // propagate. Defaults are not cached, so each call retries the file.
                try
                {
                    string fileName = current.Server.MapPath(GetSettingFile());
                    FileStream fs = new FileStream(fileName, FileMode.Open);
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    // Prohibiting DTDs and clearing the resolver stops the file from declaring
                    // entities or fetching external documents.
                    readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                    readerSettings.XmlResolver = null;
                    settings = (ModuleSettings) ser.Deserialize(XmlReader.Create(fs, readerSettings));
                    fs.Close();

                    // insert into cache, create file dependency
                    current.Cache.Insert("Pic_Settings", settings, new CacheDependency(fileName));
                }
                catch (FileNotFoundException)
                {
                    // Config file not found, create a new settings object with default values
                    settings = new ModuleSettings();
                }
                
            }

            return settings;
        }

        /// <summary>
        /// Saves settings to xml file.
        /// </summary>
        /// <param name="settings"></param>
        public static void SaveSettings(ModuleSettings settings)
        {
            string fileName = System.Web.HttpContext.Current.Server.MapPath(GetSettingFile());
            XmlSerializer ser = new XmlSerializer(typeof(ModuleSettings));
            // Create truncates an existing file; the cache dependency then evicts the cached
            // settings, so the next read sees this save.
            FileStream fs = new FileStream(fileName, FileMode.Create);
            ser.Serialize(fs, settings);
            fs.Close();
        }

        private static string GetSettingFile()
        {
            // Check cache first
            System.Web.HttpContext current = System.Web.HttpContext.Current;
            string settingsFile = (string) current.Cache["Pic_SettingFile"];

            if( settingsFile == null )
            {
                // Retrieve from config file, insert into cache.
                settingsFile = ConfigurationSettings.AppSettings["Pic_SettingFile"];
                current.Cache["Pic_SettingFile"] = settingsFile;
            }

            return settingsFile;
        }
    }
}

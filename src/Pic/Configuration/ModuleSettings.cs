namespace Lannovia.Gartetec.Pic.Configuration
{
    using System.Xml.Serialization;

    /// <summary>
    /// Serializable settings of the module.
    /// </summary>
    public class ModuleSettings
    {
        /// <summary>
        /// Stays null in default settings and when the XML lacks the element.
        /// </summary>
        private string gartetecConnectionString;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to build instances.
        /// </summary>
        public ModuleSettings()
        {
        }
		
        /// <summary>
        /// Gets or sets Gartetec Connection String.
        /// </summary>
        [XmlElement]        
        public string GartetecConnectionString
        {
            get {return gartetecConnectionString;}
            set {gartetecConnectionString = value;}
        }
    }
}

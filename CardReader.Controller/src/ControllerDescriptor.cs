using Gradient.DeviceService.Interfaces;

namespace CardReader.Controller
{
    /// <summary>
    /// Stellt Informationen über den Kartenleser Controller zur Verfügung.
    /// </summary>
    public class ControllerDescriptor : IControllerDescriptor
    {
        #region Properties

        /// <summary>
        /// Ruft die Beschreibung des Kartenleser Controllers ab.
        /// </summary>
        /// <returns>
        /// Die Beschreibung des Kartenleser Controllers.
        /// </returns>
        public string Description { get; set; }

        /// <summary>
        /// Ruft den Namen des Kartenleser Controllers ab.
        /// </summary>
        /// <returns>
        /// Der Name des Kartenleser Controllers.
        /// </returns>
        public string Name { get; set; }

        /// <summary>
        /// Ruft die Version des Kartenleser Controllers ab.
        /// </summary>
        /// <returns>
        /// Die Version des Kartenleser Controllers.
        /// </returns>
        public string Version { get; set; }

        #endregion
    }
}

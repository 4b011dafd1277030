namespace CardReader.Interfaces
{
    /// <summary>
    /// Interface für den Zugriff auf Versicherungsdaten
    /// </summary>
    public interface IVersicherter
    {
        /// <summary>
        /// Gibt den Wohnort des Versicherten zurück
        /// </summary>
        IAdresse Adresse { get; set; }
        /// <summary>
        /// Gibt die Daten zum Kostenträger des Versicherten zurück
        /// </summary>
        IKostentraeger Kostentraeger { get; set; }
        /// <summary>
        /// Gibt die Daten zum Patienten zurück
        /// </summary>
        IPatient Patient { get; set; }
    }
}

namespace CardReader.Interfaces
{
    #region Initialisierung

    /// <summary>
    /// Interface für die Initialisierung eines Kartenlesegerätes.
    /// </summary>
    public interface ICardReader
    {
        /// <summary>
        /// Gibt den eindeutigen Namen des Kartenlesegeräts zurück.
        /// </summary>
        string UniqueName { get; }

        /// <summary>
        /// Gibt den Namen des Kartenlesegeräts zurück. 
        /// Es muss nicht eindeutig sein.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gibt den Namen des Kartenleseherstellers zurück.
        /// </summary>
        string Manufacturer { get; }

        /// <summary>
        /// Führt die Initialisierung des Kartenlesegeräts durch.
        /// </summary>
        sbyte Initialize(ushort ctn, ushort port);
        /// <summary>
        /// Sendet Befehle an das Kartenlesegerät und empfängt Daten.
        /// </summary>
        sbyte Data(ushort ctn,
                   ref byte dad,
                   ref byte sad,
                   ushort lenc,
                   ref byte command,
                   ref ushort lenr,
                   ref byte response);
        /// <summary>
        /// Beendet die Verwendung des Kartenlesegeräts.
        /// </summary>
        sbyte Close(ushort ctn);

        #endregion
    }
}

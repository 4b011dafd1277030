/*
 * Insurance carrier data exposed through IVersicherter.Kostentraeger. Numeric and date members are
 * nullable, so an absent value can stay null rather than 0 or DateTime.MinValue.
 * Versichertennummer and VersichertennummerEgk are separate strings.
 */
using System;

namespace CardReader.Interfaces
{
    public interface IKostentraeger
    {
        short? BesonderePersonengruppe { get; set; }
        string CdmVersion { get; set; }
        short? DmpKennzeichnung { get; set; }
        DateTime? Einlesedatum { get; set; }
        short? Kartentyp { get; set; }
        string Kostentraegerkennung { get; set; }
        string Kostentraegername { get; set; }
        short? VersichertenartId { get; set; }
        string Versichertennummer { get; set; }
        string VersichertennummerEgk { get; set; }
        DateTime? VersicherungsschutzBeginn { get; set; }
        DateTime? VersicherungsschutzEnde { get; set; }
        short? Wop { get; set; }
        string Zulassungsnummer { get; set; }
    }
}

/*
 * Personal data exposed through IVersicherter.Patient; the birth date is held as text and
 * Geschlecht as a non-nullable Int16.
 */
using System;

namespace CardReader.Interfaces
{
    public interface IPatient
    {
        string GeburtsdatumText { get; set; }
        Int16 Geschlecht { get; set; }
        string Nachname { get; set; }
        string Namenszusatz { get; set; }
        string Titel { get; set; }
        string Vorname { get; set; }
        string Vorsatzwort { get; set; }
        DateTime? Zuzahlungsbefreiung { get; set; }
    }
}

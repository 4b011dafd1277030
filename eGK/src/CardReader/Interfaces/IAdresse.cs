/*
 * Address contract used by IVersicherter. Every member is a string get/set, with a separate group
 * of Postfach fields.
 */
namespace CardReader.Interfaces
{
    public interface IAdresse
    {
        string Anschriftenzusatz { get; set; }
        string Hausnummer { get; set; }
        string Plz { get; set; }
        string Postfach { get; set; }
        string PostfachOrt { get; set; }
        string PostfachPlz { get; set; }
        string PostfachWohnsitzlaendercode { get; set; }
        string Strasse { get; set; }
        string Wohnort { get; set; }
        string Wohnsitz { get; set; }
    }
}

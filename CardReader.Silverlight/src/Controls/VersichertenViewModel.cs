/*
 * Read-only wrapper around one Versicherter for binding. Versichertennummer picks the number to
 * show: an empty string if the Versicherter or its Kostentraeger is null, else
 * VersichertennummerEgk when it is non-empty, falling back to Versichertennummer.
 */
namespace CardReader.Silverlight.Controls
{
    using global::CardReader.ObjectModel;

    public class VersichertenViewModel
    {
        private Versicherter versicherter;

        public VersichertenViewModel(Versicherter versicherter)
        {
            this.versicherter = versicherter;
        }

        public Versicherter Versicherter
        {
            get { return this.versicherter; }
        }

        public string Versichertennummer
        {
            get
            {
                if (this.versicherter == null || this.versicherter.Kostentraeger == null)
                {
                    return string.Empty;
                }

                // For example, an empty VersichertennummerEgk with Versichertennummer "A1" gives
                // "A1", and VersichertennummerEgk "B2" wins whatever Versichertennummer holds.
                return string.IsNullOrEmpty(this.versicherter.Kostentraeger.VersichertennummerEgk)
                        ? this.versicherter.Kostentraeger.Versichertennummer
                        : this.versicherter.Kostentraeger.VersichertennummerEgk;
            }
        }
    }
}

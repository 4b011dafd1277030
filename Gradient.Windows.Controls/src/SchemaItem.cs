/*
 * Abstract base for schema entries such as tables. It holds a name, display name, category,
 * description, type, order and read-only flag, and each of these raises PropertyChanged with its
 * own name when set. The StringLength attributes limit the text properties and are the kind
 * AttributeValidationRule collects when built from a property.
 */
namespace Gradient.Windows.Controls
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;

    public abstract class SchemaItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Maximum lengths for the StringLength attributes below: 1024 for descriptions, and 64 for
        /// names, display names and categories.
        /// </summary>
        public const int DescriptionLength = 1024;
        public const int IdentifierLength = 64;

        private string name;
        [StringLength(IdentifierLength)]
        public string Name
        {
            get { return this.name; }
            set { this.name = value; this.OnPropertyChanged("Name"); }
        }

        private bool readOnly;
        public bool ReadOnly
        {
            get { return this.readOnly; }
            set { this.readOnly = value; this.OnPropertyChanged("ReadOnly"); }
        }

        private int order;
        public int Order
        {
            get { return this.order; }
            set { this.order = value; this.OnPropertyChanged("Order"); }
        }

        private string displayName;
        [StringLength(IdentifierLength)]
        public string DisplayName
        {
            // Falls back to Name when no display name is set: with displayName null and Name
            // Orders, DisplayName returns Orders.
            get { return !String.IsNullOrEmpty(this.displayName) ? this.displayName : this.Name; }
            set { this.displayName = value; this.OnPropertyChanged("DisplayName"); }
        }

        private string category;
        [StringLength(IdentifierLength)]
        public string Category
        {
            get { return this.category; }
            set { this.category = value; this.OnPropertyChanged("Category"); }
        }

        private string description;
        [StringLength(DescriptionLength)]
        public string Description
        {
            get { return this.description; }
            set { this.description = value; this.OnPropertyChanged("Description"); }
        }

        private Type type;
        public Type Type
        {
            get { return this.type; }
            set { this.type = value; this.OnPropertyChanged("Type"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first keeps a concurrent unsubscribe from leaving it null
            // between the check and the call.
            PropertyChangedEventHandler propertyChangedHandler = this.PropertyChanged;
            if (propertyChangedHandler != null)
                propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

/*
 * Holds a mutable X/Y point and raises PropertyChanged with the property name after every
 * assignment, even when the new value equals the old one.
 */
#region Using Directives

using System.ComponentModel;

#endregion

namespace Gradient.Windows.Controls
{
	class RegionPoint : INotifyPropertyChanged, IPoint
	{
		double x, y;

		public double Y
		{
			get 
			{ 
				return y; 
			}
			set
			{
				y = value;
				OnPropertyChanged("Y");
			}
		}

		public double X
		{
			get
			{
				return x;
			}
			set
			{
				x = value;
				OnPropertyChanged("X");
			}
		}


		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string propertyName)
		{
			// With no subscribers the event field is null, so this check skips raising it.
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}

using System;
using System.Windows;

namespace Gradient.Windows.Controls
{
	/// <summary>
	/// Provides image viewer objects using a user-provided delegate
	/// </summary>
	/// <typeparam name="T">The type of image viewer object to create</typeparam>
	public class DelegateImageViewerModelFactory<T> : ImageViewerModelFactory
	{
		/// <summary>
		/// Takes the rectangle in image pixels and returns the new object; a null result is not
		/// added by the tools.
		/// </summary>
		private Func<Rect, T> factoryFunction;
		private Func<Size> fixedSizeFunction;

		/// <summary>
		/// Initializes a new instance of DelegateImageViewerModelFactory
		/// </summary>
		/// <param name="factoryFunction">Function to generate object instances given a Rect in image space</param>
		/// <param name="fixedSizeFunction">Function to generate default object sizes</param>
		public DelegateImageViewerModelFactory(Func<Rect, T> factoryFunction, Func<Size> fixedSizeFunction)
		{
			this.factoryFunction = factoryFunction;
			this.fixedSizeFunction = fixedSizeFunction;
		}

		/// <summary>
		/// Initializes a DelegateImageViewerModelFactory with only an object factory
		/// </summary>
		/// <param name="factoryFunction">Function to generate object instances given a Rect in image space</param>
		public DelegateImageViewerModelFactory(Func<Rect, T> factoryFunction) : this(factoryFunction, null) { }

		/// <summary>
		/// A null factoryFunction throws here; the constructors do not check it.
		/// </summary>
		public override object CreateObject(double x, double y, double width, double height)
		{
			return factoryFunction(new Rect(x, y, width, height));
		}

		public override Size GetFixedObjectSize()
		{
			// Without a fixed-size function, Size.Empty is returned.
			if (fixedSizeFunction == null) return Size.Empty;
			return fixedSizeFunction();
		}
	}

	/// <summary>
	/// Provides image viewer objects using a user-provided delegate (non-generic version defaults to type object)
	/// </summary>
	public class DelegateImageViewerModelFactory : DelegateImageViewerModelFactory<Object>
	{
		/// <summary>
		/// Initializes a new instance of DelegateImageViewerModelFactory
		/// </summary>
		/// <param name="factoryFunction">Function to generate object instances given a Rect in image space</param>
		public DelegateImageViewerModelFactory(Func<Rect, Object> factoryFunction) : this(factoryFunction, null) { }
		
		/// <summary>
		/// Initializes a new instance of DelegateImageViewerModelFactory
		/// </summary>
		/// <param name="factoryFunction">Function to generate object instances given a Rect in image space</param>
		/// <param name="fixedSizeFunction">Function to generate default object sizes</param>
		public DelegateImageViewerModelFactory(Func<Rect, Object> factoryFunction, Func<Size> fixedSizeFunction)
			: base(factoryFunction, fixedSizeFunction) { }
	}
}

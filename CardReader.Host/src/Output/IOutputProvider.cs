/*
 * Defines an export format's save-dialog settings, clipboard data and file bytes.
 */
using System.Windows;

namespace CardReader.Host.Output
{
	public interface IOutputProvider
	{
		string DefaultExt { get; }
		string Filter { get; }
		IDataObject CreateDataObject();
		byte[] CreateBytes();
	}
}

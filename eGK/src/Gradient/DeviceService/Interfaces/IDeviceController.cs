namespace Gradient.DeviceService.Interfaces
{
    /// <summary>
    /// A controller of the device service that describes itself.
    /// </summary>
    public interface IDeviceController
    {
        IControllerDescriptor GetControllerDescriptor();
    }
}

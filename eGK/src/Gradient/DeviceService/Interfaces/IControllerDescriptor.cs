namespace Gradient.DeviceService.Interfaces
{
    /// <summary>
    /// Name, description and version of a device service controller.
    /// </summary>
    public interface IControllerDescriptor
    {
        string Name { get; }
        string Description { get; }
        string Version { get; }
    }
}

/*
 * Maps process bitness to the localhost base address the service uses: port 7764 for 64-bit
 * processes and 7732 for 32-bit ones.
 */
using System;

namespace Gradient.DeviceService.Interfaces
{
    public static class Settings
    {
        public static string GetServiceBaseAddress(bool is64BitProcess)
        {
            if (is64BitProcess)
                return "http://localhost:7764/";
            else
                return "http://localhost:7732/";
        }

        public static Uri GetServiceUri(bool is64BitProcess)
        {
            return new Uri(GetServiceBaseAddress(is64BitProcess));
        }
    }
}

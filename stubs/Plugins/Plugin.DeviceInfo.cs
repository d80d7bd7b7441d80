// Stand-in for the Plugin.DeviceInfo package (Xam.Plugin.DeviceInfo): model and version come from
// this machine's operating system.
using System;
using System.Runtime.InteropServices;

namespace Plugin.DeviceInfo.Abstractions
{
    public interface IDeviceInfo
    {
        string Model { get; }

        string Version { get; }
    }
}

namespace Plugin.DeviceInfo
{
    using Plugin.DeviceInfo.Abstractions;

    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new MachineDeviceInfo();
    }

    internal sealed class MachineDeviceInfo : IDeviceInfo
    {
        public string Model => RuntimeInformation.OSDescription;

        public string Version => Environment.OSVersion.Version.ToString();
    }
}

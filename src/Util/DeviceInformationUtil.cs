/*
 * Builds a DeviceModel from the device info plugin's model and OS version. DeviceType is always
 * set to 1.
 */
using Norvezo.Rest.GaldaLor.Model;
using Plugin.DeviceInfo;

namespace Norvezo.Util
{
    public class DeviceInformationUtil
    {
        public static DeviceModel Get()
        {
            return new DeviceModel
            {
                DeviceModelString = CrossDeviceInfo.Current.Model,
                DeviceType = 1,
                OsVersion = CrossDeviceInfo.Current.Version
            };
        }
    }
}

using BclExtensionsForUnity;

namespace Wellezo.Core.UnityUtil
{
    // ReSharper disable once UnusedMember.Global
    internal class DeviceInfoLog
    {
    }
}

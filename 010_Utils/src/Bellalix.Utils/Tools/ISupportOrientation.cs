/*
 * Lets a type report the DeviceOrientation values it supports.
 */
using Bellalix.Utils.Tools;

namespace Bellalix.Utils.Tools
{
    public interface ISupportOrientation
    {

        DeviceOrientation[] SupportedOrientation { get; }

    }

}

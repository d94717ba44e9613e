/*
 * Holds build-wide settings; GetVersion formats Version with two decimals, so 1.19f gives "1.19".
 */
using System;

namespace ETModel
{
    public static class DevConfig
    {
        public static float Version = 1.19f;//1.0表示1.0版

        public static int DownloadSources = 1;

        public static string GetVersion()
        {
            return DevConfig.Version.ToString("0.00");
        }
    }
}

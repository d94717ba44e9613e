/*
 * Builds UI asset bundle names and the URLs of the client's config files. Each config URL is the
 * GetURLPre prefix, then "ClientConfig/", the DevConfig version folder, and a file name suffixed
 * with DownloadSources. Only the asset bundle server URL depends on ClientStaticConfig being
 * loaded.
 */
using System;
using UnityEngine;
namespace ETModel
{
    public static  class GlobalDefine
    {
        public static readonly string UIPath = "ui";
        public static readonly string MapPreviewABName = "map_preview";
        
        public static string GetUIABBundle(string uiname)
        {
            // The whole path is lowercased, so "Login" becomes "ui/login".
            return $"{UIPath}/{uiname}".ToLower();
        }
                
        public static string GetUINameByTypeName(string type)
        {
            // Every occurrence of "Component" is removed, not only a trailing one. For example,
            // "LoginComponent" becomes "Login".
            return type.Replace("Component", "");
        }

        public static string GetURLPre()
        {
            // The environment variable wins whenever it is set, even to an empty string, because
            // ?? only falls back on null.
            return Environment.GetEnvironmentVariable("CONFIG_URL") ?? "http://203.0.113.10/GameServer/";
        }

        public static string GetClientStaticConfigUrl()
        {
            // The result has the shape
            // {prefix}ClientConfig/{version}/ClientStaticConfig_{source}.json. The dynamic, map
            // and activity URLs below differ only in the file name and extension.
            return $"{GetURLPre()}ClientConfig/{DevConfig.GetVersion()}/ClientStaticConfig_{DevConfig.DownloadSources.ToString()}.json"; 
        }
        
        public static string GetAssetBundleServerUrl()
        {
            // The platform folder is fixed to Android whatever the build target is.
            return $"{ClientStaticConfig.Instance.ResourceAdress}/Android/";
        }
        
        public static string GetClientDynamicConfigUrl()
        {
            return $"{GetURLPre()}ClientConfig/{DevConfig.GetVersion()}/ClientDynamicConfig_{DevConfig.DownloadSources.ToString()}.json"; 
        }
        
        public static string GetClientMapConfigUrl()
        {
            return $"{GetURLPre()}ClientConfig/{DevConfig.GetVersion()}/MapConfig_{DevConfig.DownloadSources.ToString()}.txt"; 
        }

        public static string GetClientActivityConfigUrl()
        {
            return $"{GetURLPre()}ClientConfig/{DevConfig.GetVersion()}/ActivityConfig_{DevConfig.DownloadSources.ToString()}.json"; 
        }
    }
}

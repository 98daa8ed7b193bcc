using UnityEngine;

namespace PromoPlugin
{
    public static class ServiceUtils
    {
        /// <summary>
        /// The name of a RuntimePlatform value; -1 is the platform the game runs on.
        /// </summary>
        public static string GetPlatformName(int platform)
        {
            RuntimePlatform p = (platform == -1) ? Application.platform : (RuntimePlatform)platform;
            return p.ToString();
        }
    }
}

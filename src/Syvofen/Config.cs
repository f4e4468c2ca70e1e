/*
 * Holds app-wide static settings, such as the package name that IAPController prefixes to product
 * IDs and the Google Play key it passes to the store. The signing-related strings get no value
 * here and stay null until assigned.
 */
using UnityEngine;
namespace Syvofen
{
    public class Config
    {
        public static string package_name = "com.rocket.boom.arena";
        public static string settingVersionName = "1";
        public static string settingProductName = "Xciter 2";
        public static int settingVersionCode = 1;
        public static string versionCode = "1";
        public static string settingAliasName;
        public static string keyaliasPass;
        public static string keystorePass;
        public static string settingKeyStore;
        public static string settingLogo;
        public static string default_cp;

        public const string IRONSOURCE_APP_ID = "";

        public static int GameVersion = 3;
        public static int PhotonVersion = 1;

        public static string IAPKeyHash = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
    }
}

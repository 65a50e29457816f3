/*
 * Stores a host/non-host flag as a DWORD named Mode under the current user's Software\aps key.
 * WriteMode saves 1 or 0, and ReadMode reads it back, returning false when the key or value is
 * absent.
 */
using Microsoft.Win32;

namespace APSclient
{
    class MultiDeviceInfo
    {
        public static void WriteMode(bool isHost)
        {
            string userRoot = "Software\\aps";
            var key = Registry.CurrentUser.CreateSubKey(userRoot);
            if(key != null)
            {
                int mode = isHost ? 1 : 0;
                key.SetValue("Mode", mode, RegistryValueKind.DWord);
                key.Close();
            }
        }
        public static bool ReadMode()
        {
            string userRoot = "Software\\aps";
            
            var key = Registry.CurrentUser.OpenSubKey(userRoot);
            if (key != null)
            {
                var v = key.GetValue("Mode");
                key.Close();
                if (v != null)
                {
                    // The cast assumes a DWORD value, and only exactly 1 counts as host.
                    return (int)v == 1;
                }
            }
            return false;
        }
    }
}

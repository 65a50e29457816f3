using Microsoft.Win32;
using System;
using System.Net.Http;
using System.Text;

public partial class HttpsClient
{
    /// <summary>
    /// Reads name under HKEY_CURRENT_USER\Software\aps into value; an absent key or value leaves
    /// value as it was.
    /// </summary>
    private static void readRegistryValue(string name, ref long value)
    {
        using (var key = Registry.CurrentUser.OpenSubKey("Software\\aps"))
        {
            var v = key?.GetValue(name);
            if (v != null)
            {
                value = Convert.ToInt64(v);
            }
        }
    }

    /// <summary>
    /// Posts content as a UTF-8 JSON body; returns the response body on a success status, null
    /// otherwise.
    /// </summary>
    private string Post(string url, string content)
    {
        var response = client.PostAsync(url, new StringContent(content, Encoding.UTF8, "application/json")).Result;

        if (response.IsSuccessStatusCode)
        {
            return response.Content.ReadAsStringAsync().Result;
        }

        return null;
    }
}

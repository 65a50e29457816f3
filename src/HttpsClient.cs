/*
 * Handles token requests and time checks, keeping tokens, the base URL and a Unix time in static
 * fields that every instance shares. The constructor derives unixtime from a registry-stored time
 * and the local clock. Post_token hashes the nonce, timestamp and a fixed id with MD5, passes the
 * JSON to Post, and stores the extracted access_token in IndexToken or MakerToken depending on
 * type. Helpers parse JSON fields, hex-encode bytes and scan network interfaces.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using static FenmeTec.Form1;

public partial class HttpsClient
{
    public HttpClient client;
    public static string IndexToken;
    public static string MakerToken;
    public static string Url;
    public static string maker_id;
    public static string maker_user_id;
    /// <summary>
    /// Holds -1 until a constructor runs.
    /// </summary>
    public static long unixtime = -1;

    public static LicenseStatus licenseStatus = LicenseStatus.I4;
    
    public HttpsClient()
    {
        // 初始化 HttpClient 对象
        client = new HttpClient();
        client.DefaultRequestHeaders.Add("User-Agent", "Maker/1.0.0 (https://vendor.example)");
        long loadtime = 0;
        readRegistryValue("Time", ref loadtime);
        DateTime utcTime = DateTime.UtcNow;
        var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        long S = (long)(utcTime - epoch).TotalSeconds;
        // Stored values outside this fixed window, such as 0, are replaced by the lower bound.
        if (loadtime < (long)1727625600 || loadtime > (long)4094380800)
        {
            loadtime = (long)1727625600;
        }
        // Takes the later of the stored time and the current clock, so unixtime never falls below
        // the stored value; a stored 1800000000 with a clock of 1750000000 yields 1800000000.
        unixtime = ((loadtime > S) ? loadtime : S);
    }

    public static string PostGetNetworkTime()
    {
        using (HttpClient client = new HttpClient())
        {
            string url = "http://worldtimeapi.org/api/timezone/Etc/UTC";
            // A non-success status gives null, while a success returns the raw JSON body unparsed.
            using (var response = client.GetAsync(url).Result)
            {
                if (response.IsSuccessStatusCode)
                {
                    string responseString = response.Content.ReadAsStringAsync().Result;
                    return responseString;
                }

                return null;
            }
        }
    }


    public static long GetCurrentUTCTimeStamp()
    {
        using (HttpClient client = new HttpClient())
        {
            string url = "http://worldtimeapi.org/api/timezone/Etc/UTC";
            using (var response = client.GetAsync(url).Result)
            {
                if (response.IsSuccessStatusCode)
                {
                    string responseString = response.Content.ReadAsStringAsync().Result;
                    JObject json = JObject.Parse(responseString);

                    // Reads the unixtime field, and -1 signals a non-success status.
                    return json["unixtime"].ToObject<long>();
                }

                return -1;
            }
        }
    }
    public static string ExtractKeyString(string response, string key)
    {
        // Null input gives null, and a present key returns its token's text, so a nested object
        // comes back as JSON text.
        if(response == null) { return null; }
        JObject jsonResponse = JObject.Parse(response);
        if(jsonResponse.ContainsKey(key))
        {
            return jsonResponse[key].ToString();
        }
        return null;
    }
    public static string ExtractAccessToken(string response)
    {
        if(response == null) { return null; }
        JObject jsonResponse = JObject.Parse(response);
        if(jsonResponse.ContainsKey("access_token"))
        {
            return jsonResponse["access_token"].ToString();
        }
        return null;
    }
    /// <summary>
    /// Only the first length bytes are encoded, each as two lowercase hex digits, so {0x0A, 0xFF}
    /// with length 2 gives "0aff".
    /// </summary>
    public static string ConvertToHex(byte[] bytes, int length)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < length; i++)
        {
            sb.Append(bytes[i].ToString("x2"));
        }
        return sb.ToString();
    }
    public static long GetCurrentTimestampInSeconds()
    {
        DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        TimeSpan t = DateTime.Now.ToUniversalTime() - epoch;
        return (long)t.TotalSeconds;
    }
    public static bool IsNetworkAvailable()
    {
        NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

        // Any single interface that passes every test is enough, and it must also carry at least
        // one unicast address.
        foreach (var networkInterface in networkInterfaces)
        {
            // 检查网卡是否启用且不是环回网卡或虚拟网卡
            if (networkInterface.OperationalStatus == OperationalStatus.Up &&
                networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                networkInterface.NetworkInterfaceType != NetworkInterfaceType.Tunnel &&
                networkInterface.GetIPProperties().UnicastAddresses.Count > 0)
            {
                // 网络可用
                return true;
            }
        }

        // 网络不可用
        return false;
    }
    public string Post_token(string nonce, int type)
    {
        // Only type 0 resets Url to the fixed index endpoint, so other types reuse whatever Url
        // was set before.
        if (type == 0)
        {
            // 设置Url为指定的URL
            Url = @"https://api.vendor.example/deploy/index";
        }

        string relative_path = "/get_access_token";

        string url = Url + relative_path;
        // Setup Postデータ.
        string mac_id = "12345678";
        string timestamp = string.Format("{0}", GetCurrentTimestampInSeconds());
        // The credential is the MD5 of nonce, timestamp and mac_id concatenated, hex-encoded to 32
        // characters, and the same timestamp string is sent alongside it.
        string input_str = nonce + timestamp + mac_id;
        using (MD5 md5 = MD5.Create())
        {
            byte[] bcredential = md5.ComputeHash(Encoding.UTF8.GetBytes(input_str));
            string scredential = ConvertToHex(bcredential, 16);
            string contentString = "{\"nonce\":\"" + nonce + "\",\"timestamp\":\"" + timestamp + "\",\"credential\":\"" + scredential + "\"}";
            string response = Post(url, contentString);
            // Type 0 fills IndexToken and any other type fills MakerToken, and a response without
            // access_token stores null.
            if (type == 0)
            {
                IndexToken = ExtractAccessToken(response);
            }
            else
            {
                MakerToken = ExtractAccessToken(response);
            }
            return response;
        }
    }
}

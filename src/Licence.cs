/*
 * Keeps licence fields in the static Flobaldata and reads them. Values marked UTC come back as
 * Unix-second strings. CombineKeys interleaves the stored key_part with a caller's parts.
 * CheckLicenseValidity reports the validity window as localized text counted in days. Flobaldata
 * must be assigned before GetLicenseKey or CombineKeys is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal class Licence
{
    public static Dictionary<string, string> Flobaldata;

    public static string FilePath = "";

    public static string OldPath = "";

    public static string globalJsonString = null;

    public static string CombineKeys(string key_left)
    {
        string licenseKey = GetLicenseKey("key_part");
        StringBuilder stringBuilder = new StringBuilder();
        // Both strings are split on single spaces, and the stored part comes first in each pair,
        // so "a b" with key_part "X Y" gives "XaYb". The loop runs over key_left's pieces, so
        // key_part needs at least as many.
        string[] array = key_left.Split(new char[1] { ' ' });
        string[] array2 = licenseKey.Split(new char[1] { ' ' });
        for (int i = 0; i < array.Length; i++)
        {
            stringBuilder.Append(array2[i]);
            stringBuilder.Append(array[i]);
        }
        return stringBuilder.ToString();
    }

    public static bool GetLicenseState()
    {
        if (string.IsNullOrEmpty(FilePath))
        {
            return false;
        }
        return File.Exists(FilePath);
    }

    public static string ConvertToTimestamp(string dateString)
    {
        // Text from the first '[' onward is dropped before parsing, and a value with no '[' is
        // parsed whole.
        int num = dateString.IndexOf("[");
        string dateString2 = ((num != -1) ? dateString.Substring(0, num) : dateString);
        if (DateTime.TryParse(dateString2, out var result))
        {
            // The long cast truncates the seconds toward zero. When parsing fails, the method
            // returns a fixed message string rather than a number.
            DateTime d = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return ((long)(result - d).TotalSeconds).ToString();
        }
        return "日期解析失败。";
    }

    public static string GetLicenseKey(string key)
    {
        if (Flobaldata.ContainsKey(key))
        {
            // Only values containing "utc" or "UTC" are converted. Other values come back as
            // stored, and missing keys give an empty string.
            if (!Flobaldata[key].Contains("utc") && !Flobaldata[key].Contains("UTC"))
            {
                return Flobaldata[key];
            }
            return ConvertToTimestamp(Flobaldata[key]);
        }
        return "";
    }

    public static string CheckLicenseValidity(string currentTime, string notbefore, string notafter)
    {
        // The time of day is dropped from all three values, so both bounds are inclusive by date.
        // A current date equal to notafter gives 0 days left.
        DateTime dateTime = DateTime.Parse(currentTime).Date;
        DateTime date = DateTime.Parse(notbefore).Date;
        DateTime date2 = DateTime.Parse(notafter).Date;
        if (dateTime < date)
        {
            return Localization.GetString("未到许可时间段");
        }
        if (dateTime > date2)
        {
            return Localization.GetString("许可已过期");
        }
        TimeSpan timeSpan = date2 - dateTime;
        int days = timeSpan.Days;
        return Localization.GetString("剩余") + days + Localization.GetString("天");
    }
}

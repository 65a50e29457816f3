using System;
using System.Reflection;

namespace APSclient
{
    public class VersionInfo
    {
        public static string GetVersion()
        {
            Version v = Assembly.GetExecutingAssembly().GetName().Version;
            return String.Format("{0}.{1}.{2}",v.Major,v.Minor,v.Build);
        }
    }
}

/*
 * Holds a site code with an optional environment prefix, written as "code@prefix". Parse splits on
 * '@': "abc@qa" gives code "abc" and prefix "qa", "abc" gives an empty prefix, and "a@b@c" throws
 * ArgumentException. ToString rebuilds the text and omits "@" when the prefix is empty, so "abc@"
 * prints as "abc".
 */
using System;
using System.Text;

namespace Imagine.Framework.ServerCommunication
{
    public class SiteCodeInfo
    {
        public SiteCodeInfo()
        {
        }

        public string SiteCode { get; set; }
        public string EnvironmentPrefix { get; set; }

        public static SiteCodeInfo Parse(string siteCodeString)
        {
            var values = siteCodeString.Split('@');

            if (values.Length > 2)
            {
                throw new ArgumentException(string.Format("SiteCode '{0}' has more than one @", siteCodeString), "siteCodeString");
            }

            return new SiteCodeInfo
            {
                SiteCode = values[0],
                EnvironmentPrefix = values.Length > 1 ? values[1] : string.Empty
            };
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(SiteCode);
            if(!string.IsNullOrEmpty(EnvironmentPrefix))
            {
                sb.Append("@");
                sb.Append(EnvironmentPrefix);
            }
            return sb.ToString();
        }
    }
}

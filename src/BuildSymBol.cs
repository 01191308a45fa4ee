/*
 * Builds the semicolon-separated define-symbol string for Android builds from a channel enum
 * value, while iOS gets an empty string.
 */
using System;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;




public static class BuildSymbol
{
    public static string GetAndroidBuildSymbol(ChannelSymbol channel)
    {
        string symbols = "FANGS_DEFAULTLANGUAGE_CHINESE;" + "USE_SHARE_SDK;" + "FANGS_UMENG;" + "FANGS_LOCAL;";//命令行要多加引号

        if (channel.ToString().ToLower().Contains("_d"))
        {
            // Trim strips any leading or trailing '_' or 'd' characters, so "abc_d" gives "abc",
            // which is uppercased to "ABC;".
            symbols += channel.ToString().ToLower().Trim('_', 'd') + ";";
        }
        else
        {
            symbols += string.Format("{0};{1};{2};", channel.ToString(), "DORSALIO_SERVER", "RELEASE");
        }
        return symbols.ToUpper();
    }
    
    public static string GetIOSBuildSymbol(ChannelSymbol channel)
    {
        return string.Empty;
    }

}

/*
 * Returns the fixed channel ID 3 on every call.
 */
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;




public static class ChannelID
{
    public static int Get()
    {
        int channelID = 3;

        return channelID;
    }
}

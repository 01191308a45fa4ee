using System;
using System.IO;
using System.IO.Compression;
using System.Text;

public static class StringExtensions
{
    /// <summary>
    /// The text's UTF-8 bytes, gzip-compressed.
    /// </summary>
    public static byte[] gzip(this string text)
    {
        using (var output = new MemoryStream())
        {
            using (var zip = new GZipStream(output, CompressionMode.Compress))
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                zip.Write(bytes, 0, bytes.Length);
            }
            return output.ToArray();
        }
    }

    /// <summary>
    /// The game's keyed encoding of the data it keeps: each byte mixed with the key's UTF-8 bytes in
    /// turn, then written as base64.
    /// </summary>
    public static string enc_base64(this byte[] data, string key)
    {
        var keyBytes = Encoding.UTF8.GetBytes(key);
        var encoded = new byte[data.Length];
        for (int i = 0; i < data.Length; i++)
            encoded[i] = (byte)(data[i] ^ (keyBytes.Length > 0 ? keyBytes[i % keyBytes.Length] : 0));
        return Convert.ToBase64String(encoded);
    }
}

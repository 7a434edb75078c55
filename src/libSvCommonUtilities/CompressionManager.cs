using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace PelvoZa.libSvCommonUtilities
{
    /// <summary>
    /// Shrinks long texts, such as shape well-known text, for sending.
    /// </summary>
    public static class CompressionManager
    {
        /// <summary>
        /// Gzips the UTF-8 bytes of the text and returns them as base64 text.
        /// </summary>
        public static string Compress(string text)
        {
            using (MemoryStream compressed = new MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(compressed, CompressionMode.Compress))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    gzip.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(compressed.ToArray());
            }
        }
    }
}

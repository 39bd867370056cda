/*
 * Compresses and decompresses byte arrays as zlib-wrapped deflate data through SharpZipLib
 * streams, entirely in memory.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace Simple.Net
{
    /// <summary>
    /// zlib 格式的压缩与解压。
    /// </summary>
    public static class ZlibCompress
    {
        /// <summary>
        /// 压缩为 zlib 格式的字节。
        /// </summary>
        public static byte[] CompressBytes(byte[] data)
        {
            var ms = new MemoryStream();
            using (var zs = new DeflaterOutputStream(ms, new Deflater(Deflater.DEFAULT_COMPRESSION)))
                zs.Write(data, 0, data.Length);
            // ToArray comes after the using block, because disposing the deflater stream writes
            // the final block and trailer; ToArray still works if the MemoryStream was closed
            // along with it.
            return ms.ToArray();
        }
        /// <summary>
        /// 解压 zlib 格式的字节。
        /// </summary>
        public static byte[] DecompressBytes(byte[] data)
        {
            var ms = new MemoryStream();
            using (var zs = new InflaterInputStream(new MemoryStream(data)))
                zs.CopyTo(ms);
            return ms.ToArray();
        }
    }
}

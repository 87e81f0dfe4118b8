/*
 * StringTable looks up strings in a byte array by byte offset, and HostState.LoadStrings builds
 * that array from its fixed list. Each entry is a 4-byte length, counted in bytes, followed by the
 * string's UTF-16 bytes. For example, "app_id" has 6 characters, so it is stored as length 12 at
 * offset 0 with its text in bytes 4 to 15, and "token" starts at offset 16.
 */
using System;
using System.IO;
using System.Text;
using NCM文件转MP3.ResourceTable;

namespace NCM文件转MP3.ResourceTable
{
    /// <summary>
    /// 保护器的字符串表：每个字符串占 4 字节长度加每字符 2 字节，id 即其偏移
    /// </summary>
    internal static class StringTable
    {
        /// <summary>
        /// Stays null until LoadStrings fills it.
        /// </summary>
        internal static byte[] Table;

        internal static object GetString(int id)
        {
            // Reads the byte count stored at offset id, then decodes that many bytes as UTF-16,
            // starting 4 bytes further on.
            return Encoding.Unicode.GetString(Table, id + 4, BitConverter.ToInt32(Table, id));
        }
    }
}

namespace NCM文件转MP3.Bootstrap
{
    internal static class HostState
    {
        private static readonly string[] strings =
        {
            "app_id", "token", "app_ver", "1", "软件已停用",
            "https://www.example.com/software/ncm-to-mp3/download/latest/ncm-to-mp3-setup.zip",
            "发现新版本，当前版本已不能使用，请到下载页面下载新版本！",
            "explorer.exe", "COMPUTERNAME", "soft_key", "soft_id", "soft_ver", "soft_name", "pc_name",
            "NCM2MP3-6F1C2A9D"
        };

        /// <summary>
        /// 填充字符串表，只填一次
        /// </summary>
        internal static void LoadStrings()
        {
            // A second call keeps the existing table, so offsets already handed out stay valid.
            if (StringTable.Table != null)
                return;
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            foreach (string s in strings)
            {
                byte[] bytes = Encoding.Unicode.GetBytes(s);
                // BinaryWriter writes the int as 4 little-endian bytes, which BitConverter.ToInt32
                // reads back on a little-endian machine.
                writer.Write(bytes.Length);
                writer.Write(bytes);
            }
            StringTable.Table = stream.ToArray();
        }
    }
}

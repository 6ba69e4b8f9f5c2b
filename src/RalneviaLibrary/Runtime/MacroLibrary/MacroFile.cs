/*
 * Wraps file reads and writes and supplies the shared JSON options, which include public fields as
 * well as properties.
 */
using System.IO;
using System.Text;
using System.Text.Json;
namespace RalneviaLibrary.Runtime.MacroLibrary
{
    public static class MacroFile
    {
        /// <summary>
        /// Shared by all serialization in the library; System.Text.Json locks options after their
        /// first use, so they must not be changed afterwards.
        /// </summary>
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// 项目目录（Assets 的上一级）下的文件路径
        /// </summary>
        public static string GetProjectDirectory(string fileName) => Path.Combine(Directory.GetParent(UnityEngine.Application.dataPath).FullName, fileName);

        /// <summary>
        /// Creates the file or overwrites the whole of it.
        /// </summary>
        public static void WirteFile(string path, string context) => File.WriteAllText(path, context);

        public static bool FileExists(string path) => File.Exists(path);

        public static string ReadFile(string path) => File.ReadAllText(path);

        /// <summary>
        /// 二进制存档：JSON 文本写成 UTF8 字节（本运行时没有 BinaryFormatter）
        /// </summary>
        public static void SaveObjectBin(object obj, string path) => File.WriteAllBytes(path, Encoding.UTF8.GetBytes(JsonSerializer.Serialize(obj, MacroFile.Json)));

        /// <summary>
        /// Reads back what SaveObjectBin wrote: UTF-8 bytes of JSON.
        /// </summary>
        public static T ReadObjectBin<T>(string path) => JsonSerializer.Deserialize<T>(Encoding.UTF8.GetString(File.ReadAllBytes(path)), MacroFile.Json);
    }
}

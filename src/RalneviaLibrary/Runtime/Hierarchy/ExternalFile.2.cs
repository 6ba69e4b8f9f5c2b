using CentralizeLog.Log;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEditor.PackageManager;
using UnityEditor.PackageManager.Requests;
using UnityEngine;

namespace RalneviaLibrary.Runtime.Hierarchy
{
    using Type = System.Type;

    public class ExternalFile
    {
        internal static Dictionary<Type, string[]> FileTypeIdentify = new Dictionary<Type, string[]>
        {
            { typeof(Texture), new string[] { ".png", ".jpg", ".jpeg" } },
            { typeof(Material), new string[] { ".mat" } },
            { typeof(Shader), new string[] { ".shader" } },
            { typeof(ComputeShader), new string[] { ".compute" } },
        };




#if UNITY_EDITOR
        public static string Packages => "Packages";
#else
        public static string Packages=>"Packages~";
#endif
        public static string packageName => "com.zenredex.longrangecloudpoint";


        public static string ThisPackage => Path.Combine(Packages, packageName);
        public static string ThisResources => Path.Combine(Packages, packageName, "Resources");
        public static string ThisMaterial => Path.Combine(ThisResources, "Render");
        public static string ThisTexture => Path.Combine(ThisResources, "Texture");


        public static bool GetFileIdentify<T>(out string[] outString)
        {
            return FileTypeIdentify.TryGetValue(typeof(T), out outString);
        }

        public static bool GetFileType(string name, out Type type)
        {
            type = null;

            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            if(name[0]!='.')
            {
                name = "."+name;
            }

            // 遍历字典中的所有键值对
            foreach (var kvp in FileTypeIdentify)
            {
                // 遍历每种类型对应的文件扩展名数组
                for (int i = 0; i < kvp.Value.Length; i++)
                {
                    // 检查扩展名是否与当前扩展名相同（忽略大小写）
                    if (kvp.Value[i].Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                        // 一旦找到匹配的扩展名，返回对应的类型
                        type = kvp.Key;
                        return true;
                    }
                }
            }

            // 如果没有找到匹配的扩展名，返回 false
            return false;
        }



        public static IEnumerable<(UCLog,T)> ReadFilesInResources<T>(string mainPath) where T : class
        {
            throw new Exception();
        }
        public static UCLog ReadFileInResources<T>(string relativePath,string name,out UnityEngine.Object obj) where T : class
        {
            return ReadFileInProject<T>(Path.Combine(ThisResources, relativePath), name,out obj);
        }
        public static UCLog ReadFileInProject<T>(string relativePath, string name,out UnityEngine.Object obj) where T : class
        {
            obj = null;

            string path = Path.Combine(Directory.GetCurrentDirectory(), relativePath);

            if (!Directory.Exists(path))
            {
                return UCLog.ErrorLog("读取文件失败，目录不存在:\r\n" + path);
            }

            if (Directory.GetFiles(path).Length == 0)
            {
                return UCLog.ErrorLog("读取文件失败，文件不存在或文件路径为空");
            }

            GetFileIdentify<T>(out string[] ex);

            string searchPath = Path.Combine(relativePath, name);

            foreach (var item in ex ?? new string[0])
            {
                obj = AssetDatabase.LoadAssetAtPath(searchPath + item, typeof(T));
                if (obj != null)
                    return UCLog.Log("文件读取成功");
            }

            return UCLog.ErrorLog("读取文件失败，没有匹配的文件项目");
        }

        private static bool IdentifyFileType(FileInfo fileInfo, out Type type)
        {
            switch (fileInfo.Extension.ToLower())
            {
                case ".png":
                case ".jpg":
                case ".jpeg":
                    type = typeof(Texture);
                    break;
                case ".shader":
                    type = typeof(Shader);
                    break;
                case ".mat":
                    type = typeof(Material);
                    break;
                default:
                    type = null;
                    return false;
            }

            return true;
        }

        private static UCLog CheckPackageInstall(string packageName)
        {
            ListRequest request = Client.List(true);

            // 等待请求完成
            while (!request.IsCompleted)
            {
            }

            if (request.Error != null)
            {
                return UCLog.ErrorLog("在查询包时失败: " + request.Error.message);
            }

            // 检查指定的包是否存在
            if (request.Result.Any(package => package.name == packageName))
            {
                return UCLog.Log("包已安装：" + packageName);
            }

            return UCLog.ErrorLog("包并未安装: " + packageName);
        }


        private static UnityEngine.Object[] LoadUnityObject<T>(string path)
        {
            return AssetDatabase.LoadAllAssetRepresentationsAtPath(path);
        }

        private static UCLog LoadUnityObject<T>(string assetPath, out UnityEngine.Object obj)
        {
            obj = AssetDatabase.LoadAssetAtPath(assetPath, typeof(T));

            return obj != null ? UCLog.Log("读取成功") : UCLog.ErrorLog("读取失败");
        }
    }
}

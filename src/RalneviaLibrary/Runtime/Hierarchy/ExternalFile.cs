/*
 * Locates and loads editor assets for this package by file extension. FileTypeIdentify maps a
 * Unity asset type to the suffixes it may have, and GetFileIdentify and GetFileType look that
 * table up by type or by suffix. ReadFileInResources resolves a folder under ThisResources and
 * hands it to ReadFileInProject. ReadFileInProject checks the folder on disk, then asks
 * AssetDatabase for name plus each allowed suffix in turn. Results come back as UCLog values, with
 * any loaded asset in an out parameter. CheckPackageInstall asks the Package Manager for the
 * installed list and reports whether a given name is in it.
 */
using CentralizeLog.Log;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEditor;
using UnityEngine;
using System.IO;
using UnityEditor.PackageManager;
using UnityEditor.PackageManager.Requests;

namespace RalneviaLibrary.Runtime.Hierarchy
{
    /// <summary>
    /// 基于层级管理，但是新层级搜索目标文件的方法
    /// </summary>
    public class ExternalFile
    {
        /// <summary>
        /// 包源目录
        /// </summary>
        public static string Packages => "Packages";

        /// <summary>
        /// 当前包名称
        /// </summary>
        public static string packageName => "com.zenredex.longrangecloudpoint";

        /// <summary>
        /// 当前包
        /// </summary>
        public static string ThisPackage => Path.Combine(Packages, packageName);

        /// <summary>
        /// 当前包的资源目录
        /// </summary>
        public static string ThisResources => Path.Combine(Packages, packageName, "Resources");

        /// <summary>
        /// 当前包的渲染目录
        /// </summary>
        public static string ThisMaterial => Path.Combine(ThisResources, "Render");

        /// <summary>
        /// 当前包的纹理目录
        /// </summary>
        public static string ThisTexture => Path.Combine(ThisResources, "Texture");

        /// <summary>
        /// 文件类型匹配表
        /// </summary>
        internal static Dictionary<System.Type, string[]> FileTypeIdentify = new()
    {
        { typeof(Texture)        , new[] {".png"    , ".jpg" , ".jpeg"} } ,
        { typeof(Material)       , new[] {".mat"} } ,
        { typeof(Shader)         , new[] {".shader"} } ,
        { typeof(ComputeShader)  , new[] {".compute"} }
    };

        /// <summary>
        /// 获取当前格式可兼容文件后缀名
        /// </summary>
        /// <param name="outString"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static bool GetFileIdentify<T>(out string[] outString) => FileTypeIdentify.TryGetValue(typeof(T), out outString);

        /// <summary>
        /// 获取文件类型
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool GetFileType(string name, out System.Type type)
        {
            // Cleared first so every false return leaves type null.
            type = null;
            if (string.IsNullOrEmpty(name)) return false;
            // Accepts a suffix with or without the dot, so "png" and ".png" both become ".png";
            // the comparison below ignores case, so "PNG" also maps to Texture.
            if (name[0] != '.')  name = "." + name;

            // Each suffix occurs under one type only, so the first match is the only match and the
            // table order does not change the answer.
            foreach (var identify in FileTypeIdentify)
            {
                for (int i = 0; i < identify.Value.Length; i++)
                {
                    if (identify.Value[i].Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                        type = identify.Key;
                        return true;
                    }
                }
            }

            // Unknown suffixes, such as ".txt", end here with type still null.
            return false;
        }

        /// <summary>
        /// 获取资源中符合要求的文件路径
        /// </summary>
        /// <param name="mainPath"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns>T:文件在目标代码的路径 , L:文件的目标物体实例</returns>
        public static IEnumerable<(UCLog log, T loadObj)> ReadFilesInResources<T>(string mainPath) where T : class
        {
            // Each file of the folder below ThisResources whose suffix names a type related to T
            // is loaded as T, with the log of that load.
            var path = Path.Combine(ThisResources, mainPath);
            if (!Directory.Exists(path))
            {
                yield return (UCLog.ErrorLog("读取文件失败，目录不存在:\r\n" + path), null);
                yield break;
            }
            foreach (var fileInfo in new DirectoryInfo(path).GetFiles())
            {
                if (!IdentifyFileType(fileInfo, out var type) || !(type.IsAssignableFrom(typeof(T)) || typeof(T).IsAssignableFrom(type)))
                {
                    continue;
                }
                var log = LoadUnityObject<T>(Path.Combine(path, fileInfo.Name), out var obj);
                yield return (log, obj as T);
            }
        }

        /// <summary>
        /// 读取资源中文件
        /// </summary>
        /// <param name="relativePath"></param>
        /// <param name="name"></param>
        /// <param name="obj"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static UCLog ReadFileInResources<T>(string relativePath , string name , out UnityEngine.Object obj) where T : class
        {
            // relativePath is taken below ThisResources, so "Render" gives the same folder as
            // ThisMaterial.
            return ReadFileInProject<T>(Path.Combine(ThisResources, relativePath), name, out obj);
        }

        /// <summary>
        /// 读取项目中的文件
        /// </summary>
        /// <param name="relativePath"></param>
        /// <param name="name"></param>
        /// <param name="obj"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static UCLog ReadFileInProject<T>(string relativePath, string name, out UnityEngine.Object obj) where T : class
        {
            obj = null;
            // The on-disk checks use the process working directory as root, while the
            // AssetDatabase load below uses relativePath as given.
            var path = Path.Combine(Directory.GetCurrentDirectory(), relativePath);

            if (!Directory.Exists(path)) return UCLog.ErrorLog("读取文件失败，目录不存在:\r\n" + path);
            // Only files directly in the folder count, so a folder holding nothing but subfolders
            // fails here.
            if (Directory.GetFiles(path).Length == 0) return UCLog.ErrorLog("读取文件失败，文件不存在或文件路径为空");

            // Suffixes come from FileTypeIdentify for exactly T, so T = Material tries only
            // ".mat".
            GetFileIdentify<T>(out var includedSuffixes);
            var searchPath = Path.Combine(relativePath, name);

            // Suffixes are tried in table order and the first asset found wins: for Texture with
            // both Point.png and Point.jpg present, the .png is returned.
            foreach (var includedSuffix in includedSuffixes ?? new string[0])
            {
                obj = AssetDatabase.LoadAssetAtPath(searchPath + includedSuffix, typeof(T));
                if (obj != null) return UCLog.Log("文件读取成功");
            }
            // Reached when no suffix yields an asset of type T; obj is null because the last load
            // returned null.
            return UCLog.ErrorLog("读取文件失败，没有匹配的文件项目");
        }

        /// <summary>
        /// 识别文件类型
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private static bool IdentifyFileType(FileInfo fileInfo, out System.Type type)
        {
            // Maps the same texture, shader and material extensions as FileTypeIdentify, but
            // ".compute" falls to default and returns false.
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


        /// <summary>
        /// 检查指定包是否已安装
        /// </summary>
        /// <param name="packageName"></param>
        /// <returns></returns>
        private static UCLog CheckPackageInstall(string packageName)
        {
            // The true argument requests the package list in offline mode.
            var request = Client.List(true);
            // Loops until the request reports completion, so the call holds its thread until the
            // Package Manager answers.
            while (!request.IsCompleted) { }
            if (request.Error != null)
            {
                return UCLog.ErrorLog("在查询包时失败: " + request.Error.message);
            }

            // Matching is on the exact, case-sensitive package name.
            if (!request.Result.Any(package => package.name == packageName))
            {
                return UCLog.ErrorLog("包并未安装: " + packageName);
            }
            return UCLog.Log("包已安装：" + packageName);
        }

        /// <summary>
        /// 加载Unity对象（点击文件时看到的哪些）
        /// </summary>
        /// <param name="path"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        private static UnityEngine.Object[] LoadUnityObject<T>(string path)
        {
            // Returns every representation Unity lists at the path; T does not filter the result.
            return AssetDatabase.LoadAllAssetRepresentationsAtPath(path);
        }

        /// <summary>
        /// 加载Unity对象（点击文件时看到的哪些）
        /// </summary>
        /// <param name="assetPath"></param>
        /// <param name="obj"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        private static UCLog LoadUnityObject<T>(string assetPath, out UnityEngine.Object obj)
        {
            // obj is set only if the main asset at the path is a T; otherwise it is null and the
            // failure log is returned.
            obj = AssetDatabase.LoadAssetAtPath(assetPath, typeof(T));

            if (obj != null) return UCLog.Log("读取成功");
            return UCLog.ErrorLog("读取失败");
        }
    }
}

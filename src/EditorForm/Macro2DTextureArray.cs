/*
 * Builds Texture2DArray assets from editor menu commands and reads texture pixels into colour
 * arrays. Both menu commands fill one slice per layer with SetPixels, call Apply once after all
 * slices, then save the array through CreateAsset at the same asset path. Merging and reading
 * first pass each texture through FixFormat, which returns four formats unchanged and copies any
 * other into a new RGBA32 texture that the caller destroys after use. ConvertBytesToColors then
 * decodes raw bytes using GetBytesPerPixel for the stride and ParsePixel for the channel order, so
 * those two switches must list the same formats.
 */
using System.Linq;
using UnityEditor;
using UnityEngine;
namespace NorreTor.EditorForm
{
    using Debug = UnityEngine.Debug;
    public static class Macro2DTextureArray
    {
        
        [MenuItem("Tools/2DTextureHelp/Create2DTextureArray")]
        public static void Create2DTextureArray()
        {
            // Fixed size of 32 by 32 pixels, three layers, RGBA32 and no mipmaps, so each slice
            // holds 32 * 32 = 1024 pixels.
            var width = 32;
            var height = 32;
            var count = 3;
            var format = TextureFormat.RGBA32;
            var mipChain = false;

            var texture2DArray = new Texture2DArray(width, height, count, format, mipChain);

            // One buffer is reused for every layer, because each pass overwrites all of its
            // entries before SetPixels copies it.
            var pixels = new Color[width * height];

            for (var t = 0; t < count; t++)
            {
                // Random here is UnityEngine.Random, so each channel is in 0..1, and each layer
                // gets one opaque colour.
                var color = new Color(Random.value, Random.value, Random.value, 1.0f);
                for (var i = 0; i < pixels.Length; i++)
                {
                    pixels[i] = color;
                }

                texture2DArray.SetPixels(pixels, t);
            }

            // Apply runs once after every slice is set, rather than once per layer.
            texture2DArray.Apply();

            CreateAsset(texture2DArray, "Assets/Example2DTextureArray.asset");
        }

        [MenuItem("Tools/2DTextureHelp/MergeSelect2DTextureToArray")]
        public static void Merge2DTextureArray()
        {
            // DeepAssets filtering also picks up assets inside selected folders, and OfType drops
            // everything that is not a Texture2D, so an empty result means no texture was among
            // them.
            var texture2Ds = MacroLibrary.MacroEditorSelect.GetAllSelectedAssetsWithoutFile().OfType<Texture2D>().ToArray();
            if (texture2Ds.Length == 0)
            {
                Debug.LogError("没有选中纹理目标");
                return;
            }
            
            // The first texture sets the width, height and slice count, and the array is always
            // RGBA32 without mips, with SetPixels storing each slice's colours in that format.
            var texture2DArray = new Texture2DArray(texture2Ds[0].width, texture2Ds[0].height, texture2Ds.Length, TextureFormat.RGBA32, false);

            for (var i = 0; i < texture2Ds.Length; i++)
            {
                var sourceTex = FixFormat(texture2Ds[i]);//检查源纹理格式
                
                // GetPixels returns colours for the whole top mip level, and those fill slice i.
                texture2DArray.SetPixels(sourceTex.GetPixels(), i);
                
                if(sourceTex!=texture2Ds[i])//销毁TextureFormat麻烦创建的顶层
                    Object.DestroyImmediate(sourceTex);
            }

            texture2DArray.Apply();
            CreateAsset(texture2DArray, "Assets/Example2DTextureArray.asset");
        }
        
        /// <summary>
        /// 读取像素点数据
        /// 将Texture2D的原始字节数据转为Color数组
        /// </summary>
        /// <param name="texture"></param>
        /// <returns></returns>
        public static Color[] ConvertBytesToColors(Texture2D texture)
        {
            // Every failure path logs an error and returns an empty array instead of throwing, so
            // callers must check Length.
            if (texture == null)
            {
                Debug.LogError("纹理目标为空!");
                return new Color[0];
            }
            
            // Reading raw bytes needs the CPU copy of the texture, which exists only when
            // Read/Write is enabled.
            if (!texture.isReadable)
            {
                Debug.LogError($"纹理目标({texture.name})没有标记为Read/Write！");
                return new Color[0];
            }
            
            // This may return a new RGBA32 copy, and the format read below then comes from that
            // copy, which is destroyed once its colours are read.
            var source = texture;
            texture = FixFormat(texture);

            // 获取原始字节数据
            var rawData = texture.GetRawTextureData();
            var width = texture.width;
            var height = texture.height;
            var format = texture.format;

            // 计算每个像素的字节数
            var bytesPerPixel = GetBytesPerPixel(format);
            // Because FixFormat runs first, this check can fail only if its format list and the
            // one in GetBytesPerPixel disagree.
            if (bytesPerPixel <= 0)
            {
                Debug.LogError($"不支持的纹理格式: {format}");
                return new Color[0];
            }

            // 创建Color数组 原始数据字节码/每个色素的字节数 = 色素总数
            var colors = new Color[width * height];
            // The step equals the pixel size, so i / bytesPerPixel is the pixel index. For
            // example, RGB24 byte 9 is pixel 3. Only the top mip level, which comes first, is read.
            for (var i = 0; i < colors.Length * bytesPerPixel; i += bytesPerPixel)
            {
                var pixelIndex = i / bytesPerPixel;
                
                //解析字节
                ParsePixel(rawData, i,format, ref colors[pixelIndex]);
            }
            if (texture != source)
            {
                Object.DestroyImmediate(texture);
            }
            return colors;
        }
        #region Texture检查
       
        /// <summary>
        /// 检查固定格式,修正其他格式
        /// </summary>
        /// <param name="sourceTex"></param>
        /// <returns></returns>
        private static Texture2D FixFormat(Texture2D sourceTex)
        {
            // 情况一：已经是合法格式
            if (sourceTex.format == TextureFormat.RGBA32 ||
                sourceTex.format == TextureFormat.ARGB32 ||
                sourceTex.format == TextureFormat.RGB24 ||
                sourceTex.format == TextureFormat.RGBAFloat)
            {
                // Returning the same instance lets callers spot a converted copy by reference
                // comparison and destroy only that.
                return sourceTex;
            }

            // 情况二：需要格式转换
            var convertedTex = new Texture2D(
                sourceTex.width,
                sourceTex.height,
                TextureFormat.RGBA32, // 统一转为通用格式
                false);

            // 安全获取并设置像素
            convertedTex.SetPixels(sourceTex.GetPixels());
            convertedTex.Apply();
            // The copy is built without a mip chain, so its raw data is exactly width * height * 4
            // bytes, which matches the loop in ConvertBytesToColors.
            return convertedTex;
        }
        
        /// <summary>
        /// Bytes map from 0..255 to 0..1, so 128 gives about 0.502; RGBAFloat holds four floats.
        /// Formats not listed leave color untouched.
        /// </summary>
        private static void ParsePixel(byte[] data, int startIndex, TextureFormat format, ref Color color)
        {
            switch (format)
            {
                case TextureFormat.RGBA32:
                    color.r = data[startIndex] / 255f;
                    color.g = data[startIndex + 1] / 255f;
                    color.b = data[startIndex + 2] / 255f;
                    color.a = data[startIndex + 3] / 255f;
                    break;
                // ARGB32 stores alpha first, so every colour byte sits one offset later than in
                // RGBA32.
                case TextureFormat.ARGB32:
                    color.a = data[startIndex] / 255f;
                    color.r = data[startIndex + 1] / 255f;
                    color.g = data[startIndex + 2] / 255f;
                    color.b = data[startIndex + 3] / 255f;
                    break;
                case TextureFormat.RGB24:
                    color.r = data[startIndex] / 255f;
                    color.g = data[startIndex + 1] / 255f;
                    color.b = data[startIndex + 2] / 255f;
                    // RGB24 has no alpha byte, so the pixel is treated as fully opaque.
                    color.a = 1f;
                    break;
                case TextureFormat.RGBAFloat:
                    // Each channel is a 4-byte float at offsets 0, 4, 8 and 12, read by
                    // BitConverter in the machine's byte order.
                    color.r = System.BitConverter.ToSingle(data, startIndex);
                    color.g = System.BitConverter.ToSingle(data, startIndex + 4);
                    color.b = System.BitConverter.ToSingle(data, startIndex + 8);
                    color.a = System.BitConverter.ToSingle(data, startIndex + 12);
                    break;
                default:
                    Debug.LogError($"不支持的纹理格式转换: {format}");
                    break;
            }
        }
        /// <summary>
        /// 获取每个像素的色素大小
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        private static int GetBytesPerPixel(TextureFormat format)
        {
            switch (format)
            {
                //R8, G8, B8, A8 四通道32位色彩
                case TextureFormat.RGBA32:
                case TextureFormat.ARGB32:
                    return 4;
                // R8,G8,B8 三通道24位色彩
                case TextureFormat.RGB24:
                    return 3;
                case TextureFormat.RGBAFloat:
                    // Four 32-bit floats take 4 * 4 = 16 bytes.
                    return 16;
                default:
                    // -1 marks an unsupported format, and ConvertBytesToColors treats any value at
                    // or below zero as an error.
                    return -1;
            }
        }
        #endregion
        private static void CreateAsset(UnityEngine.Object obj, string path = "Assets/Example2DTextureArray.asset")
        {
            // The in-memory object is saved as an asset under the given project-relative path.
            AssetDatabase.CreateAsset(obj, path);
        }
    }
}

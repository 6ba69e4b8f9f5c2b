/*
 * Holds a registration record for one machine and checks it against the current machine name, the
 * clock and a version number. The record is written as JSON, encrypted with AES-CBC under a
 * SHA-256 hash of a key, and returned as Base64 text. GetValidationCode reverses these steps and
 * reports failure instead of throwing. A default LocalMachineID fails validation, because both
 * permission times and the version start at zero.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using RalneviaLibrary.Runtime.MacroLibrary;
namespace RalneviaLibrary.Runtime.MachineID.Restrictedly
{
    /// <summary>
    /// 注册记录：机器名、授权时间段（DateTime 刻度）与版本；以密钥加密后保存为 RalneviaConfig.bin
    /// </summary>
    public class RalneviaValidation
    {
        public static RalneviaValidation Instance { get; set; }

        public LocalMachineID LocalMID { get; set; } = new LocalMachineID();

        /// <summary>
        /// 机器、时间、版本三项均通过才算已验证
        /// </summary>
        public bool IsValidated => LocalMID.TryValidatedMID() && LocalMID.TryValidatedTime() && LocalMID.TryValidatedVersion();

        public class LocalMachineID
        {
            /// <summary>
            /// Defaults to this machine, but deserialization replaces it with the stored name,
            /// which TryValidatedMID then compares with the current one.
            /// </summary>
            public string MachineName { get; set; } = Environment.MachineName;

            public long PermissionStartTime { get; set; }

            public long PermissionEndTime { get; set; }

            public int Version { get; set; }

            public void SetVersion(int version) => Version = version;

            public DateTime GetStartTime() => new DateTime(PermissionStartTime);

            public DateTime GetEndTime() => new DateTime(PermissionEndTime);

            public bool TryValidatedMID() => MachineName == Environment.MachineName;

            /// <summary>
            /// Both bounds are inclusive and counted in local-time ticks of 100 ns, as
            /// DateTime.Now.Ticks reports them.
            /// </summary>
            public bool TryValidatedTime() => DateTime.Now.Ticks >= PermissionStartTime && DateTime.Now.Ticks <= PermissionEndTime;

            public bool TryValidatedVersion() => Version > 0;
        }

        /// <summary>
        /// AES（密钥为 key 的 SHA256），随机 IV 置于密文前，Base64 文本
        /// </summary>
        public static string GetCryptographic(RalneviaValidation validation, string key)
        {
            using var aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
            // Serialization also writes the read-only IsValidated property, which deserialization
            // ignores; the static Instance is not written.
            var plain = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(validation, MacroFile.Json));
            var cipher = aes.EncryptCbc(plain, aes.IV);
            // Layout: the 16-byte IV, then the ciphertext. 40 bytes of JSON pad to 48, giving 64
            // bytes and 88 Base64 characters.
            var all = new byte[aes.IV.Length + cipher.Length];
            aes.IV.CopyTo(all, 0);
            cipher.CopyTo(all, aes.IV.Length);
            return Convert.ToBase64String(all);
        }

        /// <summary>
        /// 文本不能以 key 解密时返回 false
        /// </summary>
        public static bool GetValidationCode(string text, string key, out RalneviaValidation validation)
        {
            validation = null;
            try
            {
                var all = Convert.FromBase64String(text);
                using var aes = Aes.Create();
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
                // Reads the IV from the first 16 bytes, matching GetCryptographic. Input shorter
                // than that throws ArgumentOutOfRangeException, an ArgumentException, so it too
                // returns false. A wrong key usually fails the padding check or yields text that
                // is not valid JSON.
                var plain = aes.DecryptCbc(all.AsSpan(16), all.AsSpan(0, 16));
                validation = JsonSerializer.Deserialize<RalneviaValidation>(Encoding.UTF8.GetString(plain), MacroFile.Json);
                // The JSON text null deserializes to null and also counts as failure.
                return validation != null;
            }
            catch (Exception e) when (e is FormatException || e is CryptographicException || e is JsonException || e is ArgumentException)
            {
                return false;
            }
        }
    }
}

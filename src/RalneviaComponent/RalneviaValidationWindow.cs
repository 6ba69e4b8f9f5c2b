/*
 * Keeps an encrypted registration record in a project file and lets the user check it or issue new
 * codes. On editor load and when the window opens, InitValidation reads the file through LoadFile
 * and RalneviaValidation.GetValidationCode into the shared Validation instance. If nothing can be
 * read, it creates and saves a fresh record. The window shows the validated state, then offers two
 * buttons: one produces a code and one decodes the text area and, when the code is valid, replaces
 * Validation. The controls for the time range appear only after the typed password matches
 * keyCode.
 */
using System;
using RalneviaLibrary.Runtime.MachineID.Restrictedly;
using UnityEditor;
using UnityEngine;
using static RalneviaLibrary.Runtime.MacroLibrary.MacroFile;

namespace NorreTor.RalneviaComponent
{
    using Debug = UnityEngine.Debug;
    internal class RalneviaValidationWindow : EditorWindow
    {
        #region Constants
        /// <summary>
        /// Resolved through GetProjectDirectory by both SaveFile and LoadFile, so reading and
        /// writing use the same path.
        /// </summary>
        private static readonly string FileName = "RalneviaConfig.bin";
        private const string MENU_PATH = "RalneviaLibrary/Ralnevia Setting";
        /// <summary>
        /// Stamped onto every record the generate button builds, and onto the loaded record once it
        /// is validated.
        /// </summary>
        public const int RalneviaVersion = 1;
        #endregion

        #region Variables
        /// <summary>
        /// Used both as the key for GetCryptographic and GetValidationCode and as the value the
        /// typed password must equal, so changing it changes both roles together.
        /// </summary>
        private static string keyCode = "YOUR_KEY_CODE";
        private static RalneviaValidationWindow window;
        /// <summary>
        /// Holds the text of the code area; either generate branch fills it and the verify button
        /// decodes it.
        /// </summary>
        private string localFileCode = string.Empty;
        private string localPassward = string.Empty;
        private static string knowledge = "其实可以不用破解，毕竟这里并没有做任何事情";
        /// <summary>
        /// Machine name read from the last code that decoded, shown in the issuing panel.
        /// </summary>
        private string otherMachineName = string.Empty;
        /// <summary>
        /// Values in DateTime tick units (100 ns each) that become the generated record's
        /// PermissionStartTime and PermissionEndTime; both stay at zero until set through the
        /// fields or buttons.
        /// </summary>
        private long startTick;
        private long endTick;
        #endregion

        #region Properties
        /// <summary>
        /// Forwards to RalneviaValidation.Instance, so the window, OnLoad and any other caller share
        /// one object.
        /// </summary>
        public static RalneviaValidation Validation { get => RalneviaValidation.Instance; set => RalneviaValidation.Instance = value; }
        #endregion

        #region Api
        /// <summary>
        /// Opens or focuses the window, then runs InitValidation again so a file that is missing or
        /// unreadable is rewritten.
        /// </summary>
        [MenuItem(MENU_PATH)]
        private static void ShowWindow()
        {
            window = GetWindow<RalneviaValidationWindow>("Ralnevia Setting");
            InitValidation();
        }
        #endregion

        #region Function

        /// <summary>
        /// Runs after each editor script reload; any exception from loading is caught and only its
        /// message is logged.
        /// </summary>
        [InitializeOnLoadMethod]
        private static void OnLoad()
        {
            try
            {
                InitValidation();
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }

        /// <summary>
        /// There are three cases. With no instance and a readable file, the file's record is
        /// adopted. With no instance and no readable file, a default record is created and written.
        /// With an existing instance and no readable file, the current instance is written back. An
        /// existing instance is never replaced by the file's contents.
        /// </summary>
        private static void InitValidation()
        {
            if (Validation == null)
            {
                if (LoadValidation(out var vo))
                {
                    Validation = vo;
                }
                else
                {
                    Validation = new RalneviaValidation();
                    SaveValidation();
                }
            }
            else
            {
                if (!LoadValidation(out _))
                {
                    SaveValidation();
                }
            }

            // The version is set only on a record that is already validated.
            if (!Validation.IsValidated)
            {
                return;
            }

            Validation.LocalMID.SetVersion(RalneviaVersion);
        }

        private static void SaveValidation()
        {
            SaveFile(RalneviaValidation.GetCryptographic(Validation, keyCode));
        }

        /// <summary>
        /// Returns false with a null record when the file is absent or its text does not decode
        /// under keyCode; InitValidation saves in both cases.
        /// </summary>
        private static bool LoadValidation(out RalneviaValidation vaildation)
        {
            if (LoadFile(out var context))
            {
                if (RalneviaValidation.GetValidationCode(context, keyCode, out vaildation))
                {
                    return true;
                }
            }

            vaildation = null;
            return false;
        }

        public static void SaveFile(string context)
        {
            RalneviaLibrary.Runtime.MacroLibrary.MacroFile.WirteFile(GetProjectDirectory(FileName), context);
        }

        /// <summary>
        /// A missing file yields an empty string and false, and the generate button then leaves the
        /// text area empty.
        /// </summary>
        public static bool LoadFile(out string context)
        {
            var path = GetProjectDirectory(FileName);
            if (FileExists(path))
            {
                context = ReadFile(path);
                return true;
            }
            context = string.Empty;
            return false;
        }
        #endregion

        #region GUI
        private void OnGUI()
        {
            OnGUISet_TitleText();
            OnGUISet_FileCodeShowAndGen();
        }

        private void OnGUISet_TitleText()
        {
            // Rich text is turned on so the size tag in the label renders the status word smaller
            // than the 28-point title.
            GUIStyle style = new GUIStyle()
            {
                normal = new GUIStyleState()
                {
                    textColor = Validation.IsValidated ? Color.green : Color.red
                },
                fontSize = 28,
                richText = true,
            };

            GUILayout.Label($"Ralnevia<size=22>{(Validation.IsValidated ? "已验证" : "未验证")}</size>", style);

        }

        private void OnGUISet_FileCodeShowAndGen()
        {
            // With the matching password, this builds a new record for the target machine (the one
            // whose code was verified last) limited to startTick through endTick at RalneviaVersion
            // and encrypts it. Without the password, it instead loads the
            // project's stored code into the text area so it can be copied.
            if (GUILayout.Button("生成注册码"))
            {
                if (localPassward == keyCode)
                {
                    var v = new RalneviaValidation();
                    v.LocalMID.PermissionStartTime = startTick;
                    v.LocalMID.PermissionEndTime = endTick;
                    v.LocalMID.MachineName = otherMachineName;
                    v.LocalMID.SetVersion(RalneviaVersion);
                    localFileCode = RalneviaValidation.GetCryptographic(v, keyCode);
                }
                else
                {
                    LoadFile(out localFileCode);
                }
            }

            if (GUILayout.Button("验证注册码"))
            {
                // Text that does not decode under keyCode is reported as invalid. A decoded but
                // unvalidated record lists the failing checks only for password holders and gives
                // everyone else a generic expired message. A validated record becomes the shared
                // Validation but is not saved here.
                if (RalneviaValidation.GetValidationCode(localFileCode, keyCode, out var v))
                {
                    otherMachineName = v.LocalMID.MachineName;
                    if (v.IsValidated)
                    {
                        Debug.Log("Xeric已注册！");
                        Debug.Log($"Xeric有效期从{v.LocalMID.GetStartTime()} 到 {v.LocalMID.GetEndTime()}");
                        Validation = v;
                    }
                    else
                    {
                        if (localPassward == keyCode)
                        {
                            // Each check covers one condition, so for example a wrong machine and
                            // a wrong time produce two reasons in one error.
                            var validatedMachineID = v.LocalMID.TryValidatedMID();
                            var validatedTime = v.LocalMID.TryValidatedTime();
                            var validatedVersion = v.LocalMID.TryValidatedVersion();
                            Debug.LogError($"给定的注册码：{(validatedMachineID ? "" : "机器名称错误;")}{(validatedTime ? "" : "时间范围错误;")}{(validatedVersion ? "" : "版本错误;")}");
                        }
                        else
                        {
                            Debug.LogError("给定的注册码已经失效！");
                        }
                    }
                }
                else
                {
                    Debug.LogError("无效的注册码！");
                }
            }

            localFileCode = GUILayout.TextArea(localFileCode);
            // The password field is shown until it matches keyCode; after that, the issuing
            // controls take its place for as long as this window instance lives.
            if (localPassward != keyCode)
            {
                localPassward = GUILayout.TextArea(localPassward);
            }
            else
            {
                GUILayout.Label("将对方注册码放置此处，点击验证后再设定时间，随后再生成，即可获得可用注册码");
                GUILayout.Label("目标机器：" + otherMachineName);


                // Shows the tick value as a date; zero ticks displays as 0001-01-01.
                GUILayout.Label(new System.DateTime(startTick).ToString("yyyy-MM-dd HH:mm"));
                startTick = EditorGUILayout.LongField("起始时刻", startTick);
                GUILayout.BeginHorizontal();
                if (GUILayout.Button("设定为从现在开始"))
                {
                    startTick = System.DateTime.Now.Ticks;
                }
                if (GUILayout.Button("加一天"))
                {
                    // One day is 10,000,000 ticks per second × 3600 × 24, which is 864,000,000,000
                    // ticks.
                    startTick += 10000000L * 3600 * 24;
                }
                if (GUILayout.Button("减一天"))
                {
                    startTick -= 10000000L * 3600 * 24;
                }
                GUILayout.EndHorizontal();

                GUILayout.Label(new System.DateTime(endTick).ToString("yyyy-MM-dd HH:mm"));
                endTick = EditorGUILayout.LongField("结束时刻", endTick);
                GUILayout.BeginHorizontal();
                if (GUILayout.Button("设定为从现在开始"))
                {
                    endTick = System.DateTime.Now.Ticks;
                }
                if (GUILayout.Button("加一天"))
                {
                    endTick += 10000000L * 3600 * 24;
                }
                if (GUILayout.Button("减一天"))
                {
                    endTick -= 10000000L * 3600 * 24;
                }
                if (GUILayout.Button("加一年"))
                {
                    // A year here is a fixed 365 days, or 315,360,000,000,000 ticks.
                    endTick += 10000000L * 3600 * 24L * 365;
                }
                if (GUILayout.Button("减一年"))
                {
                    endTick -= 10000000L * 3600 * 24L * 365;
                }
                GUILayout.EndHorizontal();
            }
        }
        #endregion
    }
}

using UnityEngine;
using UnityEditor;
using RalneviaLibrary.Runtime.MachineID.Restrictedly;
using System;
using RalneviaLibrary.Runtime.MacroLibrary;

namespace NorreTor.RalneviaComponent
{
    class RalneviaValidationWindow : EditorWindow
    {
        public const int RalneviaVersion = 1;
        static readonly string FileName = "RalneviaConfig.bin";
        private string localFileCode = string.Empty;
        private string localPassward = string.Empty;
        private string otherMachineName = string.Empty;
        private static RalneviaValidationWindow window;
        private static string keyCode = "YOUR_KEY_CODE";
        private static string knowledge = "其实可以不用破解，毕竟这里并没有做任何事情";
        public static RalneviaValidation Validation { get => RalneviaValidation.Instance; set => RalneviaValidation.Instance = value; }

        // 添加菜单项
        [MenuItem("Window/Ralnevia Setting")]
        static void ShowWindow()
        {
            window = GetWindow<RalneviaValidationWindow>("Ralnevia Setting");
            InitValidation();
        }

        // 在脚本重新加载后初始化窗口
        [InitializeOnLoadMethod]
        static void OnLoad()
        {
            InitValidation();
        }
        static void InitValidation()
        {
            //资源如果未加载，则进行本地加载，如果没有文件则会创建
            if (Validation == null)
            {
                if (LoadValidation(out RalneviaValidation vaildation))
                {
                    Validation = vaildation;
                }
                else
                {
                    Validation = new RalneviaValidation();
                    SaveValidation();
                }
            }
            else//如果是修改后重载脚本，导致静态变量再次可用，需要调用本地加载覆盖
            {
                if (!LoadValidation(out RalneviaValidation vaildation))
                {
                    SaveValidation();
                }
            }

            if (!Validation.IsValidated)
                return;
            //验证成功
#if XENABLE_WORKBENCHTOOL
            //工作台模式下无法使用Xeric
            Validation.LocalMID.SetVersion(RalneviaVersion | (WorkbenchModUtility.IsWorkbenchMode ? 0b1000 : 0b10000));
#else
            Validation.LocalMID.SetVersion(RalneviaVersion);
#endif
        }
        static void SaveValidation()
        {
            SaveFile(RalneviaValidation.GetCryptographic(Validation, keyCode));
        }
        static bool LoadValidation(out RalneviaValidation vaildation)
        {
            if (LoadFile(out string context)
                && RalneviaValidation.GetValidationCode(context, keyCode, out vaildation))
            {
                return true;
            }
            vaildation = null;
            return false;
        }
        public static void SaveFile(string context)
        {
            MacroFile.WirteFile(MacroFile.GetProjectDirectory(FileName), context);
        }

        public static bool LoadFile(out string context)
        {
            string filePath = MacroFile.GetProjectDirectory(FileName);
            if (MacroFile.FileExists(filePath))
            {
                context = MacroFile.ReadFile(filePath);
                return true;
            }

            context = string.Empty;
            return false;
        }

        // 在这里绘制编辑器窗口的 UI
        long startTick;
        long endTick;
        void OnGUI()
        {
            OnGUISet_TitleText();

            OnGUISet_FileCodeShowAndGen();
        }

        private void OnGUISet_TitleText()
        {
            GUIStyle titleTextStyle = new GUIStyle
            {
                normal = new GUIStyleState { textColor = Validation.IsValidated ? Color.green : Color.red },
                fontSize = 28,
                richText = true,
            };
            GUILayout.Label($"Ralnevia<size=22>{(Validation.IsValidated ? "已验证" : "未验证")}</size>", titleTextStyle);

        }
        private void OnGUISet_FileCodeShowAndGen()
        {
            if (GUILayout.Button("生成注册码"))
            {
                if (localPassward == keyCode)
                {
                    RalneviaValidation validation = new RalneviaValidation();
                    validation.LocalMID.PermissionStartTime = startTick;
                    validation.LocalMID.PermissionEndTime = endTick;
                    validation.LocalMID.MachineName = otherMachineName;
#if XENABLE_WORKBENCHTOOL
                    //工作台模式下无法使用Xeric
                    validation.LocalMID.SetVersion(RalneviaVersion | (WorkbenchModUtility.IsWorkbenchMode ? 0b1000 : 0b10000));
#else
                    validation.LocalMID.SetVersion(RalneviaVersion);
#endif
                    localFileCode = RalneviaValidation.GetCryptographic(validation, keyCode);
                }
                else
                {
                    LoadFile(out localFileCode);
                }
            }
            if (GUILayout.Button("验证注册码"))
            {
                if (RalneviaValidation.GetValidationCode(localFileCode, keyCode, out var validation))
                {
                    otherMachineName = validation.LocalMID.MachineName;
                    if (validation.IsValidated)
                    {
                        Debug.Log("Xeric已注册！");

                        Debug.Log($"Xeric有效期从{validation.LocalMID.GetStartTime()} 到 {validation.LocalMID.GetEndTime()}");

                        Validation = validation;
                    }
                    else
                    {
                        if (localPassward != keyCode)
                        {
                            Debug.LogError("给定的注册码已经失效！");
                        }
                        else
                        {
                            bool t0 = validation.LocalMID.TryValidatedMID();
                            bool t1 = validation.LocalMID.TryValidatedTime();
                            bool t2 = validation.LocalMID.TryValidatedVersion();
                            Debug.LogError($"给定的注册码：{(t0 ? "" : "机器名称错误;")}{(t1 ? "" : "时间范围错误;")}{(t2 ? "" : "版本错误;")}");
                        }
                    }
                }
                else
                {
                    Debug.LogError("无效的注册码！");
                }
            }
            localFileCode = GUILayout.TextArea(localFileCode);
            if (localPassward != keyCode)
            {
                localPassward = GUILayout.TextArea(localPassward);
            }
            else
            {
                GUILayout.Label("将对方注册码放置此处，点击验证后再设定时间，随后再生成，即可获得可用注册码");
                GUILayout.Label("目标机器：" + otherMachineName);

                GUILayout.Label(new DateTime(startTick).ToString("yyyy-MM-dd HH:mm"));
                startTick = EditorGUILayout.LongField("起始时刻", startTick);
                GUILayout.BeginHorizontal();
                if (GUILayout.Button("设定为从现在开始"))
                {
                    startTick = DateTime.Now.Ticks;
                }
                if (GUILayout.Button("加一天"))
                {
                    startTick = startTick + 864000000000L;
                }
                if (GUILayout.Button("减一天"))
                {
                    startTick = startTick - 864000000000L;
                }
                GUILayout.EndHorizontal();
                GUILayout.Label(new DateTime(endTick).ToString("yyyy-MM-dd HH:mm"));
                endTick = EditorGUILayout.LongField("结束时刻", endTick);
                GUILayout.BeginHorizontal();
                if (GUILayout.Button("设定为从现在开始"))
                {
                    endTick = DateTime.Now.Ticks;
                }
                if (GUILayout.Button("加一天"))
                {
                    endTick = endTick + 864000000000L;
                }
                if (GUILayout.Button("减一天"))
                {
                    endTick = endTick - 864000000000L;
                }
                if (GUILayout.Button("加一年"))
                {
                    endTick = endTick + 864000000000L * 365;
                }
                if (GUILayout.Button("减一年"))
                {
                    endTick = endTick - 864000000000L * 365;
                }
                GUILayout.EndHorizontal();
            }

        }
    }
}

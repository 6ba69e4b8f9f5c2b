/*
 * Provides a Unity editor window for chatting with a DeepSeek-backed assistant: OnGUI lays out a
 * tab bar, an optional settings panel, the scrolling message history and an input box on every GUI
 * pass. Sending adds a user message to the shared ChatSystem. A background task then posts the
 * recent linked messages through ChatApi_DeepSeek and writes the reply, or error text, back into
 * the history, using waitChatResponse and needRepaint to lock input and ask Update to repaint.
 * HandleLog buffers console output, and Update forwards that buffer as a message once the log has
 * been quiet for three seconds. The history is loaded in OnEnable and saved as a binary project
 * file on disable and after each streamed reply.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using UnityEditor;
using UnityEngine;
using RalneviaLibrary.Runtime.AI.Chat;
using static RalneviaLibrary.Runtime.AI.Chat.ChatApi_DeepSeek;
using static RalneviaLibrary.Runtime.AI.Chat.ChatSystem;
using RalneviaLibrary.Runtime.MacroLibrary;
using GUILayout = UnityEngine.GUILayout;
using MacroGUIEditor = NorreTor.MacroLibrary.MacroGUIEditor;
using Styles = NorreTor.Design.Styles;
using Event = UnityEngine.Event;
using UnityEditor.EditorTools;
using NorreTor.MacroLibrary;
using static NorreTor.MacroLibrary.MacroGUILayout;
using ChatRole = RalneviaLibrary.Runtime.AI.Chat.ChatSystem.ChatRole;
using RalneviaLibrary.Runtime.Type.Base;

namespace NorreTor.RalneviaComponent
{
    using Debug = UnityEngine.Debug;
    internal class RalneviaAIChat : EditorWindow
    {
        /// <summary>
        /// Selects which settings page the panel under the tabs shows; None hides the panel and
        /// lets the chat area use the full height.
        /// </summary>
        public enum SettingPanelClassify
        {
            None,
            Api,
            Chat,
        }

        private const string MENU_PATH = "RalneviaLibrary/Ralnevia AI Chat";
        /// <summary>
        /// 活跃上下文回溯数
        /// </summary>
        public int chatLinkCount = 8;
        /// <summary>
        /// 启用流式对话
        /// </summary>
        public bool EnableStreamChat = true;
        /// <summary>
        /// 正在查看对话的尾端
        /// </summary>
        private Vector2 scrollChatPosition = new Vector2(0, float.MaxValue );
        /// <summary>
        /// 保持到达尾端
        /// </summary>
        private bool stayBottom = true;

        /// <summary>
        /// 自动发送用户错误
        /// </summary>
        private bool autoAskChatError = true;
        /// <summary>
        /// 等待日志发送的长的静默时间
        /// </summary>
        private TimingStamp waitForLogSilent = new TimingStamp(TimeSpan.FromSeconds(3));

        /// <summary>
        /// Cached instance reused by ShowWindow; it is static, so it is lost on domain reload.
        /// </summary>
        private static RalneviaAIChat Window;

        /// <summary>
        /// Loaded or created in OnEnable and read by both the drawing code and the background send
        /// tasks.
        /// </summary>
        public ChatSystem chatSystem;
        public ChatApi_DeepSeek chatApi_DeepSeek;

        /// <summary>
        /// 聊天响应错误
        /// </summary>
        public Exception chatError;
        /// <summary>
        /// Bound to the input text area, and also handed to the ChatSystem constructor when a new
        /// session is created.
        /// </summary>
        public string typeInChatContentString;

        /// <summary>
        /// Reset to null after every send and in OnEnable and OnDisable, so each send starts a
        /// fresh user message.
        /// </summary>
        private ChatMessage myChatMessage;

        private Vector2 scrollSettingPosition = new Vector2(0, 0);
        /// <summary>
        /// 滚动到最大位置
        /// </summary>
        Vector2 scrollMaxPosition;

        /// <summary>
        /// 阴影文字偏移
        /// </summary>
        Vector2 shadowLabelOffset = new Vector2(5, 5);

        /// <summary>
        /// 自动偏移速率（避免GUI遮挡输入区导致的对话框底端悬空）
        /// </summary>
        private float autoDeclineRate = 10;
        /// <summary>
        /// Height reserved at the bottom of the chat area for the input box and send button.
        /// </summary>
        private static float typeInRectHeight = 120f;
        /// <summary>
        /// Used both as the height of each role label and as the gap between messages.
        /// </summary>
        private static float chatBoxMargin = 20f;
        /// <summary>
        /// 累积的含错误信息的log消息
        /// </summary>
        private StringBuilder accumulativeError;
        /// <summary>
        /// Time of the newest log line, set by HandleLog and read by Update for the quiet-period
        /// check.
        /// </summary>
        private DateTime lastLogDatetime;
        /// <summary>
        /// 用户操作事件
        /// </summary>
        private static Event userInputEvent;
        /// <summary>
        /// Window layout offsets in pixels; OnGUI combines them into the tab, canvas and chat
        /// rectangles.
        /// </summary>
        private const int TAB_HEIGHT = 21;
        private const int TOP_MARGIN = 5;
        private const int BOTTOM_MARGIN = 5;
        private const int SIDE_MARGIN = 5;
        private const int CHATBOX_SIDE_MARGIN = 50;
        private const int CHATBOX_BOTTOM_MARGIN = 50;
        private const float userEnterButtonHeight = 20;
        private const float userEnterButtonWidth = 60;
        /// <summary>
        /// 设置区高度
        /// </summary>
        private const float settingViewHeight = 200;
        /// <summary>
        /// 滚动条区宽度
        /// </summary>
        const float scrollBarWidth = 20f;
        /// <summary>
        /// 主画布区
        /// </summary>
        static Rect mainCanvasRect;
        /// <summary>
        /// 聊天区
        /// </summary>
        static Rect chatContentRect;
        /// <summary>
        /// 呃，顶端区
        /// </summary>
        static Rect chatTopRect;
        /// <summary>
        /// 设置区
        /// </summary>
        static Rect chatSettingRect;
        /// <summary>
        /// 等待聊天响应
        /// </summary>
        private bool waitChatResponse = false;
        /// <summary>
        /// 用户角色色
        /// </summary>
        static string userRoleColor = "#ffffff";
        /// <summary>
        /// 深度求索色
        /// </summary>
        static string deepseekColor = "#4f6bfd";
        /// <summary>
        /// Changed only by the tab buttons; it persists between frames, so a chosen page stays
        /// open.
        /// </summary>
        private SettingPanelClassify settingType = SettingPanelClassify.None;
        static GUIStyle DarkBackgroundGUIStyle;
        static GUIStyle NormalBackgroundGUIStyle;
        static GUIStyle TypeInGUIStyle;
        static GUIStyle TextAreaStyle;
        static Texture2D DeepseekIcon_s;
        static Texture2D SettingsIcon;
        static GUIContent SettingsIconGUIContent;
        /// <summary>
        /// 需要重绘
        /// </summary>
        static bool needRepaint;
        /// <summary>
        /// Both rectangles are recomputed on every draw of the input box.
        /// </summary>
        private Rect chatTypeInBorderRect;
        private Rect chatTypeInRect;
        /// <summary>
        /// Builds three solid-colour background styles on the "ShurikenEffectBg" skin style,
        /// differing only in grey level (0.1, 0.3 and 0.15), plus a word-wrapping text area style
        /// and two icon textures.
        /// </summary>
        private void InitStyle()
        {
            DarkBackgroundGUIStyle = new GUIStyle("ShurikenEffectBg");
            DarkBackgroundGUIStyle.normal = new GUIStyleState()
            {
                background = MacroGUIEditor.CreateSolidTexture(new Color(.1f, .1f, .1f)),
                textColor = new Color(.8f, .8f, .8f)
            };
            DarkBackgroundGUIStyle.border = new RectOffset()
            {
                left = 2,
                right = 2,
                top = 2,
                bottom = 2
            };

            NormalBackgroundGUIStyle = new GUIStyle("ShurikenEffectBg");
            NormalBackgroundGUIStyle.normal = new GUIStyleState()
            {
                background = MacroGUIEditor.CreateSolidTexture(new Color(.3f, .3f, .3f)),
                textColor = new Color(.8f, .8f, .8f)
            };
            NormalBackgroundGUIStyle.border = new RectOffset()
            {
                left = 2,
                right = 2,
                top = 2,
                bottom = 2
            };

            TypeInGUIStyle = new GUIStyle("ShurikenEffectBg");
            TypeInGUIStyle.normal = new GUIStyleState()
            {
                background = MacroGUIEditor.CreateSolidTexture(new Color(.15f, .15f, .15f)),
                textColor = new Color(.8f, .8f, .8f)
            };
            // The chained assignment gives border, margin, padding and overflow one shared
            // RectOffset object, so a later change to any one of them changes all four.
            TypeInGUIStyle.border =
            TypeInGUIStyle.margin=
            TypeInGUIStyle.padding =
            TypeInGUIStyle.overflow = new RectOffset()
            {
                left = 2,
                right = 2,
                top = 2,
                bottom = 2
            };
            TypeInGUIStyle.richText = true;

            TextAreaStyle = new GUIStyle("TextArea");
            TextAreaStyle.wordWrap = true;
            DeepseekIcon_s = (Texture2D)Resources.Load("Icons/myIcon");
            SettingsIcon = AssetDatabase.LoadAssetAtPath<Texture2D>(@"Assets/Editor/Icons/SettingsIcon.png");
            // When the settings icon is missing, only an error is logged and
            // SettingsIconGUIContent keeps its previous value.
            if (SettingsIcon != null)
            {
                SettingsIconGUIContent = new GUIContent(SettingsIcon);
            }
            else
            {
                Debug.LogError("贴图不存在");
            }
        }

        /// <summary>
        /// 打开聊天窗口
        /// </summary>
        [MenuItem(MENU_PATH)]
        static void ShowWindow()
        {
            // Reuses the cached window if one exists; otherwise GetWindow creates or focuses one
            // and a 600 by 600 minimum size is applied.
            if (Window != null)
            {
                Window.Show();
            }
            else
            {
                Window = GetWindow<RalneviaAIChat>(@"Ralnevia AIChat");
                Window.minSize = new Vector2(600, 600);
            }
        }

        /// <summary>
        /// Runs after every script reload; the body is empty.
        /// </summary>
        [InitializeOnLoadMethod]
        static void OnLoad()
        {
        }

        /// <summary>
        /// Rebuilds styles and creates a new API client on each enable. The file is loaded only
        /// when no session is held, and a new session is created only if loading produced none.
        /// </summary>
        void OnEnable()
        {
            InitStyle();
            chatApi_DeepSeek =new ChatApi_DeepSeek();
            if (chatSystem is null)
            {
                LoadChatFile();
                if (chatSystem is null)
                {
                    CreateNewChatSystem();
                }
            }
            myChatMessage = null;
            // Must stay paired with the unsubscribe in OnDisable; otherwise repeated enables would
            // attach HandleLog more than once and each log line would be buffered several times.
            Application.logMessageReceived += HandleLog;
            accumulativeError = MacroMath.StringBuilderPool.Get();
        }
        /// <summary>
        /// Saves the session, detaches the log handler and returns the pooled builder, undoing
        /// OnEnable in reverse.
        /// </summary>
        void OnDisable()
        {
            if (chatSystem!= null)
            {
                SaveChatFile();
            }
            myChatMessage = null;
            Application.logMessageReceived -= HandleLog;
            MacroMath.StringBuilderPool.Release(accumulativeError);
        }

        /// <summary>
        /// Holds the realtime of the most recent Update call.
        /// </summary>
        static float lastUpdateTime = -1;
        void Update()
        {
            var nowTime = Time.realtimeSinceStartup;
            lastUpdateTime = nowTime;


            // Repaint is requested on the main thread here because the send tasks run on the
            // thread pool and only set the flag.
            if (needRepaint)
            {
                Repaint();
                needRepaint = false;
                if (stayBottom)
                {
                    scrollChatPosition.y += autoDeclineRate;
                }
            }

            if (autoAskChatError)
            {
                if (accumulativeError.Length > 0)
                {
                    // Sends once the current ticks pass the last log time plus the three-second
                    // span; a log every second keeps pushing the send back until the console goes
                    // quiet.
                    if (DateTime.Now.Ticks> lastLogDatetime+ waitForLogSilent)
                    {
                        SendMessage(accumulativeError.ToString());
                        accumulativeError.Clear();
                    }
                }
            }
        }
        /// <summary>
        /// Each pass recomputes every rectangle from the window size. For a 600 by 600 window, the
        /// canvas is (5,26)-(595,595), the tabs are (5,5)-(595,21) and the chat area is
        /// (9,30)-(591,591), or starts at y 230 while a settings page is open.
        /// </summary>
        void OnGUI()
        {
            GUI.color = Color.white;
            GUI.backgroundColor = Color.white;
            GUI.skin.label.richText = true;
            userInputEvent = Event.current;
            var isNoneSetting = settingType == SettingPanelClassify.None;
            mainCanvasRect = Rect.MinMaxRect(SIDE_MARGIN, TAB_HEIGHT + TOP_MARGIN, position.width - SIDE_MARGIN, position.height - BOTTOM_MARGIN);
            Styles.Draw(mainCanvasRect, DarkBackgroundGUIStyle);

            chatTopRect = Rect.MinMaxRect(SIDE_MARGIN, TOP_MARGIN, position.width - SIDE_MARGIN, TAB_HEIGHT);
            DrawGUITopRect(chatTopRect);

            chatContentRect = Rect.MinMaxRect(mainCanvasRect.xMin + 4, mainCanvasRect.yMin + 4 + (isNoneSetting ? 0 : settingViewHeight), mainCanvasRect.xMax - 4, mainCanvasRect.yMax - 4);
            DrawGUIChatContentRect(chatContentRect, chatSystem);

            // Drawn after the chat content so the panel sits on top of it; its right edge stops 16
            // pixels short of the canvas.
            chatSettingRect = Rect.MinMaxRect(mainCanvasRect.xMin, mainCanvasRect.yMin, mainCanvasRect.xMax - 16, mainCanvasRect.yMin + settingViewHeight);
            DrawGUISettingRect(chatSettingRect);

            // Each colour gets an alpha pair appended so the title is translucent. A black variant
            // and shadowLabelOffset are passed with it for the shadow.
            LayoutShadowLabel(chatContentRect, shadowLabelOffset, $"<b><size=42><color={userRoleColor}90>Ralnevia AIChat</color> <color={deepseekColor}90>Deepseek</color></size></b>", "<b><size=42><color=#00000080>Ralnevia AIChat</color> <color=#00000080>Deepseek</color></size></b>");
        }

        /// <summary>
        /// Buffers Error, Assert and Exception lines as ERROR, Warning as WARN and Log as LOG. Any
        /// log type still refreshes the quiet-period timestamp, even one that appends nothing.
        /// </summary>
        private void HandleLog(string logString, string stackTrace, LogType type)
        {
            if (!autoAskChatError)
            {
                return;
            }
            switch (type)
            {
                case LogType.Error:
                case LogType.Assert:
                case LogType.Exception:
                    accumulativeError.AppendLine($"[{DateTime.Now:yyyy-MM-dd hh:mm:ss}] ERROR: {logString}");
                    break;

                case LogType.Warning:
                    accumulativeError.AppendLine($"[{DateTime.Now:yyyy-MM-dd hh:mm:ss}] WARN: {logString}");
                    break;

                case LogType.Log:
                    accumulativeError.AppendLine($"[{DateTime.Now:yyyy-MM-dd hh:mm:ss}] LOG: {logString}");
                    break;
            }

            lastLogDatetime = DateTime.Now;
        }

        /// <summary>
        /// 绘制聊天区
        /// </summary>
        public void DrawGUIChatContentRect(Rect position, ChatSystem chatSystem)
        {
            // The message list ends typeInRectHeight plus BOTTOM_MARGIN above the bottom, so with
            // the 591 bottom above it stops at 466 and the input box takes the rest.
            var ChatRect = Rect.MinMaxRect(position.xMin, position.yMin, position.xMax, position.yMax - typeInRectHeight - BOTTOM_MARGIN);
            GUILayout.BeginArea(ChatRect);
            scrollChatPosition = GUILayout.BeginScrollView(scrollChatPosition, false, true);
            // Only user, deepseek and error messages are drawn; any other role, including the
            // seeded system message, hits continue and is skipped. The send tasks add to the
            // history under the same lock.
            lock (chatSystem.ChatContent)
            {
                foreach (var chatMessage in chatSystem.ChatContent)
                {
                    var roleName = $"<b><size=18>{chatSystem.GetRoleName(chatMessage.role)}";
                    switch (chatMessage.role)
                    {
                        case ChatRole.user:
                            LayoutRightLabel(roleName, GUILayout.Height(chatBoxMargin));
                            break;
                        case ChatRole.deepseek:
                        case ChatRole.error:
                            GUILayout.Label( $"<color={deepseekColor}>{roleName}",GUILayout.Height(chatBoxMargin));
                            break;
                        default:
                            continue;
                    }
                    // Content is shown in a TextField whose returned text is discarded, so edits made
                    // in the view do not change the message.
                    GUILayout.TextField(chatMessage.content, GUILayout.ExpandHeight(true), GUILayout.MaxWidth(ChatRect.width-scrollBarWidth));
                    GUILayout.Space(chatBoxMargin);
                }
            }
            scrollMaxPosition.x=scrollChatPosition.x;
            // Records the largest vertical scroll offset reached so far.
            scrollMaxPosition.y = Mathf.Max(scrollChatPosition.y,scrollMaxPosition.y);
            GUILayout.EndScrollView();
            GUILayout.EndArea();

            DrawGUI_UserChatTypeInField(position, typeInRectHeight, null);
        }

        /// <summary>
        /// 绘制顶部选项卡
        /// </summary>
        /// <param name="position"></param>
        public void DrawGUITopRect(Rect position)
        {
            GUILayout.BeginArea(position);
            GUILayout.BeginHorizontal();
            if (GUILayout.RepeatButton("API", GUILayout.Height(position.height)))
            {
                settingType = SettingPanelClassify.Api;
            }
            if (GUILayout.RepeatButton("Chat", GUILayout.Height(position.height)))
            {
                settingType = SettingPanelClassify.Chat;
            }
            GUILayout.FlexibleSpace();
            if (GUILayout.Button("Help", GUILayout.Height(position.height)))
            {
                settingType = SettingPanelClassify.None;
            }
            GUILayout.EndHorizontal();
            GUILayout.EndArea();
        }
        /// <summary>
        /// 绘制设置面板
        /// </summary>
        public void DrawGUISettingRect(Rect position)
        {
            if (settingType == SettingPanelClassify.None)
            {
                return;
            }

            Styles.Draw(position, DarkBackgroundGUIStyle);
            GUILayout.BeginArea(position);

            scrollSettingPosition = GUILayout.BeginScrollView(scrollSettingPosition);
            GUILayout.BeginVertical();
            switch (settingType)
            {
                case SettingPanelClassify.Api:
                    chatApi_DeepSeek.apiKey = LayoutStringField("Key", chatApi_DeepSeek.apiKey);
                    chatApi_DeepSeek.apiUrl = LayoutStringField("Uri", chatApi_DeepSeek.apiUrl);
                    break;
                case SettingPanelClassify.Chat:
                    autoAskChatError = LayoutBoolField("自动询问错误信息", autoAskChatError);
                    break;
                default:
                    GUILayout.Label("<size=28>None Element</size>");
                    break;
            }
            GUILayout.EndVertical();
            GUILayout.EndScrollView();

            GUILayout.EndArea();

        }

        /// <summary>
        /// Greys out and empties the input while a reply is pending; that is how sent text gets
        /// cleared, since both send paths set waitChatResponse before returning.
        /// </summary>
        private void DrawGUI_UserChatTypeInField(Rect position, float rectHeight,Action<string> userSay)
        {
            GUI.enabled = !waitChatResponse;
            if (waitChatResponse)
            {
                typeInChatContentString = "";
            }
            chatTypeInBorderRect = Rect.MinMaxRect(position.xMin, position.yMax - rectHeight, position.xMax, position.yMax);
            // Inset 5 pixels, with the bottom 30 pixels of the border reserved for the button row.
            chatTypeInRect = Rect.MinMaxRect(chatTypeInBorderRect.xMin + 5, chatTypeInBorderRect.yMin + 5, chatTypeInBorderRect.xMax - 5, chatTypeInBorderRect.yMax - 5 - userEnterButtonHeight - 5);
            GUI.color = Color.white;
            GUILayout.BeginArea(chatTypeInRect);
            typeInChatContentString = GUILayout.TextArea(typeInChatContentString, EditorStyles.textArea, GUILayout.MaxHeight(chatTypeInRect.height));
            GUILayout.EndArea();

            // The button spans from 70 to 5 pixels left of the border's right edge and from 25 to
            // 5 pixels above its bottom, which gives a 65 by 20 button.
            if (GUI.Button(Rect.MinMaxRect(chatTypeInRect.xMax - userEnterButtonWidth - 5, chatTypeInRect.yMax + 5, chatTypeInBorderRect.xMax - 5, chatTypeInBorderRect.yMax - 5), "发送"))
            {
                SendMessage(typeInChatContentString);
                userSay?.Invoke(typeInChatContentString);
            }

            GUI.enabled = true;
        }

        /// <summary>
        /// Ensures a session exists, records the text as a user message, then starts the streaming
        /// or single-response request depending on EnableStreamChat. Both return at once and the
        /// reply arrives later on a background task.
        /// </summary>
        private void SendMessage(string content)
        {
            GetChatSystem();
            if (myChatMessage is null)
            {
                myChatMessage = chatSystem.ChatContent.AddNewChat(ChatRole.user, content);
            }
            else
            {
                myChatMessage.content += content;
            }

            if (EnableStreamChat)
            {
                SendStreamMessageAndWaitForRequest(chatSystem, myChatMessage);
            }
            else
            {
                SendMessageAndWaitForRequest(chatSystem, myChatMessage);
            }
            myChatMessage = null;
            stayBottom = true;
        }

        /// <summary>
        /// The left-side box loses CHATBOX_SIDE_MARGIN on its right and the right-side box loses it
        /// on its left. For a parent from 0 to 400, a left box spans 0 to 350 and a right box spans
        /// 50 to 400.
        /// </summary>
        private Rect MakeChatBoxRect(Rect parentRect, float yOffset, float height, bool isLeft)
        {
            return Rect.MinMaxRect(isLeft ? parentRect.xMin : parentRect.xMin + CHATBOX_SIDE_MARGIN, parentRect.yMin + yOffset,
                isLeft ? parentRect.xMax - CHATBOX_SIDE_MARGIN : parentRect.xMax, parentRect.yMin + yOffset + height);
        }

        /// <summary>
        /// 创建新会话
        /// </summary>
        private void CreateNewChatSystem()
        {
            // Every new session starts with a system-role message that goes out as the first
            // context entry.
            chatSystem = new ChatSystem(typeInChatContentString);
            chatSystem.ChatContent.AddNewChat(ChatRole.system, "你是主人的猫娘伙伴，会回答中使用可爱的语气词，颜文字，emoji符号表达情感，同时也是一名可靠的unity协作助手。");
        }
        /// <summary>
        /// 取或获取一个会话
        /// </summary>
        private ChatSystem GetChatSystem()
        {
            // Lazily creates the session, so callers can rely on chatSystem being non-null
            // afterwards.
            if (chatSystem is null)
            {
                CreateNewChatSystem();
                return chatSystem;
            }
            else
            {
                return chatSystem;
            }
        }

        /// <summary>
        /// 发送消息并等待响应
        /// </summary>
        /// <param name="chatMessage">此次发送的消息</param>
        private void SendMessageAndWaitForRequest(ChatSystem chatSystem, ChatSystem.ChatMessage chatMessage)
        {
            // Flags are set before Task.Run so the input locks on the very next frame, before the
            // task has started.
            waitChatResponse = true;
            stayBottom = true;
            Task.Run(async () =>
            {
                try
                {
                    // The context is taken from the history around the new message, limited by
                    // chatLinkCount, and only choice 0 of the response is stored.
                    var messageLink = chatSystem.ChatContent.GetChatsLink(chatMessage, chatLinkCount, true);
                    var responseBody = await chatApi_DeepSeek.CallChat(new ChatApi_DeepSeek.RequestBody(messageLink));
                    chatSystem.ChatContent.AddNewChat(ChatRole.deepseek, responseBody.GetChoiceContent(0));
                }
                catch (Exception ex)
                {
                    chatError = ex;
                    Debug.LogError($"当前对话发生错误\n{ex}");
                    // The error entry has the error role, which the chat view shows like a reply,
                    // and auto-sending of logs is turned off so failures do not loop back as new
                    // questions.
                    chatSystem.ChatContent.AddNewChat(ChatRole.error, "当前对话无法响应，可能的原因：网络连接失败；API欠费；用户输入内容超出范围；用户发言不当或其他原因，请查阅手册后再试（自动回复已关闭）\n"+chatError.Message);
                    autoAskChatError = false;
                }
                finally
                {
                    // This path sets needRepaint but does not save; the reply is written to disk
                    // only on disable.
                    waitChatResponse = false;
                    stayBottom = false;
                    needRepaint = true;
                }
            });

        }
        /// <summary>
        /// 发送消息并等待响应
        /// </summary>
        /// <param name="chatMessage">此次发送的消息</param>
        private void SendStreamMessageAndWaitForRequest(ChatSystem chatSystem, ChatSystem.ChatMessage chatMessage)
        {
            waitChatResponse = true;
            Task.Run(async () =>
            {
                // An empty assistant message is added before the request so each chunk has a
                // target that the view already lists.
                var message=chatSystem.ChatContent.AddNewChat(ChatRole.deepseek, "");
                try
                {
                    var messageLink = chatSystem.ChatContent.GetChatsLink(chatMessage, chatLinkCount, true);
                    await chatApi_DeepSeek.CallChatStream(new ChatApi_DeepSeek.RequestBody(messageLink), (chunk) =>
                    {
                        // Each chunk replaces the whole content with the text it carries, then
                        // flags a repaint so Update redraws.
                        message.content=chunk.GetMessageContent(0);
                        needRepaint = true;
                    });
                }
                catch (Exception ex)
                {
                    chatError = ex;
                    Debug.LogError($"当前流式对话发生错误\n{ex}");
                    // On failure the placeholder reply becomes an error entry holding the error
                    // text, including the message and stack trace.
                    message.role = ChatRole.error;
                    message.content = "当前流式对话无法响应，可能的原因：网络连接失败；API欠费；用户输入内容超出范围；用户发言不当或其他原因，请查阅手册后再试（自动回复已关闭）\n" + ex.Message+"\n"+ex.StackTrace;
                    autoAskChatError = false;
                }
                finally
                {
                    waitChatResponse = false;
                    stayBottom = false;
                    // The history is saved after each streamed exchange, whether it succeeded or
                    // failed.
                    SaveChatFile();
                }
            });

        }

        /// <summary>
        /// 保存聊天记录
        /// </summary>
        private void SaveChatFile()
        {
            // Serializes the whole session in binary form to the path that
            // MacroFile.GetProjectDirectory builds from GetFileName.
            SaveObjectFile(GetFileName(), chatSystem);
        }
        /// <summary>
        /// 加载聊天记录
        /// </summary>
        private void LoadChatFile()
        {
            // Leaves chatSystem at default, which is null, when the file is absent, so OnEnable
            // then creates a new session.
            LoadObjectFile(GetFileName(), out chatSystem);
        }

        public static void SaveFile(string fileName, string context)
        {
            MacroFile.WirteFile(MacroFile.GetProjectDirectory(fileName), context);
        }

        public static void SaveObjectFile(string fileName, object context)
        {
            MacroFile.SaveObjectBin(context, MacroFile.GetProjectDirectory(fileName));
        }

        /// <summary>
        /// Returns false and an empty string when the file is absent, instead of reading.
        /// </summary>
        public static bool LoadFile(string fileName, out string context)
        {
            var realFileName = MacroFile.GetProjectDirectory(fileName);
            if (MacroFile.FileExists(realFileName))
            {
                context = MacroFile.ReadFile(realFileName);
                return true;
            }
            else
            {
                context = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// Resolves the project path twice, once for the existence check and once for the read, and
        /// returns false with default(T) when the file is absent.
        /// </summary>
        public static bool LoadObjectFile<T>(string fileName, out T context)
        {
            if (MacroFile.FileExists(MacroFile.GetProjectDirectory(fileName)))
            {
                context = MacroFile.ReadObjectBin<T>(MacroFile.GetProjectDirectory(fileName));
                return true;
            }
            else
            {
                context = default;
                return false;
            }
        }

        /// <summary>
        /// A fixed name, so all windows share one history file resolved against the project
        /// directory.
        /// </summary>
        public static string GetFileName()
        {
            return "RalneviaAILog.chat";
        }
    }

}

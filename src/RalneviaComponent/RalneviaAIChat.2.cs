/*
 * Runs a chat conversation inside a Unity editor window. Text typed in the bottom box is appended
 * to a ChatSystem history as a user message, and a background task sends the last chatLinkCount
 * linked messages through ChatApi_DeepSeek, then adds the assistant reply either streamed piece by
 * piece or in one block. OnEnable loads the history from a JSON file in the project directory, or
 * creates a new one seeded with a system prompt; OnDisable and each finished stream save it back.
 * OnGUI rebuilds the layout on every event: a top tab bar, an optional settings panel that pushes
 * the chat area down, the scrolled message list and the input box. The background tasks talk to
 * the UI only through fields: waitChatResponse disables input while a reply is pending, and
 * needRepaint makes Update call Repaint.
 */
using System;
using UnityEditor;
using UnityEngine;
using System.Threading.Tasks;
using RalneviaLibrary.Runtime.AI.Chat;
using RalneviaLibrary.Runtime.MacroLibrary;
using NorreTor.MacroLibrary;
using NorreTor.Design;

namespace NorreTor.RalneviaComponent
{
    class RalneviaAIChat : EditorWindow
    {
        /// <summary>
        /// Set by ShowWindow; while it is non-null, the menu item only shows the existing instance
        /// instead of calling GetWindow again.
        /// </summary>
        private static RalneviaAIChat Window = null;
        /// <summary>
        /// Loaded or created in OnEnable and written as JSON under the name from GetFileName by
        /// SaveChatFile.
        /// </summary>
        public ChatSystem chatSystem = null;
        /// <summary>
        /// Recreated on every OnEnable, so the key and URL typed in the API panel live only on this
        /// instance.
        /// </summary>
        public ChatApi_DeepSeek chatApi_DeepSeek = null;
        /// <summary>
        /// Last exception caught by a send task; it is written from the background thread.
        /// </summary>
        public Exception chatError = null;
        /// <summary>
        /// Passed to GetChatsLink as the number of history messages to include in each request.
        /// </summary>
        public int chatLinkCount = 8;
        /// <summary>
        /// SendMessage uses this to choose between the streaming and the single-response request.
        /// </summary>
        public bool EnableStreamChat = true;
        /// <summary>
        /// Bound to the input TextArea, cleared on every draw while a reply is pending, and also
        /// passed to the ChatSystem constructor in CreateNewChatSystem.
        /// </summary>
        public string typeInChatContentString;
        /// <summary>
        /// The main canvas starts at TAB_HEIGHT + SIDE_MARGIN, so with these values the dark
        /// background begins at y = 26.
        /// </summary>
        private const int TAB_HEIGHT = 21;
        private const int TOP_MARGIN = 5;
        private const int BOTTOM_MARGIN = 5;
        private const int SIDE_MARGIN = 5;
        private const int CHATBOX_SIDE_MARGIN = 50;
        private const int CHATBOX_BOTTOM_MARGIN = 50;
        private const float userEnterButtonHeight = 20;
        private const float userEnterButtonWidth = 60;
        private const float settingViewHeight = 200;
        private const float scrollBarWidth = 20;
        /// <summary>
        /// Starting at float.MaxValue opens the list scrolled to the bottom, because
        /// BeginScrollView clamps the offset to the content height.
        /// </summary>
        private Vector2 scrollChatPosition = new Vector2(0, float.MaxValue);
        /// <summary>
        /// User message being sent; it is null on entry to SendMessage, which resets it to null
        /// after dispatch.
        /// </summary>
        private ChatSystem.ChatMessage myChatMessage = null;
        private Vector2 scrollSettingPosition = new Vector2();
        /// <summary>
        /// Keeps the largest vertical scroll offset reached, updated after each message-list draw.
        /// </summary>
        private Vector2 scrollMaxPosition = new Vector2();
        private bool autoAskChatError = false;
        /// <summary>
        /// While true, Update pushes the scroll offset down on each repaint tick; SendMessage sets
        /// it and the send tasks clear it when a reply finishes.
        /// </summary>
        private bool stayBottom = true;
        private static Event userInputEvent = null;
        private static Rect mainCanvasRect = new Rect();
        private static Rect chatContentRect = new Rect();
        private static Rect chatTopRect = new Rect();
        private static Rect chatSettingRect = new Rect();
        /// <summary>
        /// True from the start of a send until its task's finally block; it greys out the input box
        /// and the send button.
        /// </summary>
        private bool waitChatResponse = false;
        /// <summary>
        /// None hides the settings panel; Api or Chat shows it and moves the chat area down by
        /// settingViewHeight.
        /// </summary>
        private SettingPanelClassify settingType = SettingPanelClassify.None;
        /// <summary>
        /// Height of the input box at the bottom of the content area; the message list ends 5 px
        /// above it.
        /// </summary>
        private static float typeInRectHeight = 120;
        /// <summary>
        /// Used both as the role-label height and as the gap after each message.
        /// </summary>
        private static float chatBoxMargin = 20;
        private static GUIStyle DarkBackgroundGUIStyle = null;
        private static GUIStyle NormalBackgroundGUIStyle = null;
        private static GUIStyle TypeInGUIStyle = null;
        private static GUIStyle TextAreaStyle = null;
        private static Texture2D DeepseekIcon_s = null;
        private static Texture2D SettingsIcon = null;
        private static GUIContent SettingsIconGUIContent = null;
        /// <summary>
        /// Static so the background send tasks can raise it; Update polls it.
        /// </summary>
        private static bool needRepaint = false;
        private Rect chatTypeInBorderRect = new Rect();
        private Rect chatTypeInRect = new Rect();
        /// <summary>
        /// Hex colours used inside rich-text tags; the title label appends "90" as an alpha byte.
        /// </summary>
        private static string userRoleColor = "#ffffff";
        private static string deepseekColor = "#4f6bfd";
        public enum SettingPanelClassify
        {
            None,
            Api,
            Chat,
        }

        /// <summary>
        /// Each background style copies the built-in "ShurikenEffectBg" style and swaps in a solid
        /// texture, so they differ only in shade (0.1, 0.3 and 0.15 grey); TypeInGUIStyle also
        /// turns on rich text.
        /// </summary>
        private void InitStyle()
        {
            //防止资产重载时style丢失
            {
                DarkBackgroundGUIStyle = new GUIStyle("ShurikenEffectBg")
                {
                    normal = new GUIStyleState()
                    {
                        background = MacroGUIEditor.CreateSolidTexture(new Color(0.1f, 0.1f, 0.1f)),
                        textColor = new Color(0.8f, 0.8f, 0.8f)
                    },
                    border = new RectOffset(2, 2, 2, 2)
                };
            }

            {
                NormalBackgroundGUIStyle = new GUIStyle("ShurikenEffectBg")
                {
                    normal = new GUIStyleState()
                    {
                        background = MacroGUIEditor.CreateSolidTexture(new Color(0.3f, 0.3f, 0.3f)),
                        textColor = new Color(0.8f, 0.8f, 0.8f)
                    },
                    border = new RectOffset(2, 2, 2, 2)
                };

            }

            {
                TypeInGUIStyle = new GUIStyle("ShurikenEffectBg")
                {
                    normal = new GUIStyleState()
                    {
                        background = MacroGUIEditor.CreateSolidTexture(new Color(0.15f, 0.15f, 0.15f)),
                        textColor = new Color(0.8f, 0.8f, 0.8f),

                    },
                    border = new RectOffset(2, 2, 2, 2),
                    margin = new RectOffset(2, 2, 2, 2),
                    padding = new RectOffset(2, 2, 2, 2),
                    overflow = new RectOffset(2, 2, 2, 2),
                    richText = true

                };
            }
            {
                TextAreaStyle = new GUIStyle("TextArea")
                {
                    wordWrap = true
                };
            }

            // Resources.Load looks under a Resources folder and returns null when the asset is
            // absent.
            DeepseekIcon_s = Resources.Load<Texture2D>("Icons/myIcon");
            // Loaded from a fixed asset path; when it is missing, an error is logged and
            // SettingsIconGUIContent keeps its previous value.
            SettingsIcon = AssetDatabase.LoadAssetAtPath<Texture2D>("Assets/Editor/Icons/SettingsIcon.png");
            if (SettingsIcon != null)
            {
                SettingsIconGUIContent = new GUIContent(SettingsIcon);
            }
            else
            {
                Debug.LogError("贴图不存在");
            }

        }


        // 添加菜单项
        [MenuItem("Window/Ralnevia AI")]
        static void ShowWindow()
        {
            if (Window != null)
            {
                Window.Show();
                return;
            }


            // GetWindow creates or focuses the window; the minimum size keeps the 200 px settings
            // panel and the 120 px input box from overlapping.
            Window = EditorWindow.GetWindow<RalneviaAIChat>("Ralnevia AIChat");
            Window.minSize = new Vector2(600, 600);
        }

        // 在脚本重新加载后初始化窗口
        [InitializeOnLoadMethod]
        static void OnLoad()
        {

        }

        /// <summary>
        /// Styles are built first because OnGUI uses them. The history is loaded only when none is
        /// held yet, and a fresh one is created if loading yields nothing. The log subscription
        /// here must stay paired with the unsubscription in OnDisable, or handlers stack up across
        /// reloads.
        /// </summary>
        private void OnEnable()
        {
            InitStyle();
            chatApi_DeepSeek = new ChatApi_DeepSeek();
            if (chatSystem == null)
            {
                LoadChatFile();
                if (chatSystem == null)
                {
                    CreateNewChatSystem();
                }

            }
            myChatMessage = null;
            Application.logMessageReceived += HandleLog;
        }
        private void OnDisable()
        {
            // Saving is skipped when there is no history, so a null object is never serialized.
            if (chatSystem is not null)
            {
                SaveChatFile();
            }
            myChatMessage = null;
            Application.logMessageReceived -= HandleLog;
        }

        private static float lastUpdateTime = -1;
        private float autoDeclineRate = 10f;
        /// <summary>
        /// Runs on editor ticks. While needRepaint is set, it repaints and, if stayBottom is true,
        /// moves the scroll offset down by autoDeclineRate (10 px) per tick; the next draw clamps
        /// any overshoot.
        /// </summary>
        private void Update()
        {
            float curUpdateTime = Time.realtimeSinceStartup;
            float spaceUpdateTime = curUpdateTime - lastUpdateTime;
            lastUpdateTime = curUpdateTime;
            if (needRepaint)
            {
                Repaint();
                if (stayBottom)
                {
                    scrollChatPosition.y += autoDeclineRate;
                }
            }

        }
        private Vector2 shadowLabelOffset = new Vector2(5, 5);
        void OnGUI()
        {
            // 在这里绘制编辑器窗口的 UI


            userInputEvent = Event.current;

            GUI.color = Color.white;
            GUI.backgroundColor = Color.white;
            GUI.skin.label.richText = true;

            // True when no settings panel is open, in which case the chat area is not shifted
            // down.
            bool isTypeSetting = settingType == SettingPanelClassify.None;

            // Example: a 600×600 window gives a canvas from (5, 26) to (595, 595).
            mainCanvasRect = Rect.MinMaxRect(
                SIDE_MARGIN,
                TAB_HEIGHT + SIDE_MARGIN,
                position.width - SIDE_MARGIN,
                position.height - SIDE_MARGIN);


            // Draw View
            {

                Styles.Draw(mainCanvasRect, DarkBackgroundGUIStyle);

                //顶部标签位置
                chatTopRect = Rect.MinMaxRect(
                    SIDE_MARGIN,
                    SIDE_MARGIN,
                    position.width - SIDE_MARGIN,
                    TAB_HEIGHT);
                DrawGUITopRect(chatTopRect);

                //内容渲染区
                chatContentRect = Rect.MinMaxRect(
                    mainCanvasRect.xMin + BOTTOM_MARGIN - 1,
                    mainCanvasRect.yMin + BOTTOM_MARGIN - 1 + (isTypeSetting ? 0 : settingViewHeight),
                    mainCanvasRect.xMax - BOTTOM_MARGIN + 1,
                    mainCanvasRect.yMax - BOTTOM_MARGIN + 1);
                // With no panel, the content top is 26 + 5 − 1 = 30; with a panel open, it is 230,
                // which sits directly under the panel.
                DrawGUIChatContentRect(chatContentRect, chatSystem);

                //设置栏显示区域
                chatSettingRect = Rect.MinMaxRect(
                    mainCanvasRect.xMin,
                    mainCanvasRect.yMin,
                    mainCanvasRect.xMax - 16,
                      mainCanvasRect.yMin + settingViewHeight);

                DrawGUISettingRect(chatSettingRect);

                // Draws the title over the content area, with a dark copy offset by (5, 5) as its
                // shadow.
                MacroGUILayout.LayoutShadowLabel(chatContentRect, shadowLabelOffset, $"<b><size=42><color={userRoleColor}90>Ralnevia AIChat</color> <color={deepseekColor}90>Deepseek</color></size></b>", "<b><size=42><color=#00000080>Ralnevia AIChat</color> <color=#00000080>Deepseek</color></size></b>");
            }
        }

        void HandleLog(string logString, string stackTrace, LogType type)
        {
            switch (type)
            {
                case LogType.Error:
                    break;
                case LogType.Assert:
                    break;
                case LogType.Warning:
                    break;
                case LogType.Log:
                    break;
                case LogType.Exception:
                    break;
            }
        }

        /// <summary>
        /// Lists user messages right-aligned and assistant messages in the assistant colour; every
        /// other role, such as system and error, is skipped. The input box is then drawn in the
        /// bottom of the same rect.
        /// </summary>
        public void DrawGUIChatContentRect(Rect position, ChatSystem chatSystem)
        {


            //内容体
            Rect chatRect = Rect.MinMaxRect(
                position.xMin,
                position.yMin,
                position.xMax,
                position.yMax - typeInRectHeight - 5f);

            GUILayout.BeginArea(chatRect);

            scrollChatPosition = GUILayout.BeginScrollView(scrollChatPosition, false, true);

            {///渲染所有对话
                // The send tasks add to the history under the same lock.
                lock (chatSystem.ChatContent)
                {
                    foreach (var item in chatSystem.ChatContent)
                    {
                        string mes = "<b><size=18>" + chatSystem.GetRoleName(item.role);

                        switch (item.role)
                        {
                            case ChatSystem.ChatRole.user:
                                MacroGUILayout.LayoutRightLabel(mes, GUILayout.Height(chatBoxMargin));
                                break;
                            case ChatSystem.ChatRole.assistant:
                                GUILayout.Label($"<color={deepseekColor}>" + mes, GUILayout.Height(chatBoxMargin));
                                break;
                            default:
                                // continue skips the text field and spacing, so skipped roles take
                                // no space.
                                continue;
                        }

                        // Width is reduced by scrollBarWidth so long text does not run under the
                        // always-shown vertical scroll bar.
                        GUILayout.TextField(item.content, GUILayout.ExpandHeight(true), GUILayout.MaxWidth(chatRect.width - scrollBarWidth));
                        GUILayout.Space(chatBoxMargin);
                    }
                }
                scrollMaxPosition.x = scrollChatPosition.x;
                // Only ever increases, so it holds the deepest scroll offset reached.
                scrollMaxPosition.y = Mathf.Max(scrollChatPosition.y, scrollMaxPosition.y);
            }
            GUILayout.EndScrollView();

            GUILayout.EndArea();

            DrawGUI_UserChatTypeInField(position, typeInRectHeight, null);
        }


        /// <summary>
        /// RepeatButton is true only while it is held, which is enough to switch the panel; Help
        /// sets None and closes it.
        /// </summary>
        public void DrawGUITopRect(Rect position)
        {
            //设置区域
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

        public void DrawGUISettingRect(Rect position)
        {
            // With no panel selected, nothing is drawn and no layout area is opened.
            if (settingType == SettingPanelClassify.None)
                return;
            Styles.Draw(position, DarkBackgroundGUIStyle);

            GUILayout.BeginArea(position);

            scrollSettingPosition = GUILayout.BeginScrollView(scrollSettingPosition);

            //主体内容
            {
                GUILayout.BeginVertical();

                switch (settingType)
                {
                    case SettingPanelClassify.Api:
                        // Edits write straight into the API object, so the next request uses them.
                        chatApi_DeepSeek.apiKey = MacroGUILayout.LayoutStringField("Key", chatApi_DeepSeek.apiKey);
                        chatApi_DeepSeek.apiUrl = MacroGUILayout.LayoutStringField("Uri", chatApi_DeepSeek.apiUrl);
                        break;
                    case SettingPanelClassify.Chat:
                        autoAskChatError = MacroGUILayout.LayoutBoolField("自动询问错误信息", autoAskChatError);
                        break;

                    default:
                        // None returns early above, so this branch runs only for a value outside
                        // the three named members.
                        GUILayout.Label("<size=28>None Element</size>");
                        break;
                }

                GUILayout.EndVertical();
            }


            GUILayout.EndScrollView();

            GUILayout.EndArea();
        }


        /// <summary>
        /// 输入框内容
        /// </summary>
        /// <param name="position"></param>
        /// <param name="rectHeight"></param>
        private void DrawGUI_UserChatTypeInField(Rect position, float rectHeight, Action<string> userSay)
        {
            // Disables the input controls during a wait; GUI.enabled is set back to true at the
            // end so controls drawn later are not greyed.
            GUI.enabled = !waitChatResponse;
            if (waitChatResponse)
            {
                typeInChatContentString = "";
            }
            chatTypeInBorderRect = Rect.MinMaxRect(
                   position.xMin,
                   position.yMax - rectHeight,
                   position.xMax,
                   position.yMax);

            // Example with rectHeight 120: the text area gets 120 − 5 − 5 − 20 − 5 = 85 px,
            // leaving a row for the button.
            chatTypeInRect = Rect.MinMaxRect(
                chatTypeInBorderRect.xMin + 5,
                chatTypeInBorderRect.yMin + 5,
                chatTypeInBorderRect.xMax - 5,
                chatTypeInBorderRect.yMax - 5 - userEnterButtonHeight - 5);

            GUI.color = Color.white;
            GUILayout.BeginArea(chatTypeInRect);
            typeInChatContentString = GUILayout.TextArea(typeInChatContentString, EditorStyles.textArea, GUILayout.MaxHeight(chatTypeInRect.height));

            GUILayout.EndArea();

            // The button spans 65 px from the text area's right edge minus 65 to the border minus
            // 5, and 20 px from 5 below the text area to 5 above the border.
            if (GUI.Button(Rect.MinMaxRect(chatTypeInRect.xMax - userEnterButtonWidth - 5, chatTypeInRect.yMax + 5, chatTypeInBorderRect.xMax - 5, chatTypeInBorderRect.yMax - 5), "发送"))
            {
                // The message is dispatched first; then the optional userSay callback gets the
                // same text.
                SendMessage(typeInChatContentString);

                if (userSay is not null)
                {
                    userSay(typeInChatContentString);
                }
            }
            GUI.enabled = true;
        }

        /// <summary>
        /// GetChatSystem guarantees a history exists. Because myChatMessage is null on entry, each
        /// send adds a new user message; it is reset afterwards so the next send starts fresh.
        /// </summary>
        private void SendMessage(string content)
        {
            //发送对话，需要询问系统

            GetChatSystem();
            if (myChatMessage == null)
            {
                myChatMessage = chatSystem.ChatContent.AddNewChat(ChatSystem.ChatRole.user, content);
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
        /// Example: a parent rect from x 0 to 400, yOffset 10, height 30 gives (0, 10) to (350, 40)
        /// on the left and (50, 10) to (400, 40) on the right.
        /// </summary>
        private Rect MakeChatBoxRect(Rect parentRect, float yOffset, float height, bool isLeft)
        {
            return Rect.MinMaxRect(
                              isLeft ? parentRect.xMin : parentRect.xMin + CHATBOX_SIDE_MARGIN,
                  parentRect.yMin + yOffset,
                  isLeft ? parentRect.xMax - CHATBOX_SIDE_MARGIN : parentRect.xMax,
                  parentRect.yMin + yOffset + height
              );
        }


        /// <summary>
        /// The system message is added first, so it heads the history that later requests draw
        /// from.
        /// </summary>
        private void CreateNewChatSystem()
        {

            var chatSystem = new ChatSystem(typeInChatContentString);
            chatSystem.ChatContent.AddNewChat(ChatSystem.ChatRole.system, "你是主人的猫娘伙伴，会回答中使用可爱的语气词，颜文字，emoji符号表达情感，同时也是一名可靠的unity协作助手。");
            this.chatSystem = chatSystem;
        }

        private ChatSystem GetChatSystem()
        {
            if (chatSystem == null)
            {
                CreateNewChatSystem();
            }
            return chatSystem;
        }

        /// <summary>
        /// Flags are set before the task starts, so the next OnGUI already disables input. A
        /// failure is logged and added as an error-role message, which the list does not display.
        /// finally clears the wait, stops auto-scroll and requests a repaint; this path does not
        /// save the file.
        /// </summary>
        private void SendMessageAndWaitForRequest(ChatSystem chatSystem, ChatSystem.ChatMessage chatMessage)
        {

            waitChatResponse = true;
            stayBottom = true;
            Task.Run(async () =>
            {
                try
                {
                    //获取历史记录
                    var chatHistory = chatSystem.ChatContent.GetChatsLink(chatMessage, chatLinkCount);

                    //发送并等待响应
                    ChatApi_DeepSeek.ResponseBody result = await chatApi_DeepSeek.CallChat(new ChatApi_DeepSeek.RequestBody(chatHistory));

                    //处理响应
                    chatSystem.ChatContent.AddNewChat(ChatSystem.ChatRole.assistant, result.GetChoiceContent(0));
                }
                catch (Exception ex)
                {
                    chatError = ex;
                    Debug.LogError($"当前对话发生错误\n{ex}");
                    chatSystem.ChatContent.AddNewChat(ChatSystem.ChatRole.error, "当前对话无法响应，可能的原因：网络连接失败；用户输入内容超出范围；用户发言不当或其他原因，请查阅手册后再试\n" + chatError.Message);
                }
                finally
                {
                    waitChatResponse = false;
                    stayBottom = false;
                    needRepaint = true;
                }
            });
        }
        /// <summary>
        /// An empty assistant message is added inside the task before the history is gathered. Each
        /// stream callback replaces its content, rather than appending, and requests a repaint. On
        /// failure the same message gets the error text and stack trace, and finally saves the
        /// history whether the request succeeded or not.
        /// </summary>
        private void SendStreamMessageAndWaitForRequest(ChatSystem chatSystem, ChatSystem.ChatMessage chatMessage)
        {

            waitChatResponse = true;
            Task.Run(async () =>
            {
                ChatSystem.ChatMessage message = chatSystem.ChatContent.AddNewChat(ChatSystem.ChatRole.assistant, "");
                try
                {
                    //获取历史记录
                    var chatHistory = chatSystem.ChatContent.GetChatsLink(chatMessage, chatLinkCount);

                    //发送并等待响应
                    await chatApi_DeepSeek.CallChatStream(
                        new ChatApi_DeepSeek.RequestBody(chatHistory),
                        (t) =>
                        {
                            message.content = t.GetMessageContent(0);
                            needRepaint = true;
                        }
                        );


                }
                catch (Exception ex)
                {
                    chatError = ex;
                    Debug.LogError($"当前流式对话发生错误\n{ex}");
                    message.content = "当前流式对话无法响应，可能的原因：网络连接失败；用户输入内容超出范围；用户发言不当或其他原因，请查阅手册后再试\n" + ex.Message + "\n" + ex.StackTrace;
                }
                finally
                {
                    waitChatResponse = false;
                    stayBottom = false;
                    //保存聊天记录
                    SaveChatFile();
                }
            });
        }

        private void SaveChatFile()
        {
            // Serializes the whole ChatSystem to JSON at the project-directory path for
            // GetFileName.
            SaveObjectFile(GetFileName(), chatSystem);
        }
        private void LoadChatFile()
        {
            // chatSystem receives whatever ReadObjectFormJsonFile outputs; OnEnable creates a new
            // history if that is null.
            LoadObjectFile(GetFileName(), out chatSystem);
        }
        public static void SaveFile(string fileName, string context)
        {
            MacroFile.WirteFile(MacroFile.GetProjectDirectory(fileName), context);
        }

        public static void SaveObjectFile(string fileName, object context)
        {
            MacroFile.SaveObjectToJsonFile(MacroFile.GetProjectDirectory(fileName), context);
        }

        /// <summary>
        /// Returns false with an empty string when the file does not exist; otherwise it returns
        /// true with the file text.
        /// </summary>
        public static bool LoadFile(string fileName, out string context)
        {
            string filePath = MacroFile.GetProjectDirectory(fileName);
            if (MacroFile.FileExists(filePath))
            {
                context = MacroFile.ReadFile(filePath);
                return true;
            }

            context = string.Empty;
            return false;
        }
        public static bool LoadObjectFile<T>(string fileName, out T context)
        {
            return MacroFile.ReadObjectFormJsonFile(MacroFile.GetProjectDirectory(fileName), out context);
        }
        public static string GetFileName() => "RalneviaAILog.chat";



    }
}

/*
 * Holds a named conversation as an ordered list of role-tagged messages. ChatContentList appends
 * under a lock on itself and walks back from a message to build the recent history sent as
 * context, optionally led by the conversation's system message.
 */
using System;
using System.Collections.Generic;
namespace RalneviaLibrary.Runtime.AI.Chat
{
    [Serializable]
    public class ChatSystem
    {
        public enum ChatRole
        {
            user,
            system,
            deepseek,
            error,
        }

        [Serializable]
        public class ChatMessage
        {
            public ChatRole role;
            public string content;
        }

        [Serializable]
        public class ChatContentList : List<ChatMessage>
        {
            /// <summary>
            /// Returns the stored message, which can later be passed to GetChatsLink as the
            /// starting point.
            /// </summary>
            public ChatMessage AddNewChat(ChatRole role, string content)
            {
                var message = new ChatMessage { role = role, content = content };
                lock (this)
                {
                    Add(message);
                }
                return message;
            }

            /// <summary>
            /// 从该消息往回取最多 count 条（跳过 error），includeSystem 时带上首条 system
            /// </summary>
            public List<ChatMessage> GetChatsLink(ChatMessage message, int count, bool includeSystem = false)
            {
                var link = new List<ChatMessage>();
                lock (this)
                {
                    // The walk skips error and system entries, and count limits only the others;
                    // an unknown message gives index -1 and no entries. From u2 in [system, u1,
                    // a1, error, u2] with count 2, the result is [a1, u2], or [system, a1, u2]
                    // with includeSystem.
                    for (int i = IndexOf(message); i >= 0 && link.Count < count; i--)
                    {
                        if (this[i].role != ChatRole.error && this[i].role != ChatRole.system)
                        {
                            link.Insert(0, this[i]);
                        }
                    }
                    // Only the first system message is used, and it goes at the front, so the
                    // result can hold count + 1 entries.
                    var system = Find(m => m.role == ChatRole.system);
                    if (includeSystem && system != null)
                    {
                        link.Insert(0, system);
                    }
                }
                return link;
            }
        }

        public string name;
        public ChatContentList ChatContent = new ChatContentList();

        public ChatSystem(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Returns the enum name, for example user.
        /// </summary>
        public string GetRoleName(ChatRole role) => role.ToString();
    }
}

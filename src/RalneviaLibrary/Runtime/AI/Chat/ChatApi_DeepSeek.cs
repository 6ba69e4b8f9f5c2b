/*
 * Sends chat histories to a JSON chat-completions endpoint over HTTP, either as one request
 * returning the whole reply or as a streamed reply delivered chunk by chunk. RequestBody converts
 * ChatSystem messages into role and content pairs. Post serializes the body with the shared
 * MacroFile options and attaches the bearer key. CallChat and CallChatStream set the stream flag,
 * send the request, and turn a failed status into an exception carrying the status code and body.
 * Field names are serialized as written and matched case-sensitively, so they must equal the
 * endpoint's JSON keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Text.Json;
using RalneviaLibrary.Runtime.MacroLibrary;
namespace RalneviaLibrary.Runtime.AI.Chat
{
    /// <summary>
    /// OpenAI 兼容的 chat-completions 客户端
    /// </summary>
    public class ChatApi_DeepSeek
    {
        public string apiKey = "";
        public string apiUrl = "";
        /// <summary>
        /// One client is shared by all instances; the key goes on each request rather than on the
        /// client, so instances with different keys can share it.
        /// </summary>
        static readonly HttpClient http = new HttpClient();

        public class Message
        {
            public string role;
            public string content;
        }

        public class RequestBody
        {
            /// <summary>
            /// The default model name, sent with every request unless changed.
            /// </summary>
            public string model = "deepseek-chat";
            public List<Message> messages;
            public bool stream;

            public RequestBody(List<ChatSystem.ChatMessage> messages)
            {
                // Only one ChatRole member is renamed, to assistant; every other role is sent as
                // its enum name, for example user or system.
                this.messages = messages.Select(m => new Message
                {
                    role = m.role == ChatSystem.ChatRole.deepseek ? "assistant" : m.role.ToString(),
                    content = m.content,
                }).ToList();
            }
        }

        public class Choice
        {
            public Message message;
            /// <summary>
            /// message is filled in whole responses and delta in streamed chunks, matching how
            /// CallChat and CallChatStream read them.
            /// </summary>
            public Message delta;
        }

        public class ResponseBody
        {
            public List<Choice> choices;

            /// <summary>
            /// Returns the content of choice i; index 0 is the first reply.
            /// </summary>
            public string GetChoiceContent(int i) => choices[i].message.content;
        }

        public class StreamChunk
        {
            public List<Choice> choices;
            public string text;

            /// <summary>
            /// Returns text, the reply accumulated so far as CallChatStream sets it before each
            /// callback, whatever i is.
            /// </summary>
            public string GetMessageContent(int i) => text;
        }

        HttpRequestMessage Post(RequestBody body)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, apiUrl)
            {
                Content = new StringContent(JsonSerializer.Serialize(body, MacroFile.Json), Encoding.UTF8, "application/json"),
            };
            request.Headers.Add("Authorization", "Bearer " + apiKey);
            return request;
        }

        public async Task<ResponseBody> CallChat(RequestBody body)
        {
            // Forces a non-streamed reply even if the same body was used for streaming before.
            body.stream = false;
            var response = await http.SendAsync(Post(body));
            var text = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                // A failed status throws with the status code and the raw body, for example 401
                // followed by the server's error JSON.
                throw new Exception($"{(int)response.StatusCode} {text}");
            }
            return JsonSerializer.Deserialize<ResponseBody>(text, MacroFile.Json);
        }

        /// <summary>
        /// 逐块回调，块内带累计文本
        /// </summary>
        public async Task CallChatStream(RequestBody body, Action<StreamChunk> onChunk)
        {
            body.stream = true;
            // ResponseHeadersRead returns once the headers arrive, so the body can be read line by
            // line while the server is still sending.
            var response = await http.SendAsync(Post(body), HttpCompletionOption.ResponseHeadersRead);
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception($"{(int)response.StatusCode} {await response.Content.ReadAsStringAsync()}");
            }
            using var reader = new StreamReader(await response.Content.ReadAsStreamAsync());
            var all = new StringBuilder();
            string line;
            while ((line = await reader.ReadLineAsync()) != null)
            {
                // Only server-sent-event data lines carry chunks; blank lines and other fields are
                // skipped.
                if (!line.StartsWith("data:"))
                {
                    continue;
                }
                // Drops the data: prefix and the surrounding spaces; the [DONE] marker then ends
                // the stream.
                var data = line.Substring(5).Trim();
                if (data == "[DONE]")
                {
                    break;
                }
                var chunk = JsonSerializer.Deserialize<StreamChunk>(data, MacroFile.Json);
                // A chunk without a delta or content appends nothing. Deltas Hel then lo give
                // callbacks whose text is Hel, then Hello.
                all.Append(chunk.choices[0].delta?.content);
                chunk.text = all.ToString();
                onChunk(chunk);
            }
        }
    }
}

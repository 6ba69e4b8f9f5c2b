// Stand-in for the DeepSeek chat-completions service: a small local server speaking the same JSON.
// Each reply is made from the request: how many messages came and the last user message.
// Start: dotnet run --project stubs/ChatServer -- PORT KEY   (listens on http://localhost:PORT/)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace ChatServer
{
    public static class Server
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? args[0] : "5005";
            var key = args.Length > 1 ? args[1] : "sk-local";
            var listener = Start("http://localhost:" + port + "/", key);
            Console.WriteLine("chat server listening on " + listener.Prefixes.First() + " (Ctrl+C stops)");
            Task.Delay(-1).Wait();
        }

        /// <summary>
        /// Starts answering POSTs at prefix; requests must carry "Authorization: Bearer KEY".
        /// </summary>
        public static HttpListener Start(string prefix, string key)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    _ = Task.Run(() => Answer(context, key));
                }
            });
            return listener;
        }

        static void Answer(HttpListenerContext context, string key)
        {
            var response = context.Response;
            using (response)
            {
                if (context.Request.Headers["Authorization"] != "Bearer " + key)
                {
                    Write(response, 401, "application/json", "{\"error\":{\"message\":\"Authentication Fails, Your api key is invalid\",\"type\":\"authentication_error\"}}");
                    return;
                }
                using var body = JsonDocument.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
                var messages = body.RootElement.GetProperty("messages").EnumerateArray().ToList();
                var lastUser = messages.LastOrDefault(m => m.GetProperty("role").GetString() == "user");
                var lastText = lastUser.ValueKind == JsonValueKind.Undefined ? "" : lastUser.GetProperty("content").GetString();
                var reply = $"收到 {messages.Count} 条消息，最后一条：{lastText}";
                bool stream = body.RootElement.TryGetProperty("stream", out var s) && s.GetBoolean();
                if (!stream)
                {
                    // This completion has only id, object and choices; the real service also
                    // returns model, created and usage, and acts on the model and sampling fields
                    // this stub never reads.
                    var completion = new
                    {
                        id = "local",
                        @object = "chat.completion",
                        choices = new[] { new { index = 0, message = new { role = "assistant", content = reply }, finish_reason = "stop" } },
                    };
                    Write(response, 200, "application/json", JsonSerializer.Serialize(completion));
                    return;
                }
                // All chunks are built and written at once, split at spaces, and none sends a role
                // or a finish_reason, whereas the real stream delivers chunks as they are
                // generated and ends its content with a finish_reason.
                var sse = new StringBuilder();
                var words = reply.Split(' ');
                for (int i = 0; i < words.Length; i++)
                {
                    var chunk = new
                    {
                        id = "local",
                        @object = "chat.completion.chunk",
                        choices = new[] { new { index = 0, delta = new { content = (i == 0 ? "" : " ") + words[i] } } },
                    };
                    sse.Append("data: ").Append(JsonSerializer.Serialize(chunk)).Append("\n\n");
                }
                sse.Append("data: [DONE]\n\n");
                Write(response, 200, "text/event-stream", sse.ToString());
            }
        }

        static void Write(HttpListenerResponse response, int status, string type, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = type;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}

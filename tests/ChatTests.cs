/*
 * Starts a local chat server on a free loopback port and drives the editor's chat window through
 * EditorRun commands, then checks the printed GUI text for the reply, the carried history, the log
 * file and the error entry. The static constructor fixes the endpoint once for the whole class.
 * Each Send call reopens the window, fills in the key and URL on the API tab, and then posts each
 * text in turn.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

public class ChatTests
{
    /// <summary>
    /// The completions endpoint on the probed port, built once in the static constructor and typed
    /// into the URL field by every Send.
    /// </summary>
    static readonly string Uri;

    static ChatTests()
    {
        // Binding to port 0 makes the OS pick a free port; the probe is stopped at once so that
        // the chat server can bind that same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        ChatServer.Server.Start($"http://localhost:{port}/", "sk-test");
        Uri = $"http://localhost:{port}/chat/completions";
    }

    // The Key field is the textfield after its label; the input box comes just before it.
    static int KeyField() => int.Parse(Regex.Match(EditorRun.Run("menu RalneviaLibrary/Ralnevia AI Chat", "click API", "gui"), @"label Key\ntextfield #(\d+)").Groups[1].Value);

    /// <summary>
    /// The URL field is k+1, and message i is typed into k-1+2i: with k = 5 the first text goes to
    /// #4 and the second to #6, since each exchange adds a message field and a reply field ahead of
    /// the input.
    /// </summary>
    static string Send(string key, params string[] texts)
    {
        int k = KeyField();
        var commands = new[] { "menu RalneviaLibrary/Ralnevia AI Chat", "click API", "gui", $"type #{k} {key}", $"type #{k + 1} {Uri}", "gui", "click Chat" }.ToList();
        for (int i = 0; i < texts.Length; i++)
        {
            // The wait gives the server time to answer before the second gui pass prints the
            // reply.
            commands.AddRange(new[] { $"type #{k - 1 + 2 * i} {texts[i]}", "click 发送", "gui", "wait 2", "gui" });
        }
        return EditorRun.Run(commands.ToArray());
    }

    [Fact]
    public void ASentMessageGetsTheReplyAndTheNextOneCarriesTheHistory()
    {
        var output = Send("sk-test", "hello", "again");
        Assert.Matches(@"label <b><size=18>user\ntextfield #\d+ = hello\nlabel <color=#4f6bfd><b><size=18>deepseek\ntextfield #\d+ = 收到 \d+ 条消息，最后一条：hello", output);
        // The echoed count is at least 3 because the second request carries the first message, its
        // reply and the new message.
        Assert.True(int.Parse(Regex.Match(output, @"收到 (\d+) 条消息，最后一条：again").Groups[1].Value) >= 3);
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(EditorRun.Project, "RalneviaAILog.chat")));
    }

    [Fact]
    public void AWrongKeyShowsTheServiceErrorAsAnErrorEntry()
    {
        var output = Send("wrong", "hi");
        // The wrong key makes the server answer 401, and the window shows that text as an entry
        // labelled error.
        Assert.Matches(@"textfield #\d+ = hi\nlabel <color=#4f6bfd><b><size=18>error\ntextfield #\d+ = 当前流式对话无法响应.*\n401 .*Authentication Fails", output);
    }
}

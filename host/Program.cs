// The start: plays the Unity editor's part. Each argument is one command line; then standard input, one command a line.
using System;

namespace Host
{
    static class Program
    {
        static void Main(string[] args)
        {
            var session = new Session(Console.Out);
            foreach (var a in args)
            {
                session.Execute(a);
            }
            if (Console.IsInputRedirected || args.Length == 0)
            {
                for (string line; (line = Console.ReadLine()) != null;)
                {
                    session.Execute(line);
                }
            }
        }
    }
}

// The phone's terminal: starts the app and reads commands (help lists them) until quit or end of input.
using System;
using Android.Host;

namespace Phone
{
    public static class Program
    {
        const string Help = "commands: screen | tap <id> | item <listId> <n> [<viewId>] | type <id> <text> | enter <id> | scroll <listId> | drag <listId> <from> <to> | refresh <id> | link <url> | pick <file> | back | start | wait | quit";

        public static int Main(string[] args)
        {
            var device = new Device(resourcesRoot: args.Length > 0 ? args[0] : null) { Timeout = TimeSpan.FromSeconds(10) };
            UiThread.UnhandledException += (sender, e) => Console.WriteLine("!! the app threw: " + e);
            device.Start();
            Console.WriteLine(Help);
            Console.Write(device.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(new[] { ' ' }, line.TrimStart().StartsWith("type") ? 3 : 4, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                try
                {
                    switch (words[0])
                    {
                        case "quit":
                            return 0;
                        case "screen":
                            device.WaitIdle();
                            break;
                        case "tap":
                            device.Tap(words[1]);
                            break;
                        case "item":
                            device.TapItem(words[1], int.Parse(words[2]), words.Length > 3 ? words[3] : null);
                            break;
                        case "type":
                            device.Type(words[1], words.Length > 2 ? words[2] : string.Empty);
                            break;
                        case "enter":
                            device.Enter(words[1]);
                            break;
                        case "scroll":
                            device.Scroll(words[1]);
                            break;
                        case "drag":
                            device.Drag(words[1], int.Parse(words[2]), int.Parse(words[3]));
                            break;
                        case "refresh":
                            device.Refresh(words[1]);
                            break;
                        case "link":
                            device.OpenLink(words[1]);
                            break;
                        case "pick":
                            device.Pick(words[1]);
                            break;
                        case "start":
                            device.Start();
                            break;
                        case "back":
                            device.Back();
                            break;
                        case "wait":
                            Console.WriteLine(device.WaitIdle() ? "idle" : "still busy");
                            break;
                        default:
                            Console.WriteLine(Help);
                            continue;
                    }
                    Console.Write(device.Screen());
                }
                catch (Exception e) when (e is InvalidOperationException || e is IndexOutOfRangeException || e is FormatException)
                {
                    Console.WriteLine("?? " + e.Message);
                }
            }
            return 0;
        }
    }
}

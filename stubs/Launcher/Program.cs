// The host's part, standing in for what Android's launcher and the person holding the phone do: it
// starts the app's launcher activity (MainLauncher = true) on the Android stand-in, prints the screen,
// then turns each line typed on standard input into a tap, menu click, typed text, Back or camera view
// and runs the main looper until it is quiet. The screen is printed at start and on `screen` only.
using System;
using AndroidStandIn;

namespace Launcher
{
    public static class Program
    {
        private const string Usage = "usage: screen | tap ID | menu ID | item ID N | type ID TEXT | dialog positive|negative | back | page N | scan TEXT | wait MS | quit";

        public static void Main()
        {
            Host.Start();
            Console.WriteLine(Ui.Screen());
            // The phone keeps running while the person thinks: the looper runs until the next line comes.
            var lines = new System.Collections.Concurrent.BlockingCollection<string>();
            new System.Threading.Thread(() =>
            {
                string read;
                while ((read = Console.ReadLine()) != null)
                {
                    lines.Add(read);
                }
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();
            string line;
            while (Next(lines, out line))
            {
                string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                if (words[0] == "quit")
                {
                    break;
                }
                try
                {
                    if (!Run(words, line.Trim()))
                    {
                        Console.WriteLine(Usage);
                    }
                    Host.Idle();
                }
                catch (Exception exc)
                {
                    Console.WriteLine($"{line.Trim()}: {exc.Message}");
                }
            }
        }

        private static bool Next(System.Collections.Concurrent.BlockingCollection<string> lines, out string line)
        {
            string taken = null;
            Host.IdleUntil(() => lines.TryTake(out taken) || lines.IsCompleted, int.MaxValue);
            line = taken;
            return line != null;
        }

        private static bool Run(string[] w, string line)
        {
            string rest = w.Length > 1 ? line.Substring(w[0].Length).Trim() : null;
            switch (w[0])
            {
                case "screen" when w.Length == 1:
                    Console.WriteLine(Ui.Screen());
                    return true;
                case "tap" when w.Length == 2:
                    Ui.Tap(w[1]);
                    return true;
                case "menu" when w.Length == 2:
                    Ui.Menu(w[1]);
                    return true;
                case "item" when w.Length == 3 && int.TryParse(w[2], out int n):
                    Ui.Item(w[1], n);
                    return true;
                case "type" when w.Length == 3:
                    Ui.Type(w[1], w[2]);
                    return true;
                case "dialog" when w.Length == 2 && (w[1] == "positive" || w[1] == "negative"):
                    Ui.Dialog(w[1] == "positive");
                    return true;
                case "back" when w.Length == 1:
                    Host.Back();
                    return true;
                case "page" when w.Length == 2 && int.TryParse(w[1], out int page):
                    Ui.Page(page);
                    return true;
                case "scan" when rest != null:
                    Camera.Code = rest;
                    return true;
                case "wait" when w.Length == 2 && int.TryParse(w[1], out int ms):
                    Host.IdleUntil(() => false, ms);
                    return true;
                default:
                    return false;
            }
        }
    }
}

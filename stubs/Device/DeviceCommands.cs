// Stand-in for a user's hands on the phone: reads one command line (show [colours], tap, hold, type, pick,
// toggle, scroll, swipe, network, pull, back, quit) and does it on the device. Used by the start (standard input) and by the tests.
using System;
using System.Collections.Generic;
using System.Text;

namespace DeviceStandIn
{
    public static class DeviceCommands
    {
        /// <summary>Runs a command on Phone.Current and returns the screen after it (or what went wrong).</summary>
        public static string Run(string line) => Run(Phone.Current, line);

        public static string Run(Phone phone, string line)
        {
            var words = Split(line ?? "");
            if (words.Count == 0) return phone.Show();
            string Rest(int from) => string.Join(" ", words.GetRange(from, words.Count - from));
            try
            {
                switch (words[0].ToLowerInvariant())
                {
                    case "show" when words.Count == 1:
                        break;
                    case "show" when words.Count == 2 && words[1].ToLowerInvariant() == "colours":
                        phone.Settle();
                        return phone.Show(true);
                    case "tap" when words.Count >= 2:
                        phone.Tap(Rest(1));
                        break;
                    case "hold" when words.Count >= 2:
                        phone.Hold(Rest(1));
                        break;
                    case "type" when words.Count >= 2:
                        phone.Type(words[1], Rest(2));
                        break;
                    case "pick" when words.Count >= 3:
                        phone.Pick(words[1], Rest(2));
                        break;
                    case "scroll":
                        phone.Scroll();
                        break;
                    case "toggle" when words.Count >= 2:
                        phone.Toggle(Rest(1));
                        break;
                    case "swipe":
                        phone.Swipe(words.Count > 1 && words[1].ToLowerInvariant() == "back");
                        break;
                    case "network" when words.Count == 2 && words[1].ToLowerInvariant() is "on" or "off":
                        phone.Network = words[1].ToLowerInvariant() == "on" ? Xamarin.Essentials.NetworkAccess.Internet : Xamarin.Essentials.NetworkAccess.None;
                        break;
                    case "pull":
                        phone.Pull();
                        break;
                    case "back":
                        phone.Back();
                        break;
                    case "quit":
                        phone.Quit();
                        return "";
                    default:
                        return "commands: show [colours] | tap TEXT | hold TEXT | type FIELD TEXT | pick FIELD ITEM | toggle FIELD | scroll | swipe [back] | network on|off | pull | back | quit (FIELD in \"...\" when it has spaces)\n";
                }
            }
            catch (InvalidOperationException e)
            {
                return "!! " + e.Message + "\n";
            }
            phone.Settle();
            return phone.Show();
        }

        /// <summary>Splits on spaces; "..." keeps spaces inside one word.</summary>
        static List<string> Split(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false, any = false;
            foreach (var c in line.Trim())
            {
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (c == ' ' && !quoted)
                {
                    if (any) words.Add(word.ToString());
                    word.Clear();
                    any = false;
                    continue;
                }
                word.Append(c);
                any = true;
            }
            if (any) words.Add(word.ToString());
            return words;
        }
    }
}

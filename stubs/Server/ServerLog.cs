// Stand-in for the servers' logs and the SMS gateway's outbox: every line the stand-in writes,
// kept in memory (tests read the activation codes from here) and echoed to a listener if one is set.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ServerStandIn
{
    public class ServerLog
    {
        private readonly List<string> lines = new List<string>();

        /// <summary>Called with every new line (the start prints them).</summary>
        public event Action<string> Written;

        public IReadOnlyList<string> Lines
        {
            get { lock (lines) return lines.ToList(); }
        }

        public void Write(string line)
        {
            lock (lines) lines.Add(line);
            Written?.Invoke(line);
        }

        /// <summary>The last activation code sent by SMS to this phone number, or null.</summary>
        public string LastCode(string phone)
        {
            var re = new Regex("^SMS to " + Regex.Escape(phone) + ": .* ([0-9]{6})$");
            return Lines.Select(l => re.Match(l)).LastOrDefault(m => m.Success)?.Groups[1].Value;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Nimbatus.Scripts.Common.Console
{
    /// <summary>
    /// Runs a typed line as the registered command it starts with; the words after the command's
    /// name are its arguments.
    /// </summary>
    public static class DeveloperConsole
    {
        private static readonly Dictionary<string, Action<string[]>> Commands = new Dictionary<string, Action<string[]>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// A name registered again runs the newest action.
        /// </summary>
        public static void RegisterCommand(string name, Action<string[]> action)
        {
            Commands[name] = action;
        }

        /// <summary>
        /// False when no registered command fits the line.
        /// </summary>
        public static bool Execute(string line)
        {
            line = line.Trim();
            var name = Commands.Keys.Where(n => line.Equals(n, StringComparison.OrdinalIgnoreCase)
                                                || line.StartsWith(n + " ", StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(n => n.Length).FirstOrDefault();
            if (name == null)
            {
                return false;
            }

            var arguments = line.Substring(name.Length).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Commands[name](arguments);
            return true;
        }
    }
}

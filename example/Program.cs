// The host's part, and no more: starts the vendor server stand-in, loads the panel driver
// VELRAZO.ZALNONEX the way the controller does, and takes one host action per input line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Crestron.SimplSharp;
using VELRAZO;
using VendorServerStandIn;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// The user attributes of the driver's definition that the host shows the installer, by a short name.
        /// </summary>
        private static readonly Dictionary<string, string> AttributeIds = new Dictionary<string, string>
        {
            { "address", "mecD9qugCBG7+xfQvZIsDpTAOMehvhY=" },
            { "user", "mshE9sOzwzZVyjxG2g==" },
            { "password", "ksqQ0mKdknXRimqGlOjvlj==" },
        };

        public static int Main()
        {
            // The server is disposed only after the loop, driver.Dispose and the Stopping status,
            // so it stays up for the driver's whole life.
            using (VendorServer.Start())
            {
                // Initialize runs before the handlers below are attached, so anything it raises
                // before then is not printed.
                var driver = new ZALNONEX();
                driver.Initialize();
                driver.UiDefinitionChanged += (sender, args) => Console.WriteLine("(UI definition changed)");
                driver.SubscribeProgrammableEvents(name => Console.WriteLine("event: " + name));
                Console.WriteLine("driver web API: " + driver.DriverApiUri);
                Console.WriteLine("ready: attr, connect, ui, props, set, cmd, op, console, sleep, quit");

                string line;
                // Ends at end of input, when ReadLine returns null, or when Run returns false for
                // "quit".
                while ((line = Console.ReadLine()) != null)
                {
                    // Blank or whitespace-only lines give no words and are skipped.
                    var words = Split(line);
                    if (words.Count == 0)
                        continue;

                    try
                    {
                        if (!Run(driver, words))
                            break;
                    }
                    catch (Exception e)
                    {
                        // Any failing action is printed and the loop goes on. One level of
                        // InnerException is unwrapped, so a wrapping exception shows the message
                        // of the one it wraps.
                        Console.WriteLine("error: " + (e.InnerException ?? e).Message);
                    }
                }

                // The driver is disposed before the Stopping status is raised.
                driver.Dispose();
                CrestronEnvironment.RaiseProgramStatus(eProgramStatusEventType.Stopping);
                Console.WriteLine("bye");
            }

            return 0;
        }

        private static bool Run(ZALNONEX driver, List<string> words)
        {
            // A missing argument makes args[0] throw IndexOutOfRangeException, which Main catches
            // and prints.
            var args = words.Skip(1).ToArray();
            switch (words[0])
            {
                case "attr":
                    // A known short name maps to its attribute id, and any other name is sent as
                    // the id itself. A missing value sends the empty string.
                    driver.SetUserAttribute(AttributeIds.TryGetValue(args[0], out var id) ? id : args[0], args.Length > 1 ? args[1] : string.Empty);
                    break;
                case "connect":
                    driver.Connect();
                    Console.WriteLine("connected");
                    break;
                case "ui":
                    Console.WriteLine(driver.ReadUiDefinition());
                    break;
                case "props":
                    // Ordinal ordering keeps the listing stable whatever the culture.
                    foreach (var property in driver.PropertyValues.OrderBy(p => p.Key, StringComparer.Ordinal))
                        Console.WriteLine("{0} = {1}", property.Key, property.Value);
                    break;
                case "set":
                    var value = args.Length > 1 ? args[1] : string.Empty;
                    // bool.TryParse ignores case, so "True" or "false" picks the bool overload.
                    // Anything else, such as "1", is sent as a string.
                    var result = bool.TryParse(value, out var flag)
                        ? driver.ChangePropertyValue(args[0], flag)
                        : driver.ChangePropertyValue(args[0], value);
                    Console.WriteLine("{0} {1}", result.ResultCode, result.UserMessage);
                    break;
                case "cmd":
                    var commandResult = driver.SendCommand(args[0], args.Skip(1).ToArray());
                    Console.WriteLine("{0} {1}", commandResult.ResultCode, commandResult.UserMessage);
                    Thread.Sleep(500);
                    break;
                case "op":
                    driver.RunProgrammableOperation(args[0], args.Skip(1).ToArray());
                    Console.WriteLine("done");
                    break;
                case "console":
                    var response = string.Empty;
                    // Rejoins the arguments with single spaces, so any quoted word containing
                    // spaces loses its grouping.
                    CrestronConsole.SendControlSystemCommand(string.Join(" ", args), ref response);
                    Console.WriteLine(response);
                    break;
                case "sleep":
                    // A non-numeric argument makes int.Parse throw, which is printed by Main.
                    Thread.Sleep(int.Parse(args[0]));
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown action: " + words[0]);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Splits a line into words; double quotes keep spaces, and "" is an empty word.
        /// </summary>
        private static List<string> Split(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false, inWord = false;
            foreach (var c in line)
            {
                // A quote only toggles quoting and is never kept. It marks a word as started, so
                // "" yields an empty word. For example, set "a b" "" gives set, a b and an empty
                // word.
                if (c == '"')
                {
                    quoted = !quoted;
                    inWord = true;
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    // Runs of whitespace add no empty words, because inWord is false after the
                    // first one.
                    if (inWord)
                        words.Add(word.ToString());
                    word.Clear();
                    inWord = false;
                }
                else
                {
                    // Text on both sides of quotes joins into one word: ab"c d" gives abc d.
                    word.Append(c);
                    inWord = true;
                }
            }

            // An unclosed quote keeps the rest of the line, spaces included, as the last word.
            if (inWord)
                words.Add(word.ToString());
            return words;
        }
    }
}

/*
 * Signs in the user named by the first argument, or a default user name, and exits with 1 if that
 * fails. It then reads console lines until end of input or "quit" and splits each into words, and
 * Run turns the words into one call on an AppletHost that was given Console.Out. Any exception a
 * command throws is printed as an ERROR line and the loop goes on, so one bad command never ends
 * the session.
 */
using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;

namespace Welririx.Inventory.AuditsConsole
{
    /// <summary>
    /// Plays the user and the browser: signs a user in and turns each typed line into one call of the
    /// stand-in's AppletHost, which writes what a browser would show.
    /// </summary>
    public static class Program
    {
        private const string m_HELP =
            "start <applet> [key]           start an applet (AuditLookupApplet, AuditCompletionApplet, AuditGenerationApplet, AuditInfoViewerApplet or a full type name)\n" +
            "set <control> <value>          type a value into a control\n" +
            "select <grid> <row> [row...]   select grid rows (from 0)\n" +
            "edit <grid> <row> <id> <value> edit a cell of a grid row, by its CommonID\n" +
            "run <method> [control]         click a button or menu command (raised by control)\n" +
            "close | next | prev | show | help | quit";

        public static int Main(string[] args)
        {
            AccessUser user;
            Result res = AccessUser.SignIn(args.Length > 0 ? args[0] : "jsmith", out user);
            if (res.HasFailed)
            {
                Console.WriteLine("ERROR " + res.Description);
                return 1;
            }

            AppletHost host = new AppletHost(user, Console.Out);
            Console.WriteLine("Signed in as " + user.UserName + ". Type help for the commands.");
            string line;
            // ReadLine returns null at end of input, which ends the loop just as "quit" does.
            while ((line = Console.ReadLine()) != null)
            {
                // Dropping empty entries lets runs of spaces separate words: "set  ebQty   5"
                // gives set, ebQty and 5.
                string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                // This check comes before Run, so "quit" never falls through to the help text.
                if (words[0] == "quit") break;
                try
                {
                    // A missing word throws an index exception and a non-numeric row or key throws
                    // a format exception, and both are reported by the catch below.
                    Run(host, words);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("ERROR " + ex.Message);
                }
            }
            // Exits with 0 even if commands failed, because failures are only printed.
            return 0;
        }

        private static void Run(AppletHost host, string[] w)
        {
            // Rejoins the words after the second one so that a typed value may hold spaces. Runs
            // of spaces collapse to one: "set ebDesc red  box" gives "red box".
            string rest = w.Length > 2 ? string.Join(" ", w.Skip(2)) : "";
            switch (w[0])
            {
                case "start":
                    // A bare name gets the audits namespace: AuditLookupApplet becomes
                    // Welririx.Inventory.Audits.AuditLookupApplet.
                    string type = w[1].Contains(".") ? w[1] : "Welririx.Inventory.Audits." + w[1];
                    if (w.Length > 2) host.Start(type, int.Parse(w[2])); else host.Start(type);
                    break;
                case "set": Report(host.SetValue(w[1], rest)); break;
                // Every word after the grid name must parse as an int row index.
                case "select": Report(host.Select(w[1], w.Skip(2).Select(int.Parse).ToArray())); break;
                case "edit": Report(host.Edit(w[1], int.Parse(w[2]), w[3], string.Join(" ", w.Skip(4)))); break;
                case "run": host.Invoke(w[1], w.Length > 2 ? w[2] : null); break;
                case "close": host.Close(); break;
                case "next": host.Next(); break;
                case "prev": host.Previous(); break;
                case "show": host.Show(); break;
                // Unknown words, "help" among them, print the help text.
                default: Console.WriteLine(m_HELP); break;
            }
        }

        /// <summary>
        /// Prints only failures; a success prints nothing here.
        /// </summary>
        private static void Report(Result res)
        {
            if (res.HasFailed)
                Console.WriteLine("ERROR " + res.Description);
        }
    }
}

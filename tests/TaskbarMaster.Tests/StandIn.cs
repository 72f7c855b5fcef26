using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Common;
using Microsoft.Win32;
using Stubs;

namespace TaskbarMaster.Tests
{
    /// <summary>
    /// Sets the stand-in taskbar up for a test and empties it afterwards.
    /// </summary>
    public abstract class StandIn : IDisposable
    {
        /// <summary>The hook window and the rules' worker, as the program starts them.</summary>
        internal static readonly HookNativeWindow Hook;

        static StandIn()
        {
            // The tests' rules go to a folder of their own, not to the user's application data.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "TaskbarMaster.Tests"));
            Hook = new HookNativeWindow(IntPtr.Zero);
            AutoMove.Init(Hook);
        }

        protected StandIn()
        {
            Dispose();
        }

        protected static void Set(string setting, bool on)
        {
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\TaskbarMaster", setting, on ? 1 : 0);
        }

        /// <summary>Sends a message to the hook window, as the hook inside Explorer does.</summary>
        protected static int SendToHook(uint msg, int wParam, int lParam)
        {
            return User32.SendMessage(Hook.Handle, msg, (IntPtr)wParam, (IntPtr)lParam).ToInt32();
        }

        protected static Rule Program(RuleCriteria criteria, string value, RuleOrder order = RuleOrder.None)
        {
            return new Rule(RuleTarget.Process, criteria, order, value);
        }

        protected static Rule Window(RuleCriteria criteria, string value, RuleOrder order = RuleOrder.None)
        {
            return new Rule(RuleTarget.Window, criteria, order, value);
        }

        protected static bool Grouping
        {
            set { Registry.SetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\Advanced", "TaskbarGlomming", value ? 1 : 0); }
        }

        /// <summary>Opens "Program|title" windows.</summary>
        protected static void Open(params string[] windows)
        {
            foreach (string window in windows)
            {
                Explorer.Open(window.Split('|')[0], window.Split('|')[1]);
            }
        }

        /// <summary>Runs the message loop of this thread for a while, or until the condition holds.</summary>
        protected static void Pump(int milliseconds, Func<bool> until = null)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            do
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            while (DateTime.Now < end && (until == null || !until()));
        }

        /// <summary>The taskbar as groups: "Program(window,...)"; * marks a visible group button, - a hidden window.</summary>
        protected static string Layout(ITree<DataBase> tree = null)
        {
            using (Taskbar tb = (tree == null) ? Taskbar.Load(true) : null)
            {
                return string.Join(" ", (tree ?? tb.Tree).DirectChildren.Nodes.Select(g => g.Data.ButtonText + (g.Data.IsHidden ? "" : "*")
                    + "(" + string.Join(",", g.DirectChildren.Values.Select(w => w.ButtonText + (w.IsHidden ? "-" : ""))) + ")"));
            }
        }

        internal static int Command(Taskbar tb, string text)
        {
            return tb.Tree.All.Find(d => d.ButtonText == text).Data.TBButton.idCommand;
        }

        public virtual void Dispose()
        {
            Pump(20);
            using (Taskbar tb = Taskbar.Load(true))
            {
                foreach (DataBase window in tb.Tree.All.Values.OfType<DataWindow>())
                {
                    Explorer.Close(window.ButtonText);
                }
            }
            Pump(20);
            Glob.ActiveRuleset = new Ruleset();
            Grouping = true;
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\TaskbarMaster", false);
        }
    }
}

/*
 * Entry point of the tray program. It checks the OS, hands AutoMove the hook window, opens the
 * rules window and runs the message loop until exit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TaskbarMaster
{
    static class Program
    {
        /// <summary>
        /// Starts the hook window and the rules' worker, shows the rules window and puts an icon in
        /// the tray; runs until Exit.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            if (!OSCheck.IsSupported)
            {
                return;
            }

            // AutoMove gets the hook window before any window opens or the loop starts.
            HookNativeWindow hook = new HookNativeWindow(IntPtr.Zero);
            AutoMove.Init(hook);
            try
            {
                using (NotifyIcon trayIcon = CreateTrayIcon())
                {
                    FormMain.Display();
                    // Run with no form outlives FormMain. It ends when Application.Exit is called,
                    // as the tray menu's Exit does.
                    Application.Run();
                }
            }
            finally
            {
                // Runs even when the loop throws. By then the using has disposed the tray icon,
                // which takes it out of the tray.
                AutoMove.Exit();
            }
        }

        static NotifyIcon CreateTrayIcon()
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("Rules...", null, (sender, e) => FormMain.Display());
            menu.Items.Add("Exit", null, (sender, e) => Application.Exit());

            NotifyIcon trayIcon = new NotifyIcon { Icon = SystemIcons.Application, Text = "TaskbarMaster", ContextMenuStrip = menu, Visible = true };
            trayIcon.DoubleClick += (sender, e) => FormMain.Display();
            return trayIcon;
        }
    }
}

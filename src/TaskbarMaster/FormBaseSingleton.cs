/*
 * Keeps one shared instance of each derived form, which is hidden rather than closed when the user
 * closes it, and can also open separate modal copies. The static initializer builds the shared
 * instance while it is still null, so the constructor's check passes once. An interlocked counter
 * lets DisplayModal construct further copies while it runs.
 */
using System;
using System.Windows.Forms;

namespace TaskbarMaster
{
    public class FormBaseSingleton<F> : Form
        where F : FormBaseSingleton<F>, new()
    {
        private static F _Instance = new F();
        private static int _Modal = 0;   // To be incremented and decremented atomically (static, not threadstatic)

        protected static F Instance {
            get { return _Instance; }
        }

        public static void Display()
        {
            // Data is reloaded on every call, so reopening a hidden form shows fresh content.
            _Instance.LoadData();

            _Instance.Show();
            _Instance.Activate();
        }

        public static DialogResult DisplayModal()
        {
            DialogResult result;
            try {
                System.Threading.Interlocked.Increment(ref _Modal);
                using (F form = new F()) {
                    form.LoadData();
                    result = form.ShowDialog();
                }
            }
            finally {
                System.Threading.Interlocked.Decrement(ref _Modal);
            }

            return result;
        }

        protected FormBaseSingleton()
        {
            // Modal copies skip both the singleton check and the closing hook, so they close and
            // are disposed normally.
            if(_Modal > 0)
                return;
            if(_Instance != null)
                throw new ApplicationException("Use FormBaseSingleton<F>.Display()");

            this.FormClosing += new FormClosingEventHandler(this.HandlesFormClosing);
        }

        protected virtual void LoadData()
        {
            return;
        }

        private void HandlesFormClosing(object sender, FormClosingEventArgs e)
        {
            // Only user closes become a hide; other reasons, such as application exit, close the
            // form.
            if(e.CloseReason == CloseReason.UserClosing)
            {
                this.Hide();
                e.Cancel = true;
            }
        }
    }
}

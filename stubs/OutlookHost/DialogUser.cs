// The person in front of Outlook, for runs without one: answers each dialog that opens. It types
// the given password into password fields, fills the named fields it is given, clicks the named
// buttons, and then accepts the dialog (OK, Yes), or rejects it (Cancel, No) when its text holds
// one of the given phrases. It prints each dialog with its fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace OutlookHost
{
    public class DialogUser
    {
        public string Password;
        public readonly List<string> Reject = new List<string>();
        public readonly List<KeyValuePair<string, string>> Inputs = new List<KeyValuePair<string, string>>();
        public readonly List<string> Clicks = new List<string>();
        private readonly HashSet<Form> answered = new HashSet<Form>();
        private DateTime lastOpen = DateTime.Now;

        public void Start()
        {
            new Thread(Watch) { IsBackground = true }.Start();
        }

        private void Watch()
        {
            while (true)
            {
                Thread.Sleep(200);
                Form[] forms;
                try { forms = Application.OpenForms.Cast<Form>().ToArray(); }
                catch (InvalidOperationException) { continue; }
                if (forms.Length > 0)
                    lastOpen = DateTime.Now;
                foreach (Form form in forms)
                    lock (answered)
                        if (form.Visible && form.IsHandleCreated && answered.Add(form))
                            form.BeginInvoke((MethodInvoker)(() => Answer(form)));
            }
        }

        /// <summary>Waits (at most 30 seconds) until ready holds and then no dialog has been open for half a second.</summary>
        public void WaitUntilAnswered(Func<bool> ready)
        {
            DateTime until = DateTime.Now.AddSeconds(30);
            while (DateTime.Now < until && !ready())
                Thread.Sleep(100);
            lastOpen = DateTime.Now;
            while (DateTime.Now < until && DateTime.Now - lastOpen <= TimeSpan.FromSeconds(0.5))
                Thread.Sleep(100);
        }

        private void Answer(Form form)
        {
            // A dialog that another dialog in front of it keeps disabled is answered after that one.
            if (!form.Enabled)
            {
                lock (answered)
                    answered.Remove(form);
                return;
            }
            string text = Describe(form);
            Console.WriteLine("dialog: " + text);
            bool acted = false;
            foreach (Control control in Controls(form))
            {
                TextBox textBox = control as TextBox;
                if (textBox != null && Password != null && (textBox.UseSystemPasswordChar || textBox.PasswordChar != '\0'))
                    textBox.Text = Password;
                foreach (KeyValuePair<string, string> input in Inputs.Where(i => i.Key == control.Name))
                {
                    if (control is CheckBox)
                        ((CheckBox)control).Checked = bool.Parse(input.Value);
                    else
                        control.Text = input.Value;
                    acted = true;
                }
            }
            foreach (Button button in Controls(form).OfType<Button>().Where(b => Clicks.Contains(b.Name)).ToList())
            {
                button.PerformClick();
                acted = true;
            }
            if (form.IsDisposed || !form.Visible)
                return;
            if (acted)
                Console.WriteLine("dialog now: " + Describe(form));

            bool accept = !Reject.Any(r => text.Contains(r));
            Console.WriteLine("dialog answer: " + (accept ? "accept" : "reject"));
            Button answer = accept
                ? form.AcceptButton as Button ?? FindButton(form, DialogResult.OK, DialogResult.Yes)
                : form.CancelButton as Button ?? FindButton(form, DialogResult.Cancel, DialogResult.No);
            if (answer != null)
                answer.PerformClick();
            else
                form.Close();
        }

        private static Button FindButton(Form form, params DialogResult[] results)
        {
            return results.Select(r => Controls(form).OfType<Button>().FirstOrDefault(b => b.DialogResult == r)).FirstOrDefault(b => b != null);
        }

        private static IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                yield return control;
                foreach (Control child in Controls(control))
                    yield return child;
            }
        }

        /// <summary>Title, message and fields: a message box's text, else its labels; name=value of each field.</summary>
        private static string Describe(Form form)
        {
            FieldInfo messageField = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            string message = messageField != null
                ? (string)messageField.GetValue(form)
                : string.Join(" ", Controls(form).OfType<Label>().Where(l => l.Visible).Select(l => l.Text));
            IEnumerable<string> fields = Controls(form)
                .Where(c => c is CheckBox || (c is TextBox && !((TextBox)c).UseSystemPasswordChar && ((TextBox)c).PasswordChar == '\0'))
                .Select(c => c.Name + "=" + (c is CheckBox ? ((CheckBox)c).Checked.ToString() : c.Text) + (c.Enabled ? "" : " (disabled)"));
            return form.Text + " | " + message.Replace("\r", "").Replace("\n", " ") + " | " + string.Join(", ", fields);
        }
    }
}

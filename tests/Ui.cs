using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FrameSize.Tests
{
    /// <summary>
    /// Drives the program's forms from a test: seeds the registry, answers the modal dialogs a
    /// step opens, and reaches the forms' private controls and fields.
    /// </summary>
    static class Ui
    {
        public const string Key = "Software\\Zenrorel\\FrameSize";

        /// <summary>
        /// Writes a complete set of settings, so frmMain starts without the first-run notice.
        /// </summary>
        public static void Seed(int width, int height, string folder, int quality, bool stamp)
        {
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Key))
            {
                key.SetValue("FrameWidth", width);
                key.SetValue("FrameHeight", height);
                key.SetValue("OutputFolder", folder);
                key.SetValue("OutputQuality", quality);
                key.SetValue("InfoStamp", stamp);
            }
        }

        /// <summary>
        /// Runs step on this thread. Each modal form it opens is handed, once, to the next of
        /// answers; a message box's text is added to the returned list. A test fails rather than
        /// hangs when an unexpected dialog opens: it is closed and reported.
        /// </summary>
        public static List<string> Answering(Action step, params Action<Form>[] answers)
        {
            var texts = new List<string>();
            var errors = new List<string>();
            var seen = new Dictionary<Form, DateTime>();
            var queue = new Queue<Action<Form>>(answers);
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!f.Modal || !f.Visible) { continue; }
                    if (seen.ContainsKey(f))
                    {
                        // An answer that did not close its dialog must not hang the test.
                        if (DateTime.Now - seen[f] > TimeSpan.FromSeconds(20)) { errors.Add("Still open: " + f.Text); f.Close(); }
                        continue;
                    }
                    seen[f] = DateTime.Now;
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        texts.Add((string)Field(f, "msgbox_text"));
                    }
                    Action<Form> answer = queue.Count > 0 ? queue.Dequeue() : null;
                    f.BeginInvoke((Action)(() =>
                    {
                        try { if (answer == null) { throw new Exception("Unexpected dialog"); } answer(f); }
                        catch (Exception ex) { errors.Add(f.Text + ": " + ex.Message); f.Close(); }
                    }));
                }
            };
            timer.Start();
            try { step(); }
            finally { timer.Dispose(); }
            Assert.Empty(errors);
            Assert.Empty(queue);
            return texts;
        }

        /// <summary>Presses a message box's OK.</summary>
        public static void Ok(Form f)
        {
            f.DialogResult = DialogResult.OK;
        }

        /// <summary>Types text into a file dialog's file name box and presses Open or Save.</summary>
        public static Action<Form> Choose(string text)
        {
            return f =>
            {
                Control[] all = All(f).ToArray();
                all.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = text;
                all.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
            };
        }

        /// <summary>Opens one photo through File > Open, answering the file dialog.</summary>
        public static void Open(frmMain main, string path)
        {
            Answering(() => Click(main, "openToolStripMenuItem"), Choose(path));
        }

        public static void Click(frmMain main, string item)
        {
            Field<ToolStripItem>(main, item).PerformClick();
        }

        /// <summary>Seeds the settings and shows the main window, as the program starts it.</summary>
        public static frmMain Shown(string folder, int quality = 10, bool stamp = false)
        {
            Seed(480, 234, folder, quality, stamp);
            var main = new frmMain();
            main.Show();
            return main;
        }

        public static IEnumerable<Control> All(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control grand in All(child)) { yield return grand; }
            }
        }

        public static T Field<T>(object o, string name)
        {
            return (T)Field(o, name);
        }

        public static object Field(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo fi = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (fi != null) { return fi.GetValue(o); }
            }
            throw new MissingFieldException(name);
        }
    }

    /// <summary>Gives each test a folder of its own, deleted afterwards.</summary>
    public abstract class FolderTests : IDisposable
    {
        protected string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "FrameSizeTests", Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }
    }
}

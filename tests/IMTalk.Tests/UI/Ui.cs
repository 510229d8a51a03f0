using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace IMTalk.Tests.UI
{
    /// <summary>What a user does on the screen, for tests that run on a user's UI thread.</summary>
    public static class Ui
    {
        /// <summary>The texts of the message boxes answered so far.</summary>
        public static readonly List<string> Boxes = new List<string>();

        /// <summary>Answers every message box (confirmations, results) with OK from now on, noting its text.</summary>
        public static void AnswerBoxes()
        {
            var t = new Timer { Interval = 200 };
            t.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    Boxes.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                    f.DialogResult = DialogResult.OK;
                }
            };
            t.Start();
        }

        /// <summary>A click on any control, as the mouse gives it.</summary>
        public static void Click(Control c)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty });
        }

        public static T Find<T>(Control c, string name) where T : Control { return (T)c.Controls.Find(name, true)[0]; }

        public static T[] All<T>(Control c) where T : Control
        {
            return c.Controls.Cast<Control>().SelectMany(x => All<T>(x).Concat(x is T ? new[] { (T)x } : new T[0])).ToArray();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DrateVex.Common;

namespace DrateVex.Tests
{
    /// <summary>
    /// Plays the user: each step waits for a form of its type to be shown, then acts on it (sets
    /// its fields, raises its handlers). Every FormMessage text is recorded; one that no step
    /// expects is answered No/OK. A dialog left waiting 30 s is closed, so a test never hangs.
    /// </summary>
    sealed class Ui : IDisposable
    {
        readonly Queue<KeyValuePair<Type, Action<Form>>> _steps = new Queue<KeyValuePair<Type, Action<Form>>>();
        readonly HashSet<Form> _seen = new HashSet<Form>();
        readonly Timer _timer = new Timer { Interval = 50 };
        DateTime _last = DateTime.Now;
        internal readonly List<string> Messages = new List<string>();

        internal Ui()
        {
            _timer.Tick += Tick;
            _timer.Start();
        }

        internal Ui On<T>(Action<T> act) where T : Form
        {
            _steps.Enqueue(new KeyValuePair<Type, Action<Form>>(typeof(T), f => act((T)f)));
            return this;
        }

        /// <summary>Answers the next message with Yes (or OK).</summary>
        internal Ui Yes() => On<FormMessage>(m => Click(m, "btn1", "btn2"));

        /// <summary>Answers the next message with No (or OK).</summary>
        internal Ui No() => On<FormMessage>(m => Click(m, "btn2"));

        internal bool Done => _steps.Count == 0;

        static void Click(Form f, params string[] buttons)
        {
            var b = buttons.Select(n => Field<Button>(f, n)).First(x => x.Visible);
            b.PerformClick();
        }

        internal static T Field<T>(object o, string name)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null)
                    return (T)f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        internal static object Call(object o, string method, params object[] args)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                if (m != null)
                    return m.Invoke(o, args);
            }
            throw new MissingMethodException(o.GetType().Name, method);
        }

        /// <summary>Runs then once cond holds, or after ms at the latest, from the message loop.</summary>
        internal static void WaitFor(Func<bool> cond, int ms, Action then)
        {
            var until = DateTime.Now.AddMilliseconds(ms);
            var t = new Timer { Interval = 50 };
            t.Tick += (s, e) =>
            {
                if (!cond() && DateTime.Now < until)
                    return;
                t.Dispose();
                then();
            };
            t.Start();
        }

        /// <summary>A scan as the scanner plug-in delivers it.</summary>
        internal static void Scan(Form f, string barcode) => Call(f, "__OnBarcode", barcode, "");

        void Tick(object sender, EventArgs e)
        {
            var top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.IsHandleCreated);
            if (top == null || _seen.Contains(top))
            {
                if (top != null && (DateTime.Now - _last).TotalSeconds > 30)
                {
                    Messages.Add("timeout: " + top.GetType().Name);
                    _last = DateTime.Now;
                    top.Close();
                }
                return;
            }
            if (_seen.Add(top))
                top.VisibleChanged += (s, a) => { if (!((Form)s).Visible) _seen.Remove((Form)s); };
            _last = DateTime.Now;
            if (top is FormMessage)
                Messages.Add(Field<Label>(top, "lblMessage2").Text);
            if (_steps.Count > 0 && _steps.Peek().Key.IsInstanceOfType(top))
            {
                var act = _steps.Dequeue().Value;
                WaitFor(() => false, 300, () =>
                {
                    try { act(top); }
                    catch (Exception x)
                    {
                        Messages.Add("error: " + (x.InnerException ?? x).Message);
                        top.Close();
                    }
                });
            }
            else if (top is FormMessage)
            {
                WaitFor(() => false, 300, () => Click(top, "btn2"));
            }
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}

/*
 * Test helpers for window code. Gui runs every action on one background STA thread and reaches
 * private fields and methods by reflection. Dialogs answers modal windows from a WinForms timer
 * and records message box texts. Gui.Run queues an action, blocks the caller until it finishes and
 * rethrows its exception, so asserts inside the action fail the test. A Dialogs instance is
 * created on that UI thread, and its timer ticks only while that thread pumps messages, for
 * example inside a modal loop or Gui.Pump.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// testy sdileji proces, pracovni adresar, porty stand-inu a X displej: bezi postupne
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace REGPLoader.Tests
{
    // testy s okny bezi postupne (jedna kolekce), kazdy ve svem STA vlakne
    [CollectionDefinition("gui", DisableParallelization = true)]
    public class GuiCollection { }

    static class Gui
    {
        // jedno STA vlakno pro vsechna okna: Mono WinForms casovace ukoncenych vlaken zatezuji CPU
        static readonly System.Collections.Concurrent.BlockingCollection<Action> work = new System.Collections.Concurrent.BlockingCollection<Action>();
        /// <summary>
        /// Created lazily by the first Run, under lock (work), and never stopped. IsBackground lets
        /// the test host exit while the thread still waits for work.
        /// </summary>
        static Thread ui;

        public static void Run(Action action)
        {
            lock (work)
                if (ui == null)
                {
                    // Takes actions from the queue forever, one at a time, in the order they were
                    // added.
                    ui = new Thread(() => { foreach (Action a in work.GetConsumingEnumerable()) a(); });
                    ui.IsBackground = true;
                    ui.SetApartmentState(ApartmentState.STA);
                    ui.Start();
                }
            Exception error = null;
            ManualResetEvent done = new ManualResetEvent(false);
            // The exception is caught rather than thrown so the UI thread survives for the next
            // test; done is set in either case.
            work.Add(() => { try { action(); } catch (Exception e) { error = e; } done.Set(); });
            done.WaitOne();
            // Rethrown on the calling test thread, with the original as InnerException.
            if (error != null) throw new Exception(error.Message, error);
        }

        /// <summary>
        /// Keeps the message loop running for ms milliseconds. For example, Pump(200) gives about
        /// 40 rounds of DoEvents with 5 ms sleeps, so timers and posted invokes get to run.
        /// </summary>
        public static void Pump(int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(5); }
        }

        /// <summary>
        /// Walks up the base types because GetField does not return private fields declared in a
        /// base class.
        /// </summary>
        static FieldInfo FindField(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return f;
            }
            throw new MissingFieldException(name);
        }

        public static T Get<T>(object o, string name) { return (T)FindField(o.GetType(), name).GetValue(o); }

        /// <summary>
        /// DeclaredOnly combined with the upward walk finds the most derived non-public instance
        /// method of that name. Public methods are not searched.
        /// </summary>
        public static object Call(object o, string name, params object[] args)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (m != null) return m.Invoke(o, args);
            }
            throw new MissingMethodException(name);
        }

        // Validating tak, jak ho vyvola zmena fokusu
        public static bool Validate(Control c)
        {
            CancelEventArgs e = new CancelEventArgs();
            // Calls the protected OnValidating with a fresh CancelEventArgs; true means that no
            // handler set Cancel.
            typeof(Control).GetMethod("OnValidating", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { e });
            return !e.Cancel;
        }
    }

    /// <summary>Odpovida na modalni okna (MessageBox a dalsi dialogy) a zapisuje jejich texty</summary>
    class Dialogs : IDisposable
    {
        public List<string> Texts = new List<string>();
        /// <summary>
        /// One answer is dequeued per message box, in order; when the queue is empty the answer is
        /// OK.
        /// </summary>
        public Queue<DialogResult> Answers = new Queue<DialogResult>();
        /// <summary>
        /// Script run once for each other modal form.
        /// </summary>
        public Action<Form> OnForm;
        /// <summary>
        /// The first exception thrown by OnForm. It is kept here because OnForm runs in a posted
        /// call, and the caller rethrows it.
        /// </summary>
        public Exception Error;
        /// <summary>
        /// This form is skipped even when it is shown modally.
        /// </summary>
        public Form Main;
        HashSet<Form> handled = new HashSet<Form>();
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        public Dialogs()
        {
            timer.Interval = 50;
            timer.Tick += Tick;
            timer.Start();
        }

        void Tick(object sender, EventArgs e)
        {
            // Iterates over a snapshot because closing a form changes OpenForms.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (!f.Visible || !f.Modal || f == Main) continue;
                // Message boxes are recognised by type name, and their text is read from the
                // private msgbox_text field.
                if (f.GetType().Name == "MessageBoxForm")
                {
                    Texts.Add(Gui.Get<string>(f, "msgbox_text"));
                    // Setting DialogResult closes the modal box.
                    f.DialogResult = Answers.Count > 0 ? Answers.Dequeue() : DialogResult.OK;
                }
                else if (OnForm != null && !handled.Contains(f))
                {
                    // mimo Tick: Mono nevola Tick tehoz casovace znovu, dokud bezi (modalni okna uvnitr)
                    handled.Add(f);
                    f.BeginInvoke((Action)(() =>
                    {
                        try { OnForm(f); }
                        catch (Exception ex) { if (Error == null) Error = ex; }
                        // If the script leaves the form open with no result, the form is closed so
                        // its modal loop ends.
                        if (!f.IsDisposed && f.DialogResult == DialogResult.None) f.Close();
                    }));
                }
            }
        }

        public void Dispose() { timer.Stop(); timer.Dispose(); }
    }
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace SelmeTra.Tests
{
    /// <summary>
    /// Runs form code on one thread for the whole run, as the program does, and answers the
    /// modal windows that the code under test opens: each answer waits for the next shown form of
    /// its type, in order, and acts on it (a message box is answered by its text and buttons).
    /// </summary>
    public static class Ui
    {
        static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();
        static readonly List<KeyValuePair<string, Action<Form>>> Answers = new List<KeyValuePair<string, Action<Form>>>();
        public static readonly List<string> Messages = new List<string>();
        static int timers;
        static readonly Dictionary<Form, Action<Form>> Again = new Dictionary<Form, Action<Form>>();
        static readonly HashSet<Form> Watched = new HashSet<Form>();
        static Exception Failure;

        static Ui()
        {
            var thread = new Thread(() => { foreach (Action a in Work.GetConsumingEnumerable()) a(); });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        public static void Run(Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Work.Add(() =>
                {
                    try
                    {
                        // Mono does not fire a timer again while its tick runs, and an answer can open the
                        // next modal window, so each level of nesting needs a timer of its own.
                        for (; timers < 5; timers++)
                        {
                            var timer = new System.Windows.Forms.Timer { Interval = 40 + timers * 7 };
                            timer.Tick += (s, e) => Answer();
                            timer.Start();
                        }
                        Answers.Clear();
                        Messages.Clear();
                        Failure = null;
                        action();
                        if (Failure != null) throw Failure;
                        Assert(Answers.Count == 0, "a window the test answers was not shown: " + (Answers.Count > 0 ? Answers[0].Key : ""));
                    }
                    catch (Exception e) { error = Failure ?? e; }
                    finally { done.Set(); }
                });
                if (!done.Wait(TimeSpan.FromMinutes(2)))
                    throw new TimeoutException("the form code did not return");
            }
            if (error != null)
                throw new Exception(error.Message, error);
        }

        /// <summary>
        /// Opens a form from the main window's menu as a user does, acts on it and closes it; the
        /// files it may change are restored afterwards.
        /// </summary>
        public static void FromMenu<T>(string menu, Action<T> act, params string[] keep) where T : Form
        {
            var saved = new Dictionary<string, string>();
            foreach (string file in keep) saved[file] = File.ReadAllText(file);
            try
            {
                Run(() =>
                {
                    var index = new frmIndex();
                    On<T>(f => { act(f); f.Close(); });
                    Click(index, menu);
                    index.Dispose();
                });
            }
            finally
            {
                foreach (var file in saved) File.WriteAllText(file.Key, file.Value);
            }
        }

        /// <summary>Queues an answer to the next shown form of type T.</summary>
        public static void On<T>(Action<T> act) where T : Form
        {
            Answers.Add(new KeyValuePair<string, Action<Form>>(typeof(T).Name, f => act((T)f)));
        }

        /// <summary>
        /// Queues an answer to the next shown form of type T that acts once ready holds. Until then
        /// the answer returns and looks again on a later tick, so the form's own code, which may
        /// have let this tick in, goes on.
        /// </summary>
        public static void On<T>(Func<T, bool> ready, Action<T> act) where T : Form
        {
            Action<Form> answer = null;
            answer = f =>
            {
                if (ready((T)f)) act((T)f);
                else Again[f] = answer;
            };
            Answers.Add(new KeyValuePair<string, Action<Form>>(typeof(T).Name, answer));
        }

        /// <summary>Queues an answer to the next message box: its text is kept, then it closes with the given result.</summary>
        public static void OnMessage(DialogResult result = DialogResult.OK)
        {
            Answers.Add(new KeyValuePair<string, Action<Form>>("MessageBoxForm", f => { f.DialogResult = result; }));
        }

        /// <summary>Queues an answer to the next file dialog: the path is typed as its file name and opened.</summary>
        public static void OnFile(FileDialog dialog, string path)
        {
            // Mono's dialog fills in its own file name while it opens, so the answer waits a few ticks.
            int wait = 4;
            Action<Form> answer = null;
            answer = f =>
            {
                if (wait-- > 0)
                {
                    Again[f] = answer;
                    return;
                }
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Members).GetValue(dialog)).Text = path;
                typeof(FileDialog).GetMethod("OnClickOpenSaveButton", Members).Invoke(dialog, new object[] { null, EventArgs.Empty });
                // The first click may only move the dialog to the file's folder: the same dialog is
                // answered again on the next tick while it stays open.
                if (f.Visible) Again[f] = answer;
            };
            Answers.Add(new KeyValuePair<string, Action<Form>>("DialogForm", answer));
        }

        static void Assert(bool ok, string message)
        {
            if (!ok) throw new Exception(message);
        }

        static void Answer()
        {
            foreach (Form f in new List<Form>(System.Linq.Enumerable.Cast<Form>(Application.OpenForms)))
            {
                Action<Form> again;
                if (Again.TryGetValue(f, out again))
                {
                    Again.Remove(f);
                    if (f.Visible) again(f);
                    return;
                }
                if (!f.Visible || !f.Modal || f.Tag as string == "answered") continue;
                string name = f.GetType().Name;
                if (name == "MessageBoxForm")
                    Messages.Add((string)Field(f, "msgbox_text") ?? f.Text);
                int at = Answers.FindIndex(a => a.Key == name);
                if (at < 0)
                {
                    // An unexpected message box is closed so the run goes on; its text stays in Messages.
                    if (name == "MessageBoxForm") { f.Tag = "answered"; f.DialogResult = DialogResult.Cancel; }
                    continue;
                }
                var answer = Answers[at].Value;
                Answers.RemoveAt(at);
                f.Tag = "answered";
                // A dialog object shown again (a file dialog is) is a new window to answer.
                if (Watched.Add(f))
                    f.VisibleChanged += (s, e) => { if (!f.Visible) { f.Tag = null; Again.Remove(f); } };
                try
                {
                    answer(f);
                }
                catch (Exception e)
                {
                    // The window is closed so the code under test returns; the failure is reported by Run.
                    Failure = Failure ?? e;
                    if (!f.IsDisposed) f.DialogResult = DialogResult.Cancel;
                }
                return;
            }
        }

        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>A field of a form, as its own handlers see it.</summary>
        public static object Field(object o, string name)
        {
            return o.GetType().GetField(name, Members).GetValue(o);
        }

        public static T Field<T>(object o, string name)
        {
            return (T)Field(o, name);
        }

        /// <summary>Calls a form's event handler as its control would.</summary>
        public static void Click(object o, string handler)
        {
            Call(o, handler, o, EventArgs.Empty);
        }

        /// <summary>Calls a form's own method with the given arguments.</summary>
        public static object Call(object o, string method, params object[] args)
        {
            try
            {
                return o.GetType().GetMethod(method, Members).Invoke(o, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>Selects a tree node by its path of texts and raises AfterSelect as a click does.</summary>
        public static TreeNode Select(object form, string tree, params string[] path)
        {
            TreeView trv = Field<TreeView>(form, tree);
            TreeNodeCollection nodes = trv.Nodes;
            TreeNode node = null;
            foreach (string text in path)
            {
                node = null;
                foreach (TreeNode n in nodes)
                    if (n.Text == text || n.Text.StartsWith(text + "(")) node = n;
                if (node == null) throw new Exception("no tree node " + text);
                nodes = node.Nodes;
            }
            trv.SelectedNode = node;
            if (form.GetType().GetMethod(tree + "_AfterSelect", Members) != null)
                Call(form, tree + "_AfterSelect", trv, new TreeViewEventArgs(node));
            return node;
        }
    }
}

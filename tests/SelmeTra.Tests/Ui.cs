using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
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
        static System.Windows.Forms.Timer timer;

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
                        if (timer == null)
                        {
                            timer = new System.Windows.Forms.Timer { Interval = 50 };
                            timer.Tick += (s, e) => Answer();
                            timer.Start();
                        }
                        Answers.Clear();
                        Messages.Clear();
                        action();
                        Assert(Answers.Count == 0, "a window the test answers was not shown: " + (Answers.Count > 0 ? Answers[0].Key : ""));
                    }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                if (!done.Wait(TimeSpan.FromMinutes(2)))
                    throw new TimeoutException("the form code did not return");
            }
            if (error != null)
                throw new Exception(error.Message, error);
        }

        /// <summary>Queues an answer to the next shown form of type T.</summary>
        public static void On<T>(Action<T> act) where T : Form
        {
            Answers.Add(new KeyValuePair<string, Action<Form>>(typeof(T).Name, f => act((T)f)));
        }

        /// <summary>Queues an answer to the next message box: its text is kept, then it closes with the given result.</summary>
        public static void OnMessage(DialogResult result = DialogResult.OK)
        {
            Answers.Add(new KeyValuePair<string, Action<Form>>("MessageBoxForm", f => { f.DialogResult = result; }));
        }

        static void Assert(bool ok, string message)
        {
            if (!ok) throw new Exception(message);
        }

        static void Answer()
        {
            foreach (Form f in Application.OpenForms)
            {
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
                answer(f);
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
            Call(form, tree + "_AfterSelect", trv, new TreeViewEventArgs(node));
            return node;
        }
    }
}

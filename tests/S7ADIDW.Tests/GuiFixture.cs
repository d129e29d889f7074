using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LanbeVio;
using Telerik.WinControls;
using Xunit;

namespace S7ADIDW.Tests
{
    /// <summary>
    /// Starts the GUI the way Program.Main does (the S7A main form in Application.Run) on a UI
    /// thread of its own, with the in-process driver stand-in, and answers its message boxes.
    /// </summary>
    public sealed class GuiFixture : IDisposable
    {
        private readonly Thread uiThread;
        private readonly ManualResetEvent created = new ManualResetEvent(false);

        /// <summary>
        /// The answer the next message box gets, and the texts of the boxes shown so far.
        /// </summary>
        public DialogResult NextAnswer = DialogResult.OK;
        public readonly List<string> MessageBoxTexts = new List<string>();

        public CS7AFormMain Form { get; private set; }

        public GuiFixture()
        {
            uiThread = new Thread(() =>
            {
                Application.EnableVisualStyles();
                Form = new CS7AFormMain();
                Form.Shown += (s, e) => created.Set();
                Application.Run(Form);
            });
            uiThread.SetApartmentState(ApartmentState.STA);
            uiThread.IsBackground = true;
            uiThread.Start();
            created.WaitOne(60000);
            Thread boxWatcher = new Thread(AnswerMessageBoxes);
            boxWatcher.IsBackground = true;
            boxWatcher.Start();
            WaitFor(() => Ui(() => TreeRootCount() > 0), 60000, "the tree's root node");
        }

        /// <summary>
        /// Answers every message box the GUI opens (with NextAnswer) and keeps its text.
        /// </summary>
        private void AnswerMessageBoxes()
        {
            while (true)
            {
                Thread.Sleep(100);
                try
                {
                    foreach (RadMessageBoxForm box in Application.OpenForms.OfType<RadMessageBoxForm>().Where(x => x.Visible).ToList())
                    {
                        box.Invoke(new Action(() =>
                        {
                            if (!box.Visible) return;
                            lock (MessageBoxTexts)
                            {
                                MessageBoxTexts.Add(string.Join(" ", box.Controls.OfType<Label>().Select(x => x.Text)));
                            }
                            box.DialogResult = NextAnswer;
                        }));
                    }
                }
                catch (Exception)
                {
                    // a box closed meanwhile
                }
            }
        }

        /// <summary>
        /// Runs the function on the UI thread; a UI thread that does not answer within 30 s fails
        /// the test instead of hanging it.
        /// </summary>
        public T Ui<T>(Func<T> func)
        {
            if (!Form.InvokeRequired)
            {
                return func();
            }
            IAsyncResult result = Form.BeginInvoke(func);
            if (!result.AsyncWaitHandle.WaitOne(30000))
            {
                throw new TimeoutException("the UI thread does not answer; open forms: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(x => x.GetType().Name + " '" + x.Text + "'")));
            }
            return (T)Form.EndInvoke(result);
        }

        public void Ui(Action action)
        {
            Ui(() => { action(); return 0; });
        }

        /// <summary>
        /// Polls the condition (the UI works through background threads and BeginInvoke).
        /// </summary>
        public void WaitFor(Func<bool> condition, int timeoutMs = 20000, string what = "condition")
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (DateTime.Now < end)
            {
                if (condition()) return;
                Thread.Sleep(50);
            }
            Assert.True(condition(), "timed out waiting for " + what);
        }

        /// <summary>
        /// A private member of the main form (its controls and fields).
        /// </summary>
        public T Field<T>(string name)
        {
            Type type = typeof(CICSFormMain);
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return (T)field.GetValue(Form);
        }

        /// <summary>
        /// Calls a private method of the main form on the UI thread.
        /// </summary>
        public object Call(string method, params object[] args)
        {
            MethodInfo info = typeof(CICSFormMain).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .First(x => x.Name == method && x.GetParameters().Length == args.Length);
            return Ui(() => info.Invoke(Form, args));
        }

        public int TreeRootCount()
        {
            return Field<Telerik.WinControls.UI.RadTreeView>("treeViewObjects").Nodes.Count;
        }

        public void Dispose()
        {
            try
            {
                NextAnswer = DialogResult.No;
                Ui(() => Form.Close());
            }
            catch (Exception)
            {
            }
        }
    }

    [CollectionDefinition("GUI")]
    public class GuiCollection : ICollectionFixture<GuiFixture>
    {
    }
}

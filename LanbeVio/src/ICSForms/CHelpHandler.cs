using System.Collections.Generic;
using System.Windows.Forms;

namespace ICSForms
{
    /// <summary>
    /// Context help (F1): a container control and the controls in it are registered under a help
    /// topic; F1 on a registered control opens the help file at "topic_keyword", F1 elsewhere in the
    /// container at the topic.
    /// </summary>
    public static class CHelpHandler
    {
        /// <summary>
        /// The help file the topics are in; set by the main form.
        /// </summary>
        public static string HelpFileName { get; set; } = string.Empty;

        private static readonly Dictionary<Control, string> helpTopics = new Dictionary<Control, string>();

        public static void AddHelpContainerControl(Control container, string topic)
        {
            Register(container, topic);
        }

        public static void AddHelpControls(string topic, Dictionary<Control, string> controls)
        {
            foreach (KeyValuePair<Control, string> entry in controls)
            {
                Register(entry.Key, topic + "_" + entry.Value);
            }
        }

        private static void Register(Control control, string topic)
        {
            if (control == null)
                return;
            lock (helpTopics)
            {
                if (!helpTopics.ContainsKey(control))
                {
                    control.HelpRequested += Control_HelpRequested;
                    control.Disposed += (s, e) => { lock (helpTopics) { helpTopics.Remove(control); } };
                }
                helpTopics[control] = topic;
            }
        }

        private static void Control_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            string topic;
            lock (helpTopics)
            {
                if (!helpTopics.TryGetValue((Control)sender, out topic))
                    return;
            }
            hlpevent.Handled = true;
            Help.ShowHelp((Control)sender, HelpFileName, HelpNavigator.KeywordIndex, topic);
        }
    }
}

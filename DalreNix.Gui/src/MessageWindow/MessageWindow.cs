/*
 * Lists log messages as rows of time, level and text in a details view that fills the tool window.
 * AddMessage moves itself onto the control's thread, colours each row by level and scrolls the new
 * row into view.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ObraZo.Controls;
using log4net.Core;

namespace DalreNix.Gui.Forms.MessageWindow
{
    /// <summary>
    /// Tool window with the messages of the log (filled by MessageWindowLogAppender).
    /// </summary>
    public class MessageWindow : UserControl, IView
    {
        private readonly ListView listView;

        public MessageWindow()
        {
            listView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            listView.Columns.Add("Time", 70);
            listView.Columns.Add("Type", 60);
            listView.Columns.Add("Message", 700);
            Controls.Add(listView);
            Text = "Messages";
        }

        public ListView ListView
        {
            get { return listView; }
        }

        public object Data { get; set; }

        public Image Image { get; set; }

        public ViewInfo ViewInfo { get; set; }

        public void EnsureVisible(object item)
        {
        }

        /// <summary>
        /// Adds the message; can be called from any thread.
        /// </summary>
        public void AddMessage(LoggingEvent loggingEvent)
        {
            // A disposed window drops the message instead of posting it.
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new Action<LoggingEvent>(AddMessage), loggingEvent);
                return;
            }

            // The time uses the 24-hour clock, e.g. 14:05:09.
            var item = new ListViewItem(new[]
                                            {
                                                loggingEvent.TimeStamp.ToString("HH:mm:ss"),
                                                loggingEvent.Level.DisplayName,
                                                loggingEvent.RenderedMessage
                                            });
            // Levels compare by value: Fatal and Error show in red, Warn in orange, and Info and
            // Debug keep the default colour.
            if (loggingEvent.Level >= Level.Error)
            {
                item.ForeColor = Color.Red;
            }
            else if (loggingEvent.Level >= Level.Warn)
            {
                item.ForeColor = Color.DarkOrange;
            }
            listView.Items.Add(item);
            item.EnsureVisible();
        }
    }
}

// Stand-in for a data-extension plug-in, which can't be had here. Its settings are the folder
// where messages go; Configure lets the user choose it, and each message of the publisher
// service is appended to messages.txt there.
using System;
using System.IO;
using System.Windows.Forms;
using PublisherCL;
using PublisherCL.PublisherService;

namespace DataExtension
{
    public class MessageFolderExtension : IDataExtension
    {
        StreamWriter _messages;

        /// <summary>
        /// Asks for the folder: 0 when the user saves it, 1 when cancelled.
        /// </summary>
        public int Configure(PluginFactoryConfiguration configuration)
        {
            using (var form = new Form { Text = "Sample data extension", StartPosition = FormStartPosition.CenterScreen, Width = 420, Height = 130 })
            {
                var folder = new TextBox { Text = configuration.Settings ?? "", Dock = DockStyle.Top, TabIndex = 0 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Left, TabIndex = 1 };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right, TabIndex = 2 };
                form.Controls.AddRange(new Control[] { ok, cancel, folder, new Label { Text = "Messages go to the folder:", Dock = DockStyle.Top } });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return 1;
                }
                configuration.Settings = folder.Text;
                if (configuration.Log != null)
                {
                    configuration.Log.WriteEntry("Sample data extension: messages go to " + folder.Text);
                }
                return 0;
            }
        }

        public int Initialize(string settings)
        {
            Directory.CreateDirectory(settings);
            _messages = new StreamWriter(Path.Combine(settings, "messages.txt"), true);
            return 0;
        }

        public int ProcessMessage(MessageModel message)
        {
            _messages.WriteLine(message.Content);
            _messages.Flush();
            return 0;
        }

        /// <summary>
        /// The host calls it whether or not Initialize ran.
        /// </summary>
        public int Shutdown()
        {
            if (_messages != null)
            {
                _messages.Dispose();
            }
            return 0;
        }
    }
}

/*
 * Modal form that collects the keystrokes a swipe reader types into a small text box hidden behind
 * a picture box, and closes with OK once a line break arrives. On first display it clicks near its
 * own top-left corner to bring itself forward, then puts the mouse pointer back. A one-second
 * timer keeps reactivating the form and refocusing the text box so that keystrokes keep landing
 * there.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace GenericKeyboardSwipeReaderCL
{
    public class frmKeyboardCardSwipe : CreditCardCtrlCL.frmCardSwipe
    {
        private const UInt32 MOUSEEVENTF_LEFTDOWN = 0x0002;
        private const UInt32 MOUSEEVENTF_LEFTUP = 0x0004;

        [DllImport("user32.dll")]
        private static extern void mouse_event(UInt32 dwFlags, UInt32 dx, UInt32 dy,
                                               UInt32 dwData, IntPtr dwExtraInfo);

        private bool _shown;
        private System.Windows.Forms.TextBox txtKeyboardData;
        private System.Windows.Forms.PictureBox picDataCover;
        private System.Windows.Forms.Timer tmrFocus;
        private System.ComponentModel.IContainer components;

        public frmKeyboardCardSwipe()
        {
            InitializeComponent();
        }

        public string KeyboardData
        {
            get { return txtKeyboardData.Text; }
        }

        private void txtKeyboardData_TextChanged(object sender, EventArgs e)
        {
            // Because AcceptsReturn lets Enter insert a line break, that break marks the end of
            // the swipe, and it stays in the text returned as KeyboardData.
            if (txtKeyboardData.Text.Contains(Environment.NewLine))
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void frmKeyboardCardSwipe_Shown(object sender, EventArgs e)
        {
            TopLevel = true;
            TopMost = true;
            Activate();
            Focus();
           
            if (!_shown)
            {
                _shown = true;

                Point OldLocation = Cursor.Position;

                // Left and Top are screen coordinates, so this point lies two pixels inside the
                // form's top-left corner, on its frame rather than on a control.
                Point NewLocation = new Point(Left + 2, Top + 2);
                SendClick(NewLocation);
                Cursor.Position = OldLocation;
            }

            txtKeyboardData.Focus();
        }

        private void frmKeyboardCardSwipe_Load(object sender, EventArgs e)
        {
            Instructions = GlobalMessages.SwipeInstructions;
            tmrFocus.Start();
        }

        public static void SendClick(Point location)
        {
            Cursor.Position = location;
            
            // With neither the move nor the absolute flag set, zero dx and dy press and release
            // the left button at the pointer position just set.
            mouse_event(MOUSEEVENTF_LEFTDOWN, 0, 0, 0, new IntPtr());
            mouse_event(MOUSEEVENTF_LEFTUP, 0, 0, 0, new IntPtr());
        }

        private void tmrFocus_Tick(object sender, EventArgs e)
        {
            Activate();
            txtKeyboardData.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The cover is moved to child index 0 last, which places the picture box in front of the
        /// text box, hiding typed data while the text box can still take focus.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            txtKeyboardData = new TextBox();
            picDataCover = new PictureBox();
            tmrFocus = new Timer(components);
            ((ISupportInitialize)(picDataCover)).BeginInit();
            SuspendLayout();
            txtKeyboardData.AcceptsReturn = true;
            txtKeyboardData.Location = new Point(14, 147);
            txtKeyboardData.Multiline = true;
            txtKeyboardData.Name = "txtKeyboardData";
            txtKeyboardData.Size = new Size(38, 20);
            txtKeyboardData.TabIndex = 3;
            txtKeyboardData.TextChanged += new EventHandler(txtKeyboardData_TextChanged);

            picDataCover.Location = new Point(12, 147);
            picDataCover.Name = "picDataCover";
            picDataCover.Size = new Size(54, 23);
            picDataCover.TabIndex = 4;
            picDataCover.TabStop = false;

            tmrFocus.Interval = 1000;
            tmrFocus.Tick += new EventHandler(tmrFocus_Tick);

            AutoScaleDimensions = new SizeF(7F, 13F);
            ClientSize = new Size(385, 179);
            Controls.Add(picDataCover);
            Controls.Add(txtKeyboardData);
            Name = "frmKeyboardCardSwipe";
            TopMost = true;
            Load += new EventHandler(frmKeyboardCardSwipe_Load);
            Shown += new EventHandler(frmKeyboardCardSwipe_Shown);

            Controls.SetChildIndex(txtKeyboardData, 0);
            Controls.SetChildIndex(picDataCover, 0);            
            ((ISupportInitialize)(picDataCover)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}

/*
 * Asks a three-way question with its own buttons instead of the shared OK/Cancel pair, and leaves
 * the answer in dr when the form closes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // New/edit track ends on another net on the same layer: dr = 0 merge the nets, 1 don't merge, 2 cancel (also when closed).
    public class Form29 : Dialog
    {
        public Form29()
        {
            Frame(this, "Merge nets", 320, 100, taskbar: false);
            // Setting 2 before any click means closing from the title bar, which runs no button
            // handler, still leaves the Cancel value.
            dr = 2;
            Label message = new Label();
            message.Text = "The track meets another net on this layer.\nMerge the two nets?";
            message.SetBounds(10, 12, 300, 40);
            Button merge = new Button();
            merge.Text = "Merge";
            merge.SetBounds(35, 62, 85, 25);
            merge.Click += delegate { dr = 0; Close(); };
            Button nomerge = new Button();
            nomerge.Text = "Don't merge";
            nomerge.SetBounds(130, 62, 85, 25);
            nomerge.Click += delegate { dr = 1; Close(); };
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.SetBounds(225, 62, 85, 25);
            cancel.Click += delegate { dr = 2; Close(); };
            // Enter runs the Merge handler and Escape runs the Cancel handler, so keyboard answers
            // set dr just as the mouse does.
            AcceptButton = merge;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { message, merge, nomerge, cancel });
        }
    }
}

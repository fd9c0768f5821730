/*
 * Shows a non-modal progress line with a Stop button. Stopping only changes dr, which the caller's
 * loop checks as the comment below says.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Progress of autoplace/autoroute (non-modal). The caller sets dr = 1, calls Show() and stops when dr == 0.
    public class Form38 : Dialog
    {
        public TextBox textBox1 = new TextBox();

        public Form38()
        {
            Label label1 = new Label();
            Button button1 = new Button();
            Frame(this, "Progress", 460, 110);
            // The form centres on the screen, not on a parent.
            StartPosition = FormStartPosition.CenterScreen;
            label1.Text = "Progress:";
            label1.SetBounds(12, 12, 436, 18);
            textBox1.ReadOnly = true;
            textBox1.SetBounds(12, 32, 436, 22);
            button1.Text = "Stop";
            button1.SetBounds(368, 72, 80, 26);
            // Stop does not close the form; it only changes dr, and the caller's loop notices the
            // change.
            button1.Click += delegate { dr = 0; };
            Controls.AddRange(new Control[] { label1, textBox1, button1 });
            // Escape triggers Stop, so it ends the run the same way a click does.
            CancelButton = button1;
            // Closing the window also sets dr = 0, so the caller's loop ends even if Stop was
            // never pressed.
            FormClosing += delegate { dr = 0; };
        }
    }
}

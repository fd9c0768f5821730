/*
 * Shows a resolution combo box that the caller fills and reads, with OK and Cancel buttons that
 * close the form through DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Printer resolution: comboBox1 holds the printer's resolutions. OK = DialogResult.OK.
    public class Form46 : Form
    {
        public ComboBox comboBox1 = new ComboBox();

        public Form46()
        {
            Label label1 = new Label();
            Button button1 = new Button();
            Button button2 = new Button();
            Dialog.Frame(this, "Printer resolution", 420, 110);
            label1.Text = "Resolution:";
            label1.SetBounds(12, 15, 90, 18);
            comboBox1.SetBounds(108, 12, 300, 22);
            button1.Text = "OK";
            // A button with a DialogResult sets that result on the form when clicked, so no Click
            // handler is needed and ShowDialog returns OK or Cancel.
            button1.DialogResult = DialogResult.OK;
            button1.SetBounds(238, 72, 80, 26);
            button2.Text = "Cancel";
            button2.DialogResult = DialogResult.Cancel;
            button2.SetBounds(328, 72, 80, 26);
            Controls.AddRange(new Control[] { label1, comboBox1, button1, button2 });
            // Enter picks OK and Escape picks Cancel, matching the two DialogResult values the
            // caller tests.
            AcceptButton = button1;
            CancelButton = button2;
        }
    }
}

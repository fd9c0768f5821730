using System;
using System.Drawing;
using System.Windows.Forms;

namespace pcbsymb52
{
    // Wizard result (SIL, DIL, circular, quad and BGA wizards), asked once the package is drawn:
    // dr = 0 keeps it (OK, Cancel or closing), 1 goes back to change the parameters, 2 prints it and then goes back.
    public class Form32 : Form
    {
        public int dr;

        public Form32()
        {
            Text = "Package wizard";
            Controls.Add(new Label { Text = "Keep this package, change its parameters, or print it and change them?", Location = new Point(12, 15), AutoSize = true });
            Button ok = Choice("OK", 0, 196);
            Choice("Change", 1, 288);
            Choice("Print", 2, 380);
            AcceptButton = ok;
            CancelButton = ok;
            ClientSize = new Size(472, 88);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
        }

        Button Choice(string text, int value, int x)
        {
            Button b = new Button { Text = text, Bounds = new Rectangle(x, 48, 80, 28) };
            b.Click += (s, e) => { dr = value; Close(); };
            Controls.Add(b);
            return b;
        }
    }
}

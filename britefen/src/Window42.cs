using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Gerber apertures: D-number, aperture size (thou), shape c/r; the caller sets the 3 columns and fills 1000 rows.
    // The caller reads the cells back after the window closes.
    public class Window42 : Form
    {
        public DataGridView dg1 = new DataGridView();

        public Window42()
        {
            Button button1 = new Button();
            Text = "Aperture table";
            ClientSize = new Size(700, 500);
            StartPosition = FormStartPosition.CenterParent;
            dg1.SetBounds(12, 12, 676, 440);
            dg1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dg1.AllowUserToAddRows = false;
            button1.Text = "OK";
            button1.DialogResult = DialogResult.OK;
            button1.SetBounds(608, 462, 80, 26);
            button1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.AddRange(new Control[] { dg1, button1 });
            AcceptButton = button1;
            CancelButton = button1;
        }
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Drill sizes: T-number and hole size (thou) for each tool; the caller fills 1000 rows.
    // The caller reads the cells back after the window closes.
    public class Window43 : Form
    {
        public DataGridView dg1 = new DataGridView();

        public Window43()
        {
            Button button1 = new Button();
            Text = "Drill size table";
            ClientSize = new Size(700, 500);
            StartPosition = FormStartPosition.CenterParent;
            dg1.SetBounds(12, 12, 676, 440);
            dg1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dg1.AllowUserToAddRows = false;
            dg1.ColumnCount = 3;    // the caller adds its rows from a 3-value array that the aperture table also fills
            dg1.Columns[0].Name = "T-Number";
            dg1.Columns[0].ReadOnly = true;
            dg1.Columns[1].Name = "Drill size (thou)";
            dg1.Columns[1].Width = 150;
            dg1.Columns[2].Visible = false;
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

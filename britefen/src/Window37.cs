using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Copper pour: net name of each layer's pour (dg1, columns set by the caller) and the pour underlap (textBox1).
    public class Window37 : Dialog
    {
        public int maxlayers;
        public DataGridView dg1 = new DataGridView();
        public TextBox textBox1 = new TextBox();

        public Window37()
        {
            Label label1 = new Label();
            Text = "Copper pour net names";
            ClientSize = new Size(640, 480);
            StartPosition = FormStartPosition.CenterParent;
            label1.Text = "Copper pour underlap (thou, 0-1000):";
            label1.SetBounds(12, 15, 260, 18);
            textBox1.SetBounds(278, 12, 80, 22);
            dg1.SetBounds(12, 44, 616, 388);
            dg1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dg1.AllowUserToAddRows = false;
            Controls.AddRange(new Control[] { label1, textBox1, dg1 });
            Answers(458, 442, anchor: AnchorStyles.Bottom | AnchorStyles.Right);
        }
    }
}

/*
 * Builds a dialog with two layer boxes, A and B, that the caller reads to swap their tracks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Exchange layers: tracks on layer A go to layer B and those on B to A (1-127).
    public class Form41 : Dialog
    {
        public TextBox textBox1 = new TextBox();
        public TextBox textBox2 = new TextBox();

        public Form41()
        {
            Label label1 = new Label();
            Label label2 = new Label();
            Frame(this, "Exchange layers", 320, 140);
            label1.Text = "Layer A (1-127):";
            label1.SetBounds(12, 15, 190, 18);
            textBox1.SetBounds(208, 12, 100, 22);
            label2.Text = "Layer B (1-127):";
            label2.SetBounds(12, 47, 190, 18);
            textBox2.SetBounds(208, 44, 100, 22);
            Controls.AddRange(new Control[] { label1, textBox1, label2, textBox2 });
            // The buttons sit below the B row, which ends at 66, at y = 102 in a client height of
            // 140.
            Answers(138, 102);
            // Focus starts on layer A so both values can be typed in order, using Tab to move
            // between them.
            ActiveControl = textBox1;
        }
    }
}

/*
 * Builds the fixed Repeat and Place Relative dialog: a units label, an X and a Y shift combo box,
 * each with its own pair of sign buttons, and a repeat count box. The caller fills the combo boxes
 * and reads the public fields back after OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Repeat and Place Relative: label1 = units (set by the caller), comboBox1/comboBox2 = X/Y shift (the index is read),
    // radioButton1/radioButton2 = X + / X -, radioButton3 = Y - (else Y +), textBox1 = number of repeats. OK sets dr = 1.
    public class Form30 : Dialog
    {
        public Label label1 = new Label();
        public ComboBox comboBox1 = new ComboBox();
        public ComboBox comboBox2 = new ComboBox();
        public RadioButton radioButton1 = new RadioButton();
        public RadioButton radioButton2 = new RadioButton();
        public RadioButton radioButton3 = new RadioButton();
        public TextBox textBox1 = new TextBox();

        public Form30()
        {
            Frame(this, "Repeat and Place Relative", 320, 205, taskbar: false);
            label1.Text = "Inches";
            label1.SetBounds(10, 10, 300, 20);
            Label caption1 = new Label();
            caption1.Text = "X shift:";
            caption1.SetBounds(10, 38, 60, 20);
            comboBox1.SetBounds(75, 35, 100, 20);
            // Each pair of sign buttons sits in its own GroupBox, and radio buttons only exclude
            // others in the same container, so picking an X sign never clears the Y sign.
            GroupBox xsign = new GroupBox();
            xsign.Text = "X direction";
            // The group box starts at y = 28, so its buttons at 28 + 17 = 45 line up with the X
            // shift row at y = 35 once the group caption is allowed for.
            xsign.SetBounds(185, 28, 125, 45);
            radioButton1.Text = "+";
            radioButton1.SetBounds(10, 17, 50, 20);
            radioButton2.Text = "-";
            radioButton2.SetBounds(65, 17, 50, 20);
            xsign.Controls.AddRange(new Control[] { radioButton1, radioButton2 });
            Label caption2 = new Label();
            caption2.Text = "Y shift:";
            caption2.SetBounds(10, 91, 60, 20);
            comboBox2.SetBounds(75, 88, 100, 20);
            GroupBox ysign = new GroupBox();
            ysign.Text = "Y direction";
            ysign.SetBounds(185, 80, 125, 45);
            // Y + is a local, not a field, so the caller can only test radioButton3; Y + is taken
            // to mean that radioButton3 is not checked.
            RadioButton yplus = new RadioButton();
            yplus.Text = "+";
            yplus.SetBounds(10, 17, 50, 20);
            radioButton3.Text = "-";
            radioButton3.SetBounds(65, 17, 50, 20);
            ysign.Controls.AddRange(new Control[] { yplus, radioButton3 });
            Label caption3 = new Label();
            caption3.Text = "Number of repeats:";
            caption3.SetBounds(10, 141, 160, 20);
            textBox1.SetBounds(185, 138, 125, 20);
            Controls.AddRange(new Control[] { caption3, textBox1, label1, caption1, comboBox1, xsign, caption2, comboBox2, ysign });
            // The buttons at y = 170 sit below the repeat row, which ends at 158, inside a client
            // height of 205.
            Buttons(150, 170);
        }
    }
}

using System.Drawing;
using System.Windows.Forms;

namespace pcbsymb52
{
    // Repeat pad with place relative (Form1.PadsTracks.cs padreprelclick). label4 shows the units;
    // radioButton2 makes the X shift negative, radioButton3 the Y shift.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form12 : Dialog
    {
        public Label label4 = new Label();
        public TextBox textBox1 = new TextBox(), textBox2 = new TextBox(), textBox3 = new TextBox();
        public RadioButton radioButton1 = new RadioButton(), radioButton2 = new RadioButton(), radioButton3 = new RadioButton();

        public Form12()
        {
            Text = "Repeat pad";
            Row("Units:", label4, 140);
            Row("X shift:", textBox1, 100);
            Row("Y shift:", textBox2, 100);
            Row("Number of repeats:", textBox3, 100);
            Option(radioButton1, "X shift positive (+)");
            Option(radioButton2, "X shift negative (-)");
            GroupBox ydirection = new GroupBox { Text = "Y direction", Bounds = new Rectangle(12, y, 356, 76) };
            radioButton3.Text = "Y shift negative (-)";
            radioButton3.SetBounds(12, 20, 300, 24);
            ydirection.Controls.Add(radioButton3);
            ydirection.Controls.Add(new RadioButton { Text = "Y shift positive (+)", Bounds = new Rectangle(12, 46, 300, 24) });
            Controls.Add(ydirection);
            y += 84;
            Buttons(380);
        }
    }
}

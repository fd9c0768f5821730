using System.Windows.Forms;

namespace pcbsymb52
{
    // Pin attributes (Form1.References.cs pinattrclick). comboBox1 holds the angles, comboBox2 the sizes 0..3.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form14 : Dialog
    {
        public TextBox textBox2 = new TextBox(), textBox4 = new TextBox(), textBox5 = new TextBox();
        public ComboBox comboBox1 = new ComboBox(), comboBox2 = new ComboBox();

        public Form14()
        {
            Text = "Pin attributes";
            Row("Layer (1-128):", textBox2, 100);
            Row("Pin number (1-32767):", textBox4, 100);
            Row("Pin name:", textBox5, 360);
            Row("Angle (degrees):", comboBox1, 100);
            Row("Pin size (0-3):", comboBox2, 100);
            Buttons(592);
        }
    }
}

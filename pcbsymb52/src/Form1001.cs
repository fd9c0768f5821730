using System.Windows.Forms;

namespace pcbsymb52
{
    // BGA package wizard (Form1.Wizards.cs bgapackageclick). label1 shows the units; the combo boxes' SelectedIndex is the size
    // in mils; listBox1 holds the 26 reference types. OK sets dr = 1, Cancel leaves dr = 0.
    public class Form1001 : Dialog
    {
        public Label label1 = new Label();
        public TextBox textBox1 = new TextBox(), textBox2 = new TextBox(), textBox3 = new TextBox(), textBox4 = new TextBox(),
        textBox7 = new TextBox(), textBox8 = new TextBox();
        public ComboBox comboBox1 = new ComboBox(), comboBox2 = new ComboBox();
        public ListBox listBox1 = new ListBox();
        public RadioButton radioButton1 = new RadioButton(), radioButton2 = new RadioButton();

        public Form1001()
        {
            Text = "BGA package";
            Row("Units:", label1, 140);
            Row("Vertical pitch (between rows):", textBox1, 100);
            Row("Horizontal pitch (along a row):", textBox2, 100);
            Row("Layer (1-128):", textBox3, 100);
            Row("Pads in a row (1-300):", textBox4, 100);
            Row("Number of rows (1-300):", textBox7, 100);
            Row("Name:", textBox8, 300);
            Row("Pad width:", comboBox1, 140);
            Row("Pad height:", comboBox2, 140);
            listBox1.Height = 120;
            Row("Reference type:", listBox1, 140);
            Option(radioButton1, "Round pads");
            Option(radioButton2, "Rectangular pads");
            Buttons(532);
        }
    }
}

using System.Windows.Forms;

namespace pcbsymb52
{
    // SIL package wizard (Form1.AutoPin.cs silpackageclick). label9 shows the units; the combo boxes' SelectedIndex is the size
    // in mils; listBox1 holds the 26 reference types; radioButton1 = rectangular pads. OK sets dr = 1, Cancel leaves dr = 0.
    public class Form27 : Dialog
    {
        public Label label9 = new Label();
        public TextBox textBox1 = new TextBox(), textBox2 = new TextBox(), textBox6 = new TextBox(), textBox7 = new TextBox();
        public ComboBox comboBox1 = new ComboBox(), comboBox2 = new ComboBox(), comboBox3 = new ComboBox();
        public ListBox listBox1 = new ListBox();
        public RadioButton radioButton1 = new RadioButton();

        public Form27()
        {
            Text = "SIL package";
            Row("Units:", label9, 140);
            Row("Pad pitch:", textBox1, 100);
            Row("Layer (1-128):", textBox2, 100);
            Row("Number of pads (1-100):", textBox6, 100);
            Row("Name:", textBox7, 300);
            Row("Pad width:", comboBox1, 140);
            Row("Pad height:", comboBox2, 140);
            Row("Hole size:", comboBox3, 140);
            listBox1.Height = 120;
            Row("Reference type:", listBox1, 140);
            Option(radioButton1, "Rectangular pads");
            Option(new RadioButton(), "Round pads");
            Buttons(532);
        }
    }
}

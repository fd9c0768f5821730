using System.Windows.Forms;

namespace pcbsymb52
{
    // Pad attributes (Form1.Blockmode.cs padattrclick). label1 shows the units; the combo boxes' SelectedIndex is the size in mils.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form8 : Dialog
    {
        public Label label1 = new Label();
        public TextBox textBox1 = new TextBox();
        public ComboBox comboBox1 = new ComboBox(), comboBox2 = new ComboBox(), comboBox3 = new ComboBox();
        public RadioButton radioButton1 = new RadioButton(), radioButton2 = new RadioButton();

        public Form8()
        {
            Text = "Pad attributes";
            Row("Units:", label1, 140);
            // Only the label states the 1-128 range; this form takes whatever text is typed. The
            // combo boxes report a size through SelectedIndex, not through their text.
            Row("Layer (1-128):", textBox1, 100);
            Row("Pad width:", comboBox1, 140);
            Row("Pad height:", comboBox2, 140);
            Row("Hole size:", comboBox3, 140);
            Option(radioButton1, "Round pad");
            Option(radioButton2, "Rectangular pad");
            Buttons(380);
        }
    }
}

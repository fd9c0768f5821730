/*
 * Sets up a fixed dialog of fourteen labelled check boxes and a checked list of layers, all public
 * so that the caller can read and set them around showing the dialog. The constructor pairs the
 * boxes array with the names array by index, so the order of checkBox18 to checkBox22 in boxes
 * decides which caption each one gets. For example, checkBox18 is the thirteenth entry and reads
 * "Net names", and checkBox22 is the last entry and reads "Grid".
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefennew
{
    // Display / printer switches: what is drawn (checkBox1-9, 18-22) and which of the 128 layers (checkedListBox1).
    public class Window16 : britefen.Dialog
    {
        public CheckBox checkBox1 = new CheckBox();
        public CheckBox checkBox2 = new CheckBox();
        public CheckBox checkBox3 = new CheckBox();
        public CheckBox checkBox4 = new CheckBox();
        public CheckBox checkBox5 = new CheckBox();
        public CheckBox checkBox6 = new CheckBox();
        public CheckBox checkBox7 = new CheckBox();
        public CheckBox checkBox8 = new CheckBox();
        public CheckBox checkBox9 = new CheckBox();
        public CheckBox checkBox18 = new CheckBox();
        public CheckBox checkBox19 = new CheckBox();
        public CheckBox checkBox20 = new CheckBox();
        public CheckBox checkBox21 = new CheckBox();
        public CheckBox checkBox22 = new CheckBox();
        public CheckedListBox checkedListBox1 = new CheckedListBox();

        public Window16()
        {
            Label label1 = new Label();
            Frame(this, "Display / printer switches", 460, 420);
            // The order here does not follow the field numbers: checkBox19, 20 and 21 come before
            // checkBox18, and each name below must stay at the same index as its box.
            CheckBox[] boxes = { checkBox1, checkBox2, checkBox3, checkBox4, checkBox5, checkBox6, checkBox7,
                checkBox8, checkBox9, checkBox19, checkBox20, checkBox21, checkBox18, checkBox22 };
            string[] names = { "Tracks", "Text", "Pads", "Symbols", "Pin names", "Pin numbers", "Pins",
                "Component references", "Routing display", "Symbol text", "Symbol tracks", "Symbol pads", "Net names", "Grid" };
            for (int i = 0; i < boxes.Length; i++)
            {
                boxes[i].Text = names[i];
                // Each row is 26 pixels below the one before it. The last box (i = 13) starts at
                // 12 + 13 * 26 = 350 and ends at 372, which is above the y of 382 passed to
                // Answers.
                boxes[i].SetBounds(12, 12 + i * 26, 210, 22);
                Controls.Add(boxes[i]);
            }
            label1.Text = "Layers shown:";
            label1.SetBounds(238, 12, 210, 18);
            // The list sits in the right-hand column under label1 and takes the same 210 pixel
            // width as the boxes on the left.
            checkedListBox1.SetBounds(238, 32, 210, 336);
            Controls.AddRange(new Control[] { label1, checkedListBox1 });
            Answers(278, 382);
        }
    }
}

using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace britefen
{
    // Library browser: lists the definitions of libraryfname (.plb) with their reference prefix from
    // reffname (schem.rf$). OK: dr = 1, dialogselection = index of the chosen definition (-1 = none).
    public class Form333 : Dialog
    {
        public int dialogselection = -1;
        public string reffname;
        public string libraryfname;
        public ListBox listBox1 = new ListBox();

        public Form333()
        {
            Label label1 = new Label();
            Text = "Library";
            ClientSize = new Size(460, 420);
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            label1.Text = "Definitions:";
            label1.SetBounds(12, 12, 436, 18);
            listBox1.SetBounds(12, 32, 436, 340);
            listBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.AddRange(new Control[] { label1, listBox1 });
            Button button1 = Answers(278, 382, anchor: AnchorStyles.Bottom | AnchorStyles.Right);
            button1.Click += delegate { dialogselection = listBox1.SelectedIndex; };
            listBox1.DoubleClick += delegate { if (listBox1.SelectedIndex >= 0) button1.PerformClick(); };
            ActiveControl = listBox1;
            Load += delegate { listdefinitions(); };
        }

        // Walks the library as loadtlibrary reads it: 8 header words (word 5 = reference type), the name
        // up to 255, the tracks up to 65535, texts (6 words + string to 255) up to 65535, pads up to 65535,
        // pins (10 words + string to 255) up to 65535; 65535 in place of a header ends the file.
        void listdefinitions()
        {
            Text = "Library " + Path.GetFileName(libraryfname);
            byte[] refs = File.Exists(reffname) ? File.ReadAllBytes(reffname) : new byte[0];
            byte[] b = File.ReadAllBytes(libraryfname);
            int[] w = new int[b.Length / 2 + 1];
            for (int n = 0; n < b.Length / 2; n++) w[n] = b[2 * n] | (b[2 * n + 1] << 8);
            w[b.Length / 2] = 65535;
            int i = 0;
            while (i < b.Length / 2 && w[i] != 65535)
            {
                int reftype = w[i + 5];
                string name = "";
                for (i += 8; w[i] != 255; i++) name += ((char)w[i]).ToString();
                i++;
                while (w[i++] != 65535) ;
                while (w[i] != 65535) { i += 6; while (w[i++] != 255) ; }
                i++;
                while (w[i++] != 65535) ;
                while (w[i] != 65535) { i += 10; while (w[i++] != 255) ; }
                i++;
                string prefix = "";
                for (int r = reftype * 8; r < refs.Length && refs[r] != 255; r++) prefix += ((char)refs[r]).ToString();
                listBox1.Items.Add(name + "    (" + prefix + ")");
            }
            if (listBox1.Items.Count > 0) listBox1.SelectedIndex = 0;
        }
    }
}

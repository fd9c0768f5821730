using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace pcbsymb52
{
    // Library browser (Form1.Library.cs editfromlibclick): lists the definitions of the .plb (libraryfname) with their reference
    // type (names from reffname, schem.rf$) and returns the chosen one's index in dialogselection (-1 = none).
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form333 : Form
    {
        public string reffname = "", libraryfname = "";
        public int dr, dialogselection = -1;
        ListBox listBox1 = new ListBox();

        public Form333()
        {
            Text = "Get definition from library";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(600, 400);
            Controls.Add(new Label { Text = "Definition to edit:", Location = new Point(10, 10), AutoSize = true });
            listBox1.SetBounds(10, 30, 580, 320);
            listBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(listBox1);
            Button ok = new Button { Text = "OK", Location = new Point(430, 362), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Button cancel = new Button { Text = "Cancel", Location = new Point(515, 362), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            ok.Click += delegate { dr = 1; dialogselection = listBox1.SelectedIndex; Close(); };
            cancel.Click += delegate { dr = 0; dialogselection = -1; Close(); };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        // The library as loadslibrary reads it: 16-bit words; per definition 8 header words (word 5 = reference type),
        // the name ended by 255, tracks ended by 65535, texts (6 words + chars + 255) ended by 65535, pads ended by 65535,
        // pins (10 words + chars + 255) ended by 65535; 65535 ends the library.
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            byte[] b = File.ReadAllBytes(libraryfname);
            byte[] rf = File.ReadAllBytes(reffname);
            int[] w = new int[b.Length / 2 + 1];
            for (int i = 0; i < b.Length / 2; i++) w[i] = b[2 * i] | b[2 * i + 1] << 8;
            w[b.Length / 2] = 65535;
            int k = 0;
            while (w[k] != 65535)
            {
                string name = "", reference = "";
                for (int i = w[k + 5] * 8; i < rf.Length && i < w[k + 5] * 8 + 8 && rf[i] != 255; i++) reference += (char)rf[i];
                for (k += 8; w[k] != 255; k++) name += (char)w[k];
                k++;
                while (w[k++] != 65535) ;                                   // tracks
                while (w[k] != 65535) { k += 6; while (w[k++] != 255) ; }   // texts
                k++;
                while (w[k++] != 65535) ;                                   // pads
                while (w[k] != 65535) { k += 10; while (w[k++] != 255) ; }  // pins
                k++;
                listBox1.Items.Add(name + "    (" + reference + ")");
            }
            if (listBox1.Items.Count > 0) listBox1.SelectedIndex = 0;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using pcbsymb52;
using Xunit;

public class LibraryJobTests
{
    // Library Definitions menu: create a library, add footprints (with the add checks), update one, get one back,
    // scan, delete, check duplicates across pcbcad52/*.plb, new definition.
    [Fact]
    public void LibraryJobs()
    {
        string drive = Harness.PrepareDrive();
        Form1 form = Harness.Start(() => new Form1());
        try
        {
            string plb = drive + "pcbcad52/test.plb";
            Harness.AnswerFile(plb);
            Harness.Call(form, "libcreateclick", form, EventArgs.Empty);
            Assert.Equal(new[] { 65535 }, JobSteps.Words(plb));

            // the add checks: a pin, unique pin numbers, every pad with a pin, on its layer
            Assert.Equal("At least one pin required for origin of definition.", AddRefused(form));
            JobSteps.Sil(form, 3, "SIL3");
            int[] condata = Harness.Get<int[]>(form, "condata"), padata = Harness.Get<int[]>(form, "padata");
            condata[12 + 6] = 1;
            Assert.Equal("Two pin numbers same.", AddRefused(form));
            condata[12 + 6] = 2;
            padata[1] += 10;
            Assert.StartsWith("Warning, pad doesnt have pin exactly aligned", AddRefused(form, "No"));
            padata[1] -= 10;
            padata[3] = 1;
            Assert.StartsWith("Warning, pad doesnt have same layer(s) as pin", AddRefused(form, "No"));
            padata[3] = 128;

            Add(form, plb, "SIL3");
            JobSteps.Sil(form, 2, "DIODE");
            Add(form, plb, "DIODE");
            JobSteps.Sil(form, 4, "SIL3", 6);
            Add(form, plb, "SIL3", "OK");                               // update: overwrite after OK
            int[] w = JobSteps.Words(plb);
            Assert.Equal("DIODE", Name(w, 0));                         // names in alphabetical order
            Assert.Equal(6, w[Next(w, 0) + 5]);                         // SIL3's header: reference type IC
            Assert.Equal(65535, w[w.Length - 1]);

            // get one back to edit (Form333): SIL3 has 4 pads now
            Harness.AnswerFile(plb);
            Harness.Answer<Form333>(d => { Harness.Get<ListBox>(d, "listBox1").SelectedIndex = 1; Harness.Press(d, "OK"); });
            Harness.Call(form, "editfromlibclick", form, EventArgs.Empty);
            Assert.Equal("SIL3", Harness.Get<string>(form, "schemnamebuff"));
            Assert.Equal(4, JobSteps.Pads(form));

            // scan (Form18 as the work area is not empty, then Form24: next, previous, stop and keep)
            Harness.Answer<Form18>(d => Harness.Press(d, "OK"));
            Harness.AnswerFile(plb);
            List<string> names = new List<string>();
            Scan(form, names, "Next definition", "Previous definition", "Stop and keep this definition");
            Harness.Call(form, "libscanclick", form, EventArgs.Empty);
            Assert.Equal(new[] { "DIODE", "SIL3", "DIODE" }, names);
            Assert.Equal(2, JobSteps.Pads(form));

            // duplicates across pcbcad52/*.plb
            List<string> seen = JobSteps.Boxes("OK");
            Harness.Call(form, "repeatlibclick", form, EventArgs.Empty);
            File.Copy(plb, drive + "pcbcad52/copy.plb");
            List<string> seen2 = JobSteps.Boxes("OK");
            Harness.Call(form, "repeatlibclick", form, EventArgs.Empty);
            Assert.Equal("No duplicates found", seen[0]);
            Assert.StartsWith("Definition = DIODE \nDuplicate found in = ", seen2[0]);

            // delete DIODE (Form19), then Cancel
            Harness.AnswerFile(plb);
            Harness.Answer<Form19>(d =>
            {
                d.listBox1.SelectedIndex = 0;
                Harness.Press(d, "OK");
                Harness.Answer<Form19>(d2 => Harness.Press(d2, "Cancel"));
            });
            Harness.Call(form, "libdelclick", form, EventArgs.Empty);
            w = JobSteps.Words(plb);
            Assert.Equal("SIL3", Name(w, 0));
            Assert.Equal(1, Definitions(w));

            // new definition: Form18 clears the work area
            Harness.Answer<Form18>(d => Harness.Press(d, "OK"));
            Harness.Call(form, "libnewclick", form, EventArgs.Empty);
            Assert.Equal(65535, Harness.Get<int[]>(form, "padata")[1]);
            Assert.Equal(65535, Harness.Get<int[]>(form, "condata")[1]);
        }
        finally
        {
            form.Close();
            form.Dispose();
        }
    }

    // Add to library refused by a check: returns the message (answered with `button`); the name (Form20) is not asked.
    static string AddRefused(Form1 form, string button = "OK")
    {
        string seen = null;
        Harness.Answer<Form>(f =>
        {
            seen = f is Form20 ? "name asked" : Harness.Get<string>(f, "msgbox_text");
            Harness.Press(f, f is Form20 ? "Cancel" : button);
        }, f => f is Form20 || f.GetType().Name == "MessageBoxForm");
        Harness.Call(form, "libaddtoclick", form, EventArgs.Empty);
        return seen;
    }

    // Add to library or update library: Form20 name, the library file, then "Definition saved."
    static void Add(Form1 form, string plb, string name, string overwrite = null)
    {
        Harness.Answer<Form20>(d => { d.textBox1.Text = name; Harness.Press(d, "OK"); });
        Harness.AnswerFile(plb);
        List<string> seen = overwrite == null ? JobSteps.Boxes("OK") : JobSteps.Boxes(overwrite, "OK");
        Harness.Call(form, "libaddtoclick", form, EventArgs.Empty);
        Assert.Equal("Definition saved.", seen[seen.Count - 1]);
    }

    static void Scan(Form1 form, List<string> names, params string[] choices)
    {
        if (names.Count < choices.Length)
            Harness.Answer<Form24>(d =>
            {
                names.Add(Harness.Get<string>(form, "schemnamebuff"));
                foreach (Control c in d.Controls)
                    if (c is RadioButton r && r.Text == choices[names.Count - 1]) r.Checked = true;
                Harness.Press(d, "OK");
                Scan(form, names, choices);
            }, d => d.DialogResult == DialogResult.None);
    }

    // name of the n-th definition of a library in words (8 header words, then the name ended by 255)
    static string Name(int[] w, int n)
    {
        int k = 0;
        for (; n > 0; n--) k = Next(w, k);
        string s = "";
        for (k += 8; w[k] != 255; k++) s += (char)w[k];
        return s;
    }

    static int Next(int[] w, int k)
    {
        for (k += 8; w[k] != 255; k++) ;
        k++;
        while (w[k++] != 65535) ;
        while (w[k] != 65535) { k += 6; while (w[k++] != 255) ; }
        k++;
        while (w[k++] != 65535) ;
        while (w[k] != 65535) { k += 10; while (w[k++] != 255) ; }
        return k + 1;
    }

    static int Definitions(int[] w)
    {
        int n = 0;
        for (int k = 0; w[k] != 65535; k = Next(w, k)) n++;
        return n;
    }
}

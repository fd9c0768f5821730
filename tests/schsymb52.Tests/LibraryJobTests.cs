using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// Library (.slb) jobs through the started program's own menu handlers and dialogs.
public class LibraryJobTests
{
    [Fact]
    public void CreatesAddsUpdatesGetsBackAndDeletesADefinition()
    {
        string drive = Harness.PrepareDrive();
        string lib = drive + "pcbcad52/mine.slb";
        schsymb52.Form1 form = Harness.Start(() => new schsymb52.Form1());
        try
        {
            // Create new library: the file holds the end word only
            Dialogs.AnswerFile(lib, "Save");
            Harness.Call(form, "libcreateclick", form, EventArgs.Empty);
            // An empty library is only the end word 65535, stored as two 0xff bytes.
            Assert.Equal(new byte[] { 0xff, 0xff }, File.ReadAllBytes(lib));

            // draw a line, a pin and a reference
            Dialogs.Draw(form);

            // Add to library under the name "OPAMP" (Form6, the file, "Definition saved.")
            Dialogs.AnswerName("OPAMP", () => Dialogs.AnswerFile(lib, "Open", () => Dialogs.AnswerMessage("OK")));
            Harness.Call(form, "libaddtoclick", form, EventArgs.Empty);
            Assert.Equal(new[] { "OPAMP" }, Dialogs.Names(lib));

            // New library definition: Form4 asks, then the editor is empty
            Harness.Answer<schsymb52.Form4>(d => Harness.Press(d, "OK"));
            Harness.Call(form, "libnewclick", form, EventArgs.Empty);
            // Index 1 holds 65535 right away, so both the line list and the pin list are empty.
            Assert.Equal(65535, Harness.Get<int[]>(form, "trackdata")[1]);
            Assert.Equal(65535, Harness.Get<int[]>(form, "condata")[1]);

            // a second definition, then updated (one more line) under the same name: asked to overwrite
            Dialogs.Draw(form);
            Dialogs.AnswerName("BUFFER", () => Dialogs.AnswerFile(lib, "Open", () => Dialogs.AnswerMessage("OK")));
            Harness.Call(form, "libaddtoclick", form, EventArgs.Empty);
            Harness.Call(form, "keydown2", form, new KeyEventArgs(Keys.F2));
            Dialogs.Click(form, form.Width / 2, form.Height / 2 + 100);
            Dialogs.Click(form, form.Width / 2 + 100, form.Height / 2 + 100);
            string asked = null;
            // The first message box is the overwrite question, and its text is kept in asked. Its
            // then registers the OK for the message box that follows it.
            Dialogs.AnswerName("BUFFER", () => Dialogs.AnswerFile(lib, "Open",
                () => Dialogs.AnswerMessage("OK", () => Dialogs.AnswerMessage("OK"), m => asked = m)));
            Harness.Call(form, "libaddtoclick", form, EventArgs.Empty);
            Assert.StartsWith("Definition already in library", asked);
            // BUFFER is expected before OPAMP even though it was added later. Updating it leaves
            // one entry under its name, not two.
            Assert.Equal(new[] { "BUFFER", "OPAMP" }, Dialogs.Names(lib));
            // The lines of the updated BUFFER: every word up to and including the first 65535
            // found from index 1.
            int[] drawn = Harness.Get<int[]>(form, "trackdata").Take(Array.IndexOf(Harness.Get<int[]>(form, "trackdata"), 65535, 1) + 1).ToArray();

            // a second run gets BUFFER back to edit (Form333) with its lines
            Harness.PrepareDrive();
            // A second form must load the lines from the file, because it has none of the first
            // form's memory.
            schsymb52.Form1 again = Harness.Start(() => new schsymb52.Form1());
            try
            {
                Dialogs.AnswerFile(lib, "Open", () => Harness.Answer<schsymb52.Form333>(d => Harness.Press(d, "OK")));
                Harness.Call(again, "libgetclick", again, EventArgs.Empty);
                Assert.Equal("BUFFER", Harness.Get<string>(again, "schemnamebuff"));
                Assert.Equal(drawn, Harness.Get<int[]>(again, "trackdata").Take(drawn.Length));
                // Two lines end in 65534: the line from Draw and the line added before the update.
                Assert.Equal(2, drawn.Count(v => v == 65534));

                // Delete from library: OPAMP chosen in Form5, then Cancel ends the job
                Dialogs.AnswerFile(lib, "Open", () => Harness.Answer<schsymb52.Form5>(d =>
                {
                    // This answer matches only a Form5 other than d. It is registered before OK is
                    // pressed, so the Form5 shown again after the delete is cancelled.
                    Harness.Answer<schsymb52.Form5>(d2 => Harness.Press(d2, "Cancel"), d2 => d2 != d);
                    // Index 1 is OPAMP, because the list order is BUFFER, OPAMP.
                    d.listBox1.SelectedIndex = 1;
                    Harness.Press(d, "OK");
                }));
                Harness.Call(again, "libdelfromclick", again, EventArgs.Empty);
                Assert.Equal(new[] { "BUFFER" }, Dialogs.Names(lib));
            }
            finally
            {
                again.Close();
                again.Dispose();
            }
        }
        finally
        {
            form.Close();
            form.Dispose();
        }
    }
    [Fact]
    public void ScansALibraryAndFindsADuplicateAcrossLibraries()
    {
        string drive = Harness.PrepareDrive();
        string a = drive + "pcbcad52/a.slb", b = drive + "pcbcad52/b.slb";
        schsymb52.Form1 form = Harness.Start(() => new schsymb52.Form1());
        try
        {
            Dialogs.Draw(form);
            // An empty name means the library file is created, and any other name means the
            // drawing is added under that name.
            foreach (var (lib, name) in new[] { (a, ""), (a, "ALPHA"), (a, "BETA"), (b, ""), (b, "ALPHA") })
            {
                if (name == "")
                    Dialogs.AnswerFile(lib, "Save");
                else
                    Dialogs.AnswerName(name, () => Dialogs.AnswerFile(lib, "Open", () => Dialogs.AnswerMessage("OK")));
                Harness.Call(form, name == "" ? "libcreateclick" : "libaddtoclick", form, EventArgs.Empty);
                if (name == "BETA")
                {
                    // Check for duplicate definitions: none while ALPHA is in a.slb only
                    string none = null;
                    Dialogs.AnswerMessage("OK", null, m => none = m);
                    Harness.Call(form, "repeatlibclick", form, EventArgs.Empty);
                    // At this point ALPHA is only in a.slb, and BETA is only in a.slb.
                    Assert.Equal("No duplicates found", none);
                }
            }
            string found = null;
            Dialogs.AnswerMessage("OK", null, m => found = m);
            Harness.Call(form, "repeatlibclick", form, EventArgs.Empty);
            // The message puts the name on one line and the libraries it was found in after the
            // newline.
            Assert.StartsWith("Definition = ALPHA\nDuplicate found in = ", found);
            Assert.Contains("a.slb", found);
            Assert.Contains("b.slb", found);

            // the SIL wizard with reference type U (index 5), then Scan library a.slb: Form4 (the drawing is lost), then Form22
            // on the first definition, next, next (at the end), previous, exit
            Harness.Answer<schsymb52.Form16>(d => { WizardJobTests.Names("A", "B"); d.textBox1.Text = "2"; d.textBox2.Text = "U2"; d.listBox1.SelectedIndex = 5; Harness.Press(d, "OK"); });
            Harness.Call(form, "silpackageclick", form, EventArgs.Empty);
            var shown = new System.Collections.Generic.List<string>();
            // pick records the definition on show before it registers the next answer, then
            // chooses the radio button. radioButton1 is next, radioButton2 is previous and
            // radioButton3 is exit.
            Action<schsymb52.Form22, RadioButton, Action> pick = (d, r, then) =>
            {
                shown.Add(Harness.Get<string>(form, "statusbar2str"));
                then?.Invoke();
                r.Checked = true;
                Harness.Press(d, "OK");
            };
            // The second "next" at BETA, the last definition, shows a message, and BETA stays on
            // show. After that, previous goes back to ALPHA.
            Harness.Answer<schsymb52.Form4>(d4 => { Harness.Press(d4, "OK"); Dialogs.AnswerFile(a, "Open", () =>
                Harness.Answer<schsymb52.Form22>(d => pick(d, d.radioButton1, () =>
                    Harness.Answer<schsymb52.Form22>(e => pick(e, e.radioButton1, () => Dialogs.AnswerMessage("OK", () =>
                        Harness.Answer<schsymb52.Form22>(f => pick(f, f.radioButton2, () =>
                            Harness.Answer<schsymb52.Form22>(g => pick(g, g.radioButton3, null)))))))))); });
            Harness.Call(form, "libscanlibclick", form, EventArgs.Empty);
            Assert.Equal(new[] { "ALPHA", "BETA", "BETA", "ALPHA" }, shown);
            Assert.Equal("ALPHA", Harness.Get<string>(form, "schemnamebuff"));
            // Exit leaves ALPHA loaded together with its pins.
            Assert.NotEqual(65535, Harness.Get<int[]>(form, "condata")[1]);
        }
        finally
        {
            form.Close();
            form.Dispose();
        }
    }
}

// Shared by the schsymb52 job tests: answers the dialogs of a job one after the other (each registers the next once it has shown),
// draws a small definition and reads library files.
public static class Dialogs
{
    // an Open/Save file dialog (a Form under Mono): the path typed in its file name box, then its button
    public static void AnswerFile(string path, string button, Action then = null)
    {
        // Only a Form whose type is named DialogForm matches, so Form6 or a message box is never
        // answered as a file dialog.
        Harness.Answer<Form>(f =>
        {
            // The next answer is registered before the button is pressed, so it is already waiting
            // when the next dialog opens during the press.
            then?.Invoke();
            // The first combo box with the DropDown style is taken to be the file name box.
            All<ComboBox>(f).First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            Harness.Press(f, button);
        }, f => f.GetType().Name == "DialogForm");
    }

    // a MessageBox (a Form under Mono): its text handed to seen, then its button
    public static void AnswerMessage(string button, Action then = null, Action<string> seen = null)
    {
        Harness.Answer<Form>(f =>
        {
            then?.Invoke();
            seen?.Invoke(Harness.Get<string>(f, "msgbox_text"));
            Harness.Press(f, button);
        }, f => f.GetType().Name == "MessageBoxForm");
    }

    public static void AnswerName(string name, Action then = null)
    {
        Harness.Answer<schsymb52.Form6>(d => { then?.Invoke(); d.textBox1.Text = name; Harness.Press(d, "OK"); });
    }

    // the definition names of a library file, walked as fulldioverschem does (16-bit words, each list ended by 65535)
    public static string[] Names(string lib)
    {
        byte[] b = File.ReadAllBytes(lib);
        // Each word is little-endian, so the bytes ff ff give 65535. A trailing odd byte is
        // dropped.
        int[] w = Enumerable.Range(0, b.Length / 2).Select(i => b[2 * i] | b[2 * i + 1] << 8).ToArray();
        var names = new System.Collections.Generic.List<string>();
        int di = 0;
        // This gives the index just past the next 255. If no 255 is found, IndexOf returns -1, and
        // this becomes 0.
        Func<int, int> past255 = i => Array.IndexOf(w, 255, i) + 1;
        while (w[di] != 65535)
        {
            // The name of an entry starts at word 8 and ends at 255.
            names.Add(new string(w.Skip(di + 8).TakeWhile(c => c != 255).Select(c => (char)c).ToArray()));
            do
            {
                di = past255(di + 8);
                while (w[di] != 65535) di = Array.IndexOf(w, 65534, di) + 1;       // lines
                for (di++; w[di] != 65535; ) di = past255(di + 6);                  // texts
                for (di++; w[di] != 65535; ) di += 6;                               // pads
                for (di++; w[di] != 65535; ) di = past255(di + 10);                 // pins
                for (di++; w[di] != 65535; ) di++;                                  // separators
                for (di++; w[di] != 65535; ) di += 3;                               // references
                // The entry goes on with another block of lists for as long as the word just
                // passed is 65533.
                di += 2;
            } while (w[di - 1] == 65533);
        }
        return names.ToArray();
    }

    public static System.Collections.Generic.IEnumerable<T> All<T>(Control c) where T : Control
    {
        foreach (Control k in c.Controls)
        {
            if (k is T t) yield return t;
            // Controls are yielded depth first, each parent before its children.
            foreach (T u in All<T>(k)) yield return u;
        }
    }

    // a line (F2, two clicks), a pin (F8, a click) and a reference (New reference, a click) near the middle
    public static void Draw(Form form)
    {
        int w = form.Width / 2, h = form.Height / 2;
        Harness.Call(form, "keydown2", form, new KeyEventArgs(Keys.F2));
        Click(form, w - 100, h);
        Click(form, w + 100, h);
        Harness.Call(form, "keydown2", form, new KeyEventArgs(Keys.F8));
        Click(form, w - 100, h + 50);
        Harness.Call(form, "newreferenceclick", form, EventArgs.Empty);
        Click(form, w, h - 50);
    }

    // a left click at drawing point (x, y) of the view as it is now (zoom 1: one unit a pixel from the view's middle)
    public static void ClickAt(Form form, int x, int y)
    {
        // Drawing units are turned into window pixels. With middlex 500 and a width of 800, x 600
        // gives 600 - 500 + 400 = 500.
        Click(form, x - Harness.Get<int>(form, "middlex") + form.Width / 2, y - Harness.Get<int>(form, "middley") + form.Height / 2);
    }

    public static void Click(Form form, int x, int y)
    {
        Harness.Click(form, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
    }
}

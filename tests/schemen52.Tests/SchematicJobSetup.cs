// Set-up shared by the wire, text, check, view and status job tests: a started schemen52, a library made by schsymb52,
// clicks and keys as the user gives them.
using System;
using System.Linq;
using System.Windows.Forms;

static class SchematicJobSetup
{
    // A .slb holding one 2-pin resistor "R2PIN", made by schsymb52's own jobs: New library, SIL wizard, Add to library.
    public static string MakeLibrary()
    {
        string drive = Harness.PrepareDrive();
        string slb = drive + "pcbcad52/jobs.slb";
        schsymb52.Form1 s = Harness.Start(() => new schsymb52.Form1());
        try
        {
            Harness.AnswerFile(slb);
            Harness.Call(s, "libcreateclick", s, EventArgs.Empty);
            // Two pins for the symbol R2PIN.
            Harness.Answer<schsymb52.Form16>(d => { d.textBox1.Text = "2"; d.textBox2.Text = "R2PIN"; d.listBox1.SelectedIndex = 0; Harness.Press(d, "OK"); });
            // Form17 comes once per pin: A, then B. The second answer is queued before the first
            // OK brings that form up.
            Harness.Answer<schsymb52.Form17>(d =>
            {
                Harness.Answer<schsymb52.Form17>(d2 => { d2.textBox2.Text = "B"; Harness.Press(d2, "OK"); });
                d.textBox2.Text = "A";
                Harness.Press(d, "OK");
            });
            Harness.Call(s, "silpackageclick", s, EventArgs.Empty);
            Harness.Answer<schsymb52.Form6>(d => { d.textBox1.Text = "R2PIN"; Harness.Press(d, "OK"); });
            Harness.AnswerFile(slb);
            Harness.Answer<Form>(f => Harness.Press(f, "OK"), f => f.GetType().Name == "MessageBoxForm");
            Harness.Call(s, "libaddtoclick", s, EventArgs.Empty);
        }
        finally
        {
            s.Dispose();
        }
        return slb;
    }

    public static schemen52.Form1 Start()
    {
        Harness.PrepareDrive();
        schemen52.Form1 form = Harness.Start(() => new schemen52.Form1());
        // A fixed size, so ClientWidth and ClientHeight, and with them the click mapping, stay the
        // same between runs.
        form.Size = new System.Drawing.Size(1000, 800);
        // Lets the resize take effect before any key or click.
        Harness.Pump();
        Key(form, Keys.D3);     // 4 units a pixel: clicks land where meant
        return form;
    }

    // A left click (or another button) at a point of the drawing given in 1/1000 inch.
    public static void Click(schemen52.Form1 form, int x, int y, MouseButtons button = MouseButtons.Left)
    {
        Harness.Click(form, new MouseEventArgs(button, 1, ScreenX(form, x), ScreenY(form, y), 0));
        Harness.Pump();
    }

    /// <summary>
    /// With 4 units a pixel and middlex 30000, x 30400 maps to 100 pixels right of the centre.
    /// Integer division puts offsets under 4 on the centre pixel.
    /// </summary>
    public static int ScreenX(schemen52.Form1 form, int x) =>
        Harness.Get<int>(form, "ClientWidth") / 2 + (x - Harness.Get<int>(form, "middlex")) / Scale(form);

    /// <summary>
    /// No flip: drawing y grows downward, just as screen y does.
    /// </summary>
    public static int ScreenY(schemen52.Form1 form, int y) =>
        Harness.Get<int>(form, "ClientHeight") / 2 + (y - Harness.Get<int>(form, "middley")) / Scale(form);

    static int Scale(schemen52.Form1 form) => (int)Harness.Call(form, "mpyzoom", 1);

    // The nets of trackdata: name, then per vertex x, y, word 2 (65533 = first), word 3 (flags), word 4 (ref no.), word 5 (pin no.).
    public static System.Collections.Generic.List<(string name, int[][] vertices)> Nets(schemen52.Form1 form)
    {
        int[] t = Harness.Get<int[]>(form, "trackdata");
        var nets = new System.Collections.Generic.List<(string, int[][])>();
        // 65535 ends the nets and 65534 ends a net's vertices. Each vertex takes 9 words, of which
        // six are read, and i++ steps past the 65534.
        for (int i = 1; t[i] != 65535; i++)
        {
            string name = "";
            // One character per word, 16 words.
            for (int j = 0; j < 16; j++) name += (char)t[i + j];
            var v = new System.Collections.Generic.List<int[]>();
            for (i += 16; t[i] != 65534; i += 9) v.Add(new[] { t[i], t[i + 1], t[i + 2], t[i + 3], t[i + 4], t[i + 5] });
            nets.Add((name, v.ToArray()));
        }
        return nets;
    }

    public static ToolStripItem MenuItem(schemen52.Form1 form, string menu, string item) =>
        Harness.Get<MenuStrip>(form, "ms1").Items.Cast<ToolStripMenuItem>().First(m => m.Text == menu)
            .DropDownItems.Cast<ToolStripItem>().First(m => m.Text == item);

    public static void Key(schemen52.Form1 form, Keys key)
    {
        // Calls keydown2 directly instead of sending the key through the window.
        Harness.Call(form, "keydown2", form, new KeyEventArgs(key));
        Harness.Pump();
    }

    // F8, a click at (x, y), the library chosen in the file dialog and its first definition in Form3.
    public static void PlaceSymbol(schemen52.Form1 form, string slb, int x, int y)
    {
        Key(form, Keys.F8);
        Harness.AnswerFile(slb);
        Harness.Answer<schemen52.Form3>(d => d.button1.PerformClick());
        Click(form, x, y);
    }
}

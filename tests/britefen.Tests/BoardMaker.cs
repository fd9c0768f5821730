// Input for britefen's job tests, made through the programs themselves: RES.slb (schsymb52 SIL wizard, Add to library),
// RES.plb (pcbsymb52 SIL wizard, Add to library: the footprint has the symbol's name and reference type R), and board.sch
// (schemen52: R1, R2, R3 placed with F8, nets R1.1-R3.1 and R1.2-R3.2 drawn with F2, saved), then britefen forward-annotates it.
using System;
using System.IO;
using System.Windows.Forms;

static class BoardMaker
{
    static string made;
    static Timer answerer;

    static void Msg(string button) => Harness.Answer<Form>(f => Harness.Press(f, button), f => f.GetType().Name == "MessageBoxForm");

    public static string Inputs()
    {
        if (made != null) return made;
        string dir = Harness.PrepareDrive() + "pcbcad52/", slb = dir + "RES.slb", plb = dir + "RES.plb";
        File.WriteAllBytes(slb, new byte[] { 0xFF, 0xFF });
        File.WriteAllBytes(plb, new byte[] { 0xFF, 0xFF });
        using (schsymb52.Form1 s = Harness.Start(() => new schsymb52.Form1()))
        {
            Harness.Answer<schsymb52.Form16>(d => { d.textBox1.Text = "2"; d.textBox2.Text = "RES"; d.listBox1.SelectedIndex = 0; Harness.Press(d, "OK"); });
            Harness.Answer<schsymb52.Form17>(d => { Harness.Answer<schsymb52.Form17>(d2 => Harness.Press(d2, "OK")); Harness.Press(d, "OK"); });
            Harness.Call(s, "silpackageclick", s, EventArgs.Empty);
            Harness.Answer<schsymb52.Form6>(d => { d.textBox1.Text = "RES"; Harness.Press(d, "OK"); });
            Harness.AnswerFile(slb);
            Msg("OK");
            Harness.Call(s, "libaddtoclick", s, EventArgs.Empty);
        }
        Harness.PrepareDrive();
        using (pcbsymb52.Form1 p = Harness.Start(() => new pcbsymb52.Form1()))
        {
            Harness.Answer<pcbsymb52.Form29>(d => Harness.Press(d, "OK"));
            Harness.Answer<pcbsymb52.Form27>(d => { d.textBox6.Text = "2"; d.textBox7.Text = "RES"; d.listBox1.SelectedIndex = 0; Harness.Press(d, "OK"); });
            Harness.Answer<pcbsymb52.Form32>(d => Harness.Press(d, "OK"));
            Harness.Call(p, "silpackageclick", p, EventArgs.Empty);
            Harness.Answer<pcbsymb52.Form20>(d => { d.textBox1.Text = "RES"; Harness.Press(d, "OK"); });
            Harness.AnswerFile(plb);
            Msg("OK");
            Harness.Call(p, "libaddtoclick", p, EventArgs.Empty);
        }
        Harness.PrepareDrive();
        using (schemen52.Form1 c = Harness.Start(() => new schemen52.Form1()))
        {
            Harness.Set(c, "middlex", 31000);
            Harness.Set(c, "middley", 30000);
            Harness.Set(c, "zoom", 1);
            for (int x = 30000; x <= 32000; x += 1000)
            {
                Sch(c, Keys.F8);
                Harness.AnswerFile(slb);
                Harness.Answer<schemen52.Form3>(d => d.button1.PerformClick());
                Sch(c, Keys.None, x, 30000);
                Sch(c, Keys.Escape);
            }
            Sch(c, Keys.F2, 30000, 30000, 30000, 29500, 32000, 29500, 32000, 30000);
            Sch(c, Keys.Escape);
            Sch(c, Keys.F2, 30000, 30100, 30000, 30600, 32000, 30600, 32000, 30100);
            Sch(c, Keys.Escape);
            Harness.AnswerFile(dir + "board.sch");
            Harness.Call(c, "filesaveclick", c, EventArgs.Empty);
        }
        return made = dir;
    }

    // schemen52 at zoom 1: a key, then left clicks at sheet points
    static void Sch(Form c, Keys key, params int[] xy)
    {
        if (key != Keys.None) Harness.Call(c, "keydown2", c, new KeyEventArgs(key));
        for (int i = 0; i < xy.Length; i += 2)
            Harness.Click(c, new MouseEventArgs(MouseButtons.Left, 1, Harness.Get<int>(c, "ClientWidth") / 2 + xy[i] - Harness.Get<int>(c, "middlex"),
                Harness.Get<int>(c, "ClientHeight") / 2 + xy[i + 1] - Harness.Get<int>(c, "middley"), 0));
    }

    // britefen at zoom 3 (one pixel a thou): a left click at a board point
    public static void Click(Form form, int x, int y)
    {
        Harness.Set(form, "zoom", 3);
        Harness.Click(form, new MouseEventArgs(MouseButtons.Left, 1, Harness.Get<int>(form, "ClientWidth") / 2 + x - Harness.Get<int>(form, "middlex"),
            Harness.Get<int>(form, "ClientHeight") / 2 + y - Harness.Get<int>(form, "middley"), 0));
    }

    public static void Menu(Form form, string handler) => Harness.Call(form, handler, form, EventArgs.Empty);

    // Answers every MessageBox with OK (or Yes) while the job runs and returns their texts
    public static System.Collections.Generic.List<string> Messages()
    {
        var texts = new System.Collections.Generic.List<string>();
        answerer?.Dispose();
        Timer timer = answerer = new Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms)
                if (f.GetType().Name == "MessageBoxForm" && f.Visible)
                {
                    texts.Add((string)f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(f));
                    Harness.Press(f, "OK");
                    Harness.Press(f, "Yes");
                    return;
                }
        };
        timer.Start();
        return texts;
    }

    // Ends a test: the MessageBox answerer stops with the form, so that no later test's box is answered by it
    public static void Close(Form form)
    {
        answerer?.Dispose();
        answerer = null;
        form.Dispose();
    }

    // britefen started on a fresh drive holding RES.plb; board.pcb saved empty beside board.sch, then "Forward annotate" (file dialog)
    public static britefen.Form1 Board()
    {
        string inputs = Inputs(), drive = Harness.PrepareDrive();
        File.Copy(inputs + "RES.plb", drive + "pcbcad52/RES.plb");
        File.Copy(inputs + "board.sch", drive + "pcbcad52/board.sch");
        britefen.Form1 form = Harness.Start(() => new britefen.Form1());
        Harness.AnswerFile(drive + "pcbcad52/board.pcb");
        Harness.Call(form, "filesaveclick", form, EventArgs.Empty);
        Harness.Call(form, "clearlot");
        Harness.AnswerFile(drive + "pcbcad52/board.sch");
        Harness.Call(form, "forwardannotateclick", form, EventArgs.Empty);
        return form;
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using pcbsymb52;

// What the library, blockmode, wizard and status job tests share: the wizard's answers, message boxes, printing, keys and clicks.
static class JobSteps
{
    // Answers the message boxes shown next, in order, with the given buttons; returns their texts as they come.
    public static List<string> Boxes(params string[] buttons)
    {
        List<string> seen = new List<string>();
        Next(seen, buttons, 0);
        return seen;
    }

    static void Next(List<string> seen, string[] buttons, int i, Form last = null)
    {
        if (i < buttons.Length)
            Harness.Answer<Form>(f =>
            {
                seen.Add(Harness.Get<string>(f, "msgbox_text"));
                Harness.Press(f, buttons[i]);
                Next(seen, buttons, i + 1, f);
            }, f => f.GetType().Name == "MessageBoxForm" && f != last);
    }

    // Draws a SIL footprint with the wizard (Definition wizard > SIL package): inches, pitch 0.1, `pads` pads on layer 128
    // at x 32000, y 32100, 32200...; pads 75 x 75 mils with a 40 mil hole, reference type `reftype` (0 = R); Form32 OK keeps it.
    public static void Sil(Form1 form, int pads, string name, int reftype = 0)
    {
        Harness.Answer<Form29>(d => { d.radioButton1.Checked = true; Harness.Press(d, "OK"); });
        Harness.Answer<Form27>(d =>
        {
            d.textBox6.Text = pads.ToString();
            d.textBox7.Text = name;
            d.listBox1.SelectedIndex = reftype;
            Harness.Press(d, "OK");
        });
        Harness.Answer<Form32>(d => Harness.Press(d, "OK"));
        Harness.Call(form, "silpackageclick", form, EventArgs.Empty);
    }

    // Answers a print: Form23 (zoom 3), the PrintDialog (the default printer, PDF here), Form46 (first resolution).
    public static void Print()
    {
        Harness.Answer<Form23>(d => Harness.Press(d, "OK"));
        Harness.Answer<Form>(f => Harness.Press(f, "OK"), f => f.GetType().Name == "DialogForm");
        Harness.Answer<Form46>(d => Harness.Press(d, "OK"));
    }

    static string PdfDir => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");

    public static string[] Pdfs() => Directory.Exists(PdfDir) ? Directory.GetFiles(PdfDir, "*.pdf") : new string[0];

    // waits (at most 60 s) for a PDF that was not there before
    public static bool NewPdf(string[] before)
    {
        for (int i = 0; i < 600; i++, System.Threading.Thread.Sleep(100))
            if (Pdfs().Except(before).Any()) return true;
        return false;
    }

    public static void Key(Form1 form, Keys key) => Harness.Call(form, "keydown2", form, new KeyEventArgs(key));

    // a left click at a point in mils (at zoom 3 one pixel is about one mil)
    public static void Click(Form1 form, int x, int y)
    {
        Harness.Click(form, new MouseEventArgs(MouseButtons.Left, 1,
            form.Width / 2 + x - Harness.Get<int>(form, "middlex"), form.Height / 2 + y - Harness.Get<int>(form, "middley"), 0));
    }

    // the main menu item as Paint builds it for the current mode
    public static void Menu(Form1 form, string top, string item)
    {
        form.Refresh();
        ToolStripMenuItem menu = Harness.Get<MenuStrip>(form, "ms1").Items.OfType<ToolStripMenuItem>().Single(i => i.Text == top);
        menu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == item).PerformClick();
    }

    // a file of 16-bit words (.plb)
    public static int[] Words(string file)
    {
        byte[] b = File.ReadAllBytes(file);
        int[] w = new int[b.Length / 2];
        for (int i = 0; i < w.Length; i++) w[i] = b[2 * i] | b[2 * i + 1] << 8;
        return w;
    }

    public static int Pads(Form1 form)
    {
        int[] padata = Harness.Get<int[]>(form, "padata");
        int n = 0;
        for (int k = 1; padata[k] != 65535; k += 6) n++;
        return n;
    }
}

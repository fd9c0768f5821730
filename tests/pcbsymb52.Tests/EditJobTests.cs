using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using pcbsymb52;

// Tracks, pads, text, pins, references and the view, each run through Form1's own
// keys, menus and mouse clicks (points given in mils, at the default zoom 3 one pixel is one mil).
public class EditJobTests : IDisposable
{
    readonly Form1 form;

    public EditJobTests()
    {
        Harness.PrepareDrive();
        form = Harness.Start(() => new Form1());
        form.Size = new System.Drawing.Size(1000, 800);     // every click below falls inside the window
        Harness.Pump();
    }

    public void Dispose()
    {
        form.Close();
        form.Dispose();
    }

    int[] Data(string name) => Harness.Get<int[]>(form, name);
    int Int(string name) => Harness.Get<int>(form, name);

    MouseEventArgs At(int x, int y, MouseButtons button = MouseButtons.Left, int delta = 0) =>
        new MouseEventArgs(button, 1, form.Width / 2 + x - Int("middlex"), form.Height / 2 + y - Int("middley"), delta);

    // the mouse moves to the point (title bar coordinates, laste) and clicks there
    void Click(int x, int y, MouseButtons button = MouseButtons.Left)
    {
        MouseEventArgs e = At(x, y, button);
        Harness.Click(form, e);
    }

    void Key(Keys key) => Harness.Call(form, "keydown2", form, new KeyEventArgs(key));

    // the main menu as Paint builds it for the current mode
    void Menu(string top, string item)
    {
        form.Refresh();
        ToolStripMenuItem menu = Harness.Get<MenuStrip>(form, "ms1").Items.OfType<ToolStripMenuItem>().Single(i => i.Text == top);
        menu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == item).PerformClick();
    }

    static void Ok<T>(Action<T> fill) where T : Form => Harness.Answer<T>(d => { fill(d); Harness.Press(d, "OK"); });

    // index of the first word of each track / pin
    int[] Tracks()
    {
        int[] t = Data("trackdata");
        var starts = new System.Collections.Generic.List<int>();
        for (int i = 1; t[i] != 65535; i++) { starts.Add(i); while (t[i] != 65534) i += 4; }
        return starts.ToArray();
    }

    int[] Pins()
    {
        int[] c = Data("condata");
        var starts = new System.Collections.Generic.List<int>();
        for (int i = 1; c[i] != 65535; i++) { starts.Add(i); i += 10; while (c[i] != 255) i++; }
        return starts.ToArray();
    }

    string Name(string name, int at, int width)
    {
        int[] d = Data(name);
        string s = "";
        for (int i = at + width; d[i] != 255; i++) s += (char)d[i];
        return s;
    }

    [Fact]
    public void TracksJobs()
    {
        int[] t = Data("trackdata");
        Key(Keys.F2);
        Click(31800, 32000);
        Click(32000, 32000);
        Click(32000, 31800);
        Assert.Equal(3, Int("mode"));
        Assert.Equal(new[] { 31800, 32000, 65533, 0, 32000, 32000 }, t.Skip(1).Take(6));
        Assert.Equal(new[] { 32000, 31800 }, t.Skip(9).Take(2));
        Assert.Equal(new[] { 65534, 65535 }, t.Skip(13).Take(2));

        // back, home, end, next, current
        Key(Keys.B); Assert.Equal(5, Int("trackmaxadd"));
        Key(Keys.Home); Assert.Equal(1, Int("trackmaxadd"));
        Key(Keys.N); Assert.Equal(5, Int("trackmaxadd"));
        Key(Keys.E); Assert.Equal(9, Int("trackmaxadd"));
        Key(Keys.C); Assert.Equal(31800, Int("middley"));

        // F1 in edit mode, click on the middle vertex
        Key(Keys.F1);
        Click(32000, 32000);
        Assert.Equal(5, Int("trackmaxadd"));

        Ok<Form9>(d => d.textBox1.Text = "5");
        Key(Keys.A);
        Assert.Equal(5, t[7] & 127);
        Assert.Equal(5, t[11] & 127);
        Ok<Form10>(d => d.textBox1.Text = "7");
        Menu("Tracks", "Segment (L)ayer");
        Assert.Equal(7, t[11] & 127);
        Assert.Equal(5, t[7] & 127);
        Ok<Form6>(d => d.textBox1.Text = "20");
        Key(Keys.T);
        Assert.Equal(new[] { 20, 20 }, new[] { t[8], t[12] });
        Ok<Form7>(d => d.textBox1.Text = "30");
        Key(Keys.W);
        Assert.Equal(new[] { 20, 30 }, new[] { t[8], t[12] });
        Ok<Form11>(d => d.radioButton2.Checked = true);
        Key(Keys.V);
        Assert.Equal(512, t[11] & 512);
        Key(Keys.Y);
        Assert.Equal(5, t[11] & 127);

        // repeat the track at (32200,32200), then shift the copy
        Key(Keys.R);
        Click(32200, 32200);
        Assert.Equal(new[] { 1, 14 }, Tracks());
        Assert.Equal(new[] { 32200, 32200, 65533 }, t.Skip(14).Take(3));
        Assert.Equal(new[] { 32400, 32000 }, t.Skip(22).Take(2));
        Assert.Equal(14, Int("trackmaxadd"));
        Menu("Tracks", "(S)hift track");
        Click(32300, 32200);
        Assert.Equal(new[] { 32300, 32200 }, t.Skip(14).Take(2));
        Assert.Equal(new[] { 32500, 32000 }, t.Skip(22).Take(2));

        // invert the copy: it now starts at its old end
        Key(Keys.I);
        Assert.Equal(new[] { 32500, 32000, 65533 }, t.Skip(14).Take(3));
        Assert.Equal(new[] { 32300, 32200 }, t.Skip(22).Take(2));

        // an arc from the copy's first segment, 300 to 30 degrees (across 0): a new track of 91 points
        Harness.Answer<Form2777>(d => { d.textBox1.Text = "300"; d.textBox2.Text = "30"; Harness.Press(d, "OK"); });
        Key(Keys.J);
        Assert.Equal(3, Tracks().Length);
        Assert.Equal(27 + 91 * 4, Array.IndexOf(t, 65534, 27));

        // delete a segment of the first track (F1 from the main mode this time), then kill the arc
        Key(Keys.Escape);
        Key(Keys.F1);
        Assert.Equal(10, Int("mode"));
        Click(31800, 32000);
        Key(Keys.D);
        Assert.Equal(new[] { 32000, 32000, 65533 }, t.Skip(1).Take(3));
        Assert.Equal(65534, t[9]);
        Key(Keys.F1);
        Click(t[Tracks()[2]], t[Tracks()[2] + 1]);
        Key(Keys.K);
        Assert.Equal(2, Tracks().Length);
        Assert.Equal(0, Int("mode"));
    }

    void PadAttributes(int layer, int width, int height, int hole, bool rectangular)
    {
        Ok<Form29>(d => d.radioButton1.Checked = true);
        Ok<Form8>(d =>
        {
            d.textBox1.Text = layer.ToString();
            d.comboBox1.SelectedIndex = width;
            d.comboBox2.SelectedIndex = height;
            d.comboBox3.SelectedIndex = hole;
            (rectangular ? d.radioButton2 : d.radioButton1).Checked = true;
        });
    }

    [Fact]
    public void PadsJobs()
    {
        int[] p = Data("padata");
        Key(Keys.F4);
        Click(31800, 32000);
        Assert.Equal(40, Int("mode"));
        Assert.Equal(new[] { 31800, 32000, 128, 40, 75, 75 }, p.Skip(1).Take(6));     // layer All, the SIL wizard's pad and hole
        PadAttributes(1, 60, 80, 30, true);
        Key(Keys.A);
        Assert.Equal(new[] { 31800, 32000, 1 | 4096, 30, 60, 80, 65535 }, p.Skip(1).Take(7));
        Key(Keys.F4);
        Click(32000, 32000);
        Assert.Equal(new[] { 32000, 32000, 1 | 4096, 30, 60, 80, 65535 }, p.Skip(7).Take(7));

        // F3 picks the nearest pad; current, move, repeat
        Key(Keys.F3);
        Click(31810, 31990);
        Assert.Equal(1, Int("padmaxadd"));
        Key(Keys.C); Assert.Equal(31800, Int("middlex"));
        Key(Keys.M);
        Click(31800, 32200);
        Assert.Equal(new[] { 31800, 32200 }, p.Skip(1).Take(2));
        Menu("Pads", "(R)epeat");
        Click(31800, 32400);
        Assert.Equal(new[] { 31800, 32400, 1 | 4096, 30, 60, 80, 65535 }, p.Skip(13).Take(7));

        // repeat relative: two more, 0.1 inch apart in X
        Ok<Form29>(d => d.radioButton1.Checked = true);
        Ok<Form12>(d => { d.textBox1.Text = "0.1"; d.textBox2.Text = "0"; d.textBox3.Text = "2"; });
        Menu("Pads", "Repeat with place relative");
        Assert.Equal(new[] { 31900, 32400, 1 | 4096, 30, 60, 80, 32000, 32400 }, p.Skip(19).Take(8));
        Assert.Equal(65535, p[31]);

        // the second pad turned round, 80 x 60, layer 2; TQFP copy from the first keeps it turned, plain copy does not
        Key(Keys.F3);
        Click(32000, 32000);
        PadAttributes(2, 80, 60, 20, false);
        Key(Keys.A);
        Assert.Equal(new[] { 2, 20, 80, 60 }, p.Skip(9).Take(4));
        Key(Keys.F3);
        Click(31800, 32200);
        Menu("Pads", "TQFP Copy current pad to all pads following previous pad width/height");
        Assert.Equal(new[] { 1 | 4096, 30, 80, 60 }, p.Skip(9).Take(4));
        Menu("Pads", "Copy current pad to all pads");
        Assert.Equal(new[] { 1 | 4096, 30, 60, 80 }, p.Skip(9).Take(4));
        PadAttributes(3, 60, 80, 30, true);
        Key(Keys.A);
        Menu("Pads", "Copy this pad layer to all pads");
        Assert.All(Enumerable.Range(0, 5), i => Assert.Equal(3 | 4096, p[3 + 6 * i]));

        // a pin named A1 on the current pad
        Ok<Form321>(d => d.textBox1.Text = "A1");
        Menu("Pads", "Add pin to this pad");
        Assert.Equal(4, Int("mode"));
        Assert.Equal(new[] { 31800, 32200 }, Data("condata").Skip(1).Take(2));
        Assert.Equal("A1", Name("condata", 1, 10));

        // delete the second pad: the rest move up
        Key(Keys.F3);
        Click(32000, 32000);
        Key(Keys.Delete);
        Assert.Equal(new[] { 31800, 32400 }, p.Skip(7).Take(2));
        Assert.Equal(65535, p[25]);
    }

    [Fact]
    public void TextJobs()
    {
        int[] t = Data("textdata");
        Key(Keys.F6);
        Ok<Form2>(d => d.textBox1.Text = "AB");
        Click(31800, 32200);
        Assert.Equal(5, Int("mode"));
        Assert.Equal(new[] { 31800, 32200, 0, 50, 0, 5, 'A', 'B', 255, 65535 }, t.Skip(1).Take(10));

        Key(Keys.Escape);
        Key(Keys.F5);
        Click(31850, 32150);
        Assert.Equal(1, Int("textmaxadd"));
        Ok<Form13>(d => { d.textBox1.Text = "XYZ"; d.textBox3.Text = "80"; d.textBox4.Text = "8"; d.textBox5.Text = "3"; d.comboBox1.SelectedIndex = 1; });
        Key(Keys.A);
        Assert.Equal(new[] { 31800, 32200, 3, 80, 1, 8, 'X', 'Y', 'Z', 255, 65535 }, t.Skip(1).Take(11));
        Key(Keys.C); Assert.Equal(32200, Int("middley"));
        Menu("Text", "(F)lip");
        Assert.Equal(3 | 2048, t[3]);
        Key(Keys.M);
        Click(32000, 32200);
        Assert.Equal(new[] { 32000, 32200 }, t.Skip(1).Take(2));
        Key(Keys.R);
        Click(32000, 32400);
        Assert.Equal(11, Int("textmaxadd"));
        Assert.Equal(new[] { 32000, 32400, 3 | 2048, 80, 1, 8, 'X', 'Y', 'Z', 255, 65535 }, t.Skip(11).Take(11));
        Key(Keys.D);
        Assert.Equal(65535, t[11]);
        Assert.Equal(0, Int("mode"));
    }

    [Fact]
    public void PinsJobs()
    {
        int[] c = Data("condata");
        Key(Keys.F8);
        Click(31800, 32000);
        Assert.Equal(4, Int("mode"));
        Assert.Equal(new[] { 31800, 32000, 128, 1, 31700, 31970, 1, 0, 31900, 32000 }, c.Skip(1).Take(10));   // layer All
        Key(Keys.F8);
        Click(31800, 32400);
        int second = Pins()[1];
        Assert.Equal(2, c[second + 6]);

        // attributes of the first pin: layer 2, number 5, name GND, 90 degrees (number and name turn round the pin), size 2
        Key(Keys.F7);
        Click(31800, 32000);
        Ok<Form14>(d => { d.textBox2.Text = "2"; d.textBox4.Text = "5"; d.textBox5.Text = "GND"; d.comboBox1.SelectedIndex = 1; d.comboBox2.SelectedIndex = 2; });
        Key(Keys.A);
        int first = Int("conmaxadd");
        Assert.Equal(new[] { 31800, 32000, 2, 2, 31830, 31900, 5, 1, 31800, 32100 }, c.Skip(first).Take(10));
        Assert.Equal("GND", Name("condata", first, 10));
        Key(Keys.S);
        Assert.Equal(2, c[Pins()[0] + 2]);

        Key(Keys.I); Click(31700, 32000);
        Assert.Equal(new[] { 31700, 32000 }, c.Skip(first + 4).Take(2));
        Key(Keys.N); Click(31900, 32000);
        Assert.Equal(new[] { 31900, 32000 }, c.Skip(first + 8).Take(2));
        Key(Keys.M); Click(32000, 32000);
        Assert.Equal(new[] { 32000, 32000, 2, 2, 31900, 32000, 5, 1, 32100, 32000 }, c.Skip(first).Take(10));
        Menu("Pins", "Mirror in X direction");
        Assert.Equal(new[] { 32100, 31900 }, new[] { c[first + 4], c[first + 8] });
        Menu("Pins", "Mirror in Y direction");
        Key(Keys.I); Click(32000, 32100);
        Menu("Pins", "Mirror in Y direction");
        Assert.Equal(31900, c[first + 5]);

        Key(Keys.R);
        Click(32200, 32000);
        int copy = Int("conmaxadd");
        Assert.Equal(3, Pins().Length);
        Assert.Equal(new[] { 32200, 32000, 2, 2 }, c.Skip(copy).Take(4));
        Assert.Equal("GND", Name("condata", copy, 10));
        Assert.NotEqual(5, c[copy + 6]);
        Ok<Form16>(d => d.textBox1.Text = "3");
        Key(Keys.P);
        Assert.All(Pins(), i => Assert.Equal(3, c[i + 3]));

        // a pad at (32300,32100): align the pin onto it, then autopin makes one pin per pad
        Key(Keys.F4);
        Click(32300, 32100);
        Key(Keys.F7);
        Click(32200, 32000);
        Menu("Pins", "Align pin with nearest pad");
        Assert.Equal(new[] { 32300, 32100 }, c.Skip(Int("conmaxadd")).Take(2));
        Ok<Form15>(d => { d.textBox1.Text = "75"; d.textBox2.Text = "1"; });
        Menu("Pins", "Autopin");
        Assert.Equal(new[] { 32300, 32100, 128, 1, 32225, 32100, 1, 0, 32300, 32100, 255, 65535 }, c.Skip(1).Take(12));

        Key(Keys.F7);
        Click(32300, 32100);
        Key(Keys.D);
        Assert.Equal(65535, c[1]);
    }

    [Fact]
    public void ReferenceJobs()
    {
        Menu("Main Menu", "Edit reference");
        Assert.Equal(6, Int("mode"));
        Assert.Equal(1, Int("hatchref"));
        string size = null;
        Ok<Form28>(d => { size = d.textBox1.Text + " " + d.textBox2.Text; d.listBox1.SelectedIndex = 2; d.textBox1.Text = "60"; d.textBox2.Text = "6"; });
        Key(Keys.A);
        Assert.Equal("25 1", size);
        Assert.Equal(new[] { 2, 60, 6 }, new[] { Int("reftype"), Int("globalrefsize"), Int("globalrefwidth") });
        Key(Keys.M);
        Click(32500, 32300);
        Assert.Equal(new[] { 32500, 32300 }, new[] { Int("refx"), Int("refy") });
        Click(32400, 32400);
        Assert.Equal(new[] { 32400, 32400 }, new[] { Int("refx"), Int("refy") });
        Key(Keys.Escape);
        Menu("Main Menu", "Edit reference");
        Key(Keys.C);
        Assert.Equal(32400, Int("middlex"));

        Ok<Form21>(d => { d.textBox1.Text = "RX"; d.textBox26.Text = "ZZ"; });
        Menu("References", "Change reference names");
        int[] r = Data("reftypes");
        Assert.Equal(new[] { 'R', 'X', 255 }, r.Take(3));
        Assert.Equal(new[] { 'Z', 'Z', 255 }, r.Skip(200).Take(3));
    }

    [Fact]
    public void ViewJobs()
    {
        Menu("Options", "Z Zoom"); Assert.Equal(2, Int("zoom"));
        Menu("Options", "U Unzoom"); Assert.Equal(3, Int("zoom"));
        Key(Keys.Z); Assert.Equal(2, Int("zoom"));
        Key(Keys.U); Assert.Equal(3, Int("zoom"));
        Key(Keys.D8); Assert.Equal(8, Int("zoom"));
        Harness.Call(form, "MouseWheel2", form, At(32000, 32000, MouseButtons.None, 120));
        Assert.Equal(7, Int("zoom"));
        Harness.Call(form, "MouseWheel2", form, At(32000, 32000, MouseButtons.None, -240));
        Assert.Equal(9, Int("zoom"));
        Key(Keys.D3);

        // pan: arrows move a quarter of the window, a middle click centres the view on the point
        Key(Keys.Right);
        Assert.Equal(32000 + form.Width / 4 / 4 * 4, Int("middlex"));
        Key(Keys.Left);
        Click(32200, 31900, MouseButtons.Middle);
        Assert.Equal(new[] { 32200, 31900 }, new[] { Int("middlex"), Int("middley") });

        // focus on a track from (20000,20000) to (21000,20500)
        Harness.Set(form, "middlex", 20000); Harness.Set(form, "middley", 20000);
        Key(Keys.F2); Click(20000, 20000); Click(21000, 20500); Key(Keys.Escape);
        Harness.Set(form, "refx", 20500); Harness.Set(form, "refy", 20200);
        Harness.Set(form, "middlex", 32000); Harness.Set(form, "middley", 32000);
        Menu("Options", "Focus on content");
        Assert.Equal(new[] { 20500, 20250 }, new[] { Int("middlex"), Int("middley") });
        Key(Keys.D3);

        // grid: third grid snaps to 33 mils
        Ok<Form4>(d => d.radioButton5.Checked = true);
        Menu("Options", "Grid");
        Assert.Equal(4, Int("snapmode"));
        Ok<Form4>(d => d.radioButton7.Checked = true);
        Menu("Options", "Grid");

        // relative origin at (20600,20300); the title bar shows where the mouse is
        Menu("Options", "Relative origin");
        Click(20600, 20300);
        Assert.Equal(new[] { 20600, 20300, 0 }, new[] { Int("reloriginx"), Int("reloriginy"), Int("mode") });
        Menu("Options", "Relative coordinates");
        Harness.Call(form, "mousemove", At(20700, 20500));
        Assert.Contains("Rel X=2.540mm Y=5.080mm", form.Text);
        Menu("Options", "Imperial/Metric");
        Harness.Call(form, "mousemove", At(20700, 20500));
        Assert.Contains("Rel X=0.100in Y=0.200in", form.Text);
        Menu("Options", "Absolute coordinates");
        Harness.Call(form, "mousemove", At(20700, 20500));
        Assert.Contains("Abs X=4.700in Y=4.500in", form.Text);
    }
}

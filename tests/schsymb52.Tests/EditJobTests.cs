/*
 * xUnit builds a fresh schsymb52 Form1 for each test through the constructor and closes it in
 * Dispose, so no state carries over between tests. The helpers turn drawing coordinates into
 * screen points and route keys and menu items through the form's own handlers, pumping messages
 * after each action. Each test then checks the raw int arrays (trackdata, seperdata, textdata,
 * condata, refdata) at fixed offsets. Those arrays are fetched once and read after later actions,
 * so the checks rely on the form changing the same arrays in place.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// Jobs of the editor (lines, separators, text, pins, references, value, view), run through Form1's own key, menu and mouse handlers.
public class EditJobTests : IDisposable
{
    readonly schsymb52.Form1 form;

    public EditJobTests()
    {
        Harness.PrepareDrive();
        form = Harness.Start(() => new schsymb52.Form1());
    }

    public void Dispose()
    {
        form.Close();
        form.Dispose();
    }

    int[] Data(string name) => Harness.Get<int[]>(form, name);
    int Int(string name) => Harness.Get<int>(form, name);

    /// <summary>
    /// keydown2 is called directly rather than through a real keystroke. The pump lets any queued
    /// work finish before the asserts run.
    /// </summary>
    void Key(Keys key)
    {
        Harness.Call(form, "keydown2", form, new KeyEventArgs(key));
        Harness.Pump();
    }

    // the screen point of drawing point (x, y) at the present zoom and view centre
    MouseEventArgs At(int x, int y, MouseButtons button = MouseButtons.Left, int delta = 0)
    {
        // Each zoom step halves the scale. At zoom 1, with middlex 32000 and ClientWidth 800, x =
        // 32100 maps to 100 + 400 = 500. At zoom 3 it maps to (100 >> 2) + 400 = 425.
        int shift = Int("zoom") - 1;
        return new MouseEventArgs(button, 1, ((x - Int("middlex")) >> shift) + Int("ClientWidth") / 2,
            ((y - Int("middley")) >> shift) + Int("ClientHeight") / 2, delta);
    }

    void Click(int x, int y, MouseButtons button = MouseButtons.Left)
    {
        Harness.Click(form, At(x, y, button));
        Harness.Pump();
    }

    void Move(int x, int y)
    {
        MouseEventArgs at = At(x, y);
        Harness.Move(form, at.X, at.Y);
    }

    /// <summary>
    /// The top item is matched by its exact text in the MenuStrip field ms1. First throws if a name
    /// does not match.
    /// </summary>
    void Menu(string menu, string item)
    {
        Harness.Pump();
        ToolStripMenuItem top = Harness.Get<MenuStrip>(form, "ms1").Items.OfType<ToolStripMenuItem>().First(i => i.Text == menu);
        top.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == item).PerformClick();
        Harness.Pump();
    }

    // F2 and two clicks, then a click that adds a third vertex: (31800,32000) (32200,32000) (32200,32300)
    void NewLine()
    {
        Key(Keys.F2);
        Click(31800, 32000);
        Click(32200, 32000);
        Click(32200, 32300);
    }

    [Fact]
    public void LineIsEditedFromTheLineMenuAndKeys()
    {
        NewLine();
        int[] t = Data("trackdata");
        // Vertices are four ints apart, starting at index 1 with x and y first. The 65534 at index
        // 13 ends the line, and the 65535 after it ends the list.
        Assert.Equal(new[] { 31800, 32000, 32200, 32000, 32200, 32300, 65534, 65535 }, new[] { t[1], t[2], t[5], t[6], t[9], t[10], t[13], t[14] });

        Key(Keys.Escape);
        Key(Keys.F1);                           // edit line: the vertex nearest the click
        Click(32150, 32050);
        Assert.Equal(3, Int("mode"));
        // 5 is the index of the second vertex (32200,32000), which is the one nearest the click
        // (32150,32050).
        Assert.Equal(5, Int("trackmaxadd"));
        Move(32000, 32000);
        Key(Keys.N); Assert.Equal(9, Int("trackmaxadd"));
        Key(Keys.B); Assert.Equal(5, Int("trackmaxadd"));
        Key(Keys.H); Assert.Equal(1, Int("trackmaxadd"));
        Key(Keys.E); Assert.Equal(9, Int("trackmaxadd"));
        // middlex is moved away first, so the check proves that (C)urrent centres on the current
        // vertex. E has made that the last vertex, at x 32200.
        Harness.Set(form, "middlex", 20000);
        Menu("Line", "(C)urrent");
        Assert.Equal(32200, Int("middlex"));

        Menu("Line", "(I)nvert");               // the vertices in reverse order
        Assert.Equal(new[] { 32200, 32300, 31800, 32000 }, new[] { t[1], t[2], t[9], t[10] });

        Harness.Answer<schsymb52.Form3>(d => { d.textBox1.Text = "20"; Harness.Press(d, "OK"); });
        Key(Keys.T);                            // whole line width
        // A width is stored at offset 3 of a vertex. t[8] and t[12] belong to the second and third
        // vertices, the ends of the two segments.
        Assert.Equal(new[] { 20, 20 }, new[] { t[8], t[12] });
        Key(Keys.H);
        Harness.Answer<schsymb52.Form7>(d => { d.textBox1.Text = "40"; Harness.Press(d, "OK"); });
        Menu("Line", "Segment (W)idth");        // the segment after the current vertex
        // H makes the home vertex current, and only the segment after it changes, stored at t[8].
        Assert.Equal(new[] { 40, 20 }, new[] { t[8], t[12] });

        Key(Keys.D);                            // delete the home vertex: two left
        // After the invert the home vertex is (32200,32300). Deleting it leaves two vertices, and
        // the 65534 moves up to index 9.
        Assert.Equal(new[] { 32200, 32000, 65534 }, new[] { t[1], t[2], t[9] });
    }

    [Fact]
    public void LineIsRepeatedShiftedMadeAnArcAndKilled()
    {
        NewLine();
        int[] t = Data("trackdata");
        Move(32000, 32000);
        Key(Keys.R);                            // repeat at a click: a copy whose first vertex is there
        Click(31800, 32500);
        // The copy starts at 14, just after the first line's 65534 at 13. It is moved by (0,+500),
        // and trackmaxadd points at its first vertex.
        Assert.Equal(new[] { 31800, 32500, 32200, 32500, 32200, 32800, 65534 }, new[] { t[14], t[15], t[18], t[19], t[22], t[23], t[26] });
        Assert.Equal(14, Int("trackmaxadd"));

        Menu("Line", "(S)hift");                // shift: the current vertex goes to the click
        Click(31900, 32500);
        // Shifting moves the whole copy by the click's offset, +100 in x, not just one vertex.
        Assert.Equal(new[] { 31900, 32500, 32300, 32800 }, new[] { t[14], t[15], t[22], t[23] });

        Harness.Answer<schsymb52.Form2777>(d => { d.textBox1.Text = "300"; d.textBox2.Text = "30"; Harness.Press(d, "OK"); });
        Key(Keys.J);                            // a quarter circle across 0 degrees is added as a new line
        int start = Int("trackmaxadd");
        while (t[start + 2] != 65533) start -= 4;
        Assert.Equal(27, start);
        int end = start;
        while (t[end] != 65534) end += 4;
        // The loop walks forward to the line's 65534, and the new line holds (end - start) / 4 =
        // 91 vertices.
        Assert.Equal(91, (end - start) / 4);

        Key(Keys.K);                            // kill the current line
        Assert.Equal(0, Int("mode"));
        // The killed line's place becomes the list end (65535), and the copy's end marker at 26
        // stays.
        Assert.Equal(65535, t[27]);
        Assert.Equal(65534, t[26]);
    }

    [Fact]
    public void SeparatorsAreMadeFoundMovedRepeatedAndDeleted()
    {
        Key(Keys.F4);
        Click(32000, 32300);
        Key(Keys.R);
        Click(32000, 31700);
        int[] s = Data("seperdata");
        // seperdata keeps one int per separator, its y value, and ends with 65535.
        Assert.Equal(new[] { 32300, 31700, 65535 }, s.Skip(1).Take(3));

        Key(Keys.F3);                           // edit: the nearest one
        // The click at y 32250 is nearer 32300 than 31700, so sepermaxadd is 1.
        Click(32000, 32250);
        Assert.Equal(7, Int("mode"));
        Assert.Equal(1, Int("sepermaxadd"));
        Click(32000, 32400);                    // a click moves it
        Assert.Equal(32400, s[1]);
        Harness.Set(form, "middley", 20000);
        Menu("Seperators", "(C)urrent");
        Assert.Equal(32400, Int("middley"));
        Key(Keys.D);
        // Deleting the first separator shifts 31700 down to index 1.
        Assert.Equal(new[] { 31700, 65535 }, s.Skip(1).Take(2));
        Assert.Equal(0, Int("mode"));
    }

    /// <summary>
    /// A record's string starts six ints after its header index and holds one char per int up to
    /// 255.
    /// </summary>
    static string Text(int[] td, int at)
    {
        string s = "";
        for (int i = at + 6; td[i] != 255; i++) s += (char)td[i];
        return s;
    }

    [Fact]
    public void TextIsWrittenEditedFlippedMovedRepeatedAndDeleted()
    {
        Key(Keys.F6);
        Harness.Answer<schsymb52.Form2>(d => { d.textBox1.Text = "AB"; Harness.Press(d, "OK"); });
        Click(32000, 32300);
        int[] td = Data("textdata");
        Assert.Equal(new[] { 32000, 32300 }, td.Skip(1).Take(2));
        Assert.Equal("AB", Text(td, 1));

        Key(Keys.Escape);
        Key(Keys.F5);
        Click(32050, 32250);
        Assert.Equal(5, Int("mode"));
        Harness.Answer<schsymb52.Form8>(d =>
        {
            d.textBox1.Text = "XYZ"; d.comboBox1.SelectedIndex = 1; d.textBox2.Text = "80"; d.textBox3.Text = "7";
            Harness.Press(d, "OK");
        });
        Key(Keys.A);
        Assert.Equal("XYZ", Text(td, 1));
        // The record keeps size, angle (low two bits) and the textBox3 value at offsets 3, 4 and 5
        // of the record.
        Assert.Equal(new[] { 80, 1, 7 }, new[] { td[4], td[5] & 3, td[6] });

        Key(Keys.F);
        Assert.NotEqual(0, td[3] & 2048);
        Menu("Text", "(M)ove");
        Click(31500, 31500);
        Assert.Equal(new[] { 31500, 31500 }, td.Skip(1).Take(2));
        Key(Keys.R);
        Click(31500, 32500);
        // The first record takes 1 + 6 header ints + 3 chars + the 255, so the repeat starts at
        // index 11.
        Assert.Equal(11, Int("textmaxadd"));
        Assert.Equal(new[] { 31500, 32500 }, td.Skip(11).Take(2));
        Assert.Equal("XYZ", Text(td, 11));
        Key(Keys.D);                            // the repeat goes, the first stays
        Assert.Equal(65535, td[11]);
        Assert.Equal("XYZ", Text(td, 1));
    }

    [Fact]
    public void PinsAreMadeEditedMovedRepeatedMirroredAndSized()
    {
        Key(Keys.F8);
        Click(32000, 32000);
        int[] c = Data("condata");
        Assert.Equal(new[] { 32000, 32000, 1 }, new[] { c[1], c[2], c[7] });

        Key(Keys.Escape);
        Key(Keys.F7);
        Click(32050, 31950);
        Assert.Equal(4, Int("mode"));
        Harness.Answer<schsymb52.Form10>(d =>
        {
            d.textBox1.Text = "7"; d.textBox2.Text = "CLK"; d.comboBox1.SelectedIndex = 2; d.comboBox2.SelectedIndex = 2;
            Harness.Press(d, "OK");
        });
        Key(Keys.A);
        // The pin record holds the combo values at offsets 3 and 7, the number at offset 6, and
        // the name from offset 10, ending with 255.
        Assert.Equal(new[] { 7, 2, 2, 'C', 'L', 'K', 255 }, new[] { c[7], c[4], c[8], c[11], c[12], c[13], c[14] });

        Key(Keys.I); Click(31800, 31900);       // pin number
        Assert.Equal(new[] { 31800, 31900 }, new[] { c[5], c[6] });
        Menu("Pins", "Move pin (n)ame"); Click(32300, 32100);
        Assert.Equal(new[] { 32300, 32100 }, new[] { c[9], c[10] });
        Menu("Pins", "Mirror in x direction");  // number and name about the pin, then adjusted for angle 180
        Assert.True(c[5] > 32000 && c[9] < 32000);
        Menu("Pins", "Mirror in y direction");
        // Mirroring in y reflects about the pin's y, 32000, so the number goes from 31900 to 32100
        // and the name from 32100 to 31900.
        Assert.Equal(new[] { 32100, 31900 }, new[] { c[6], c[10] });
        c[5] = 31000;
        Menu("Pins", "Adjust pin name and number");
        // Adjusting puts the number back at 31925, 75 left of the pin.
        Assert.Equal(31925, c[5]);
        Key(Keys.M); Click(32500, 32500);       // whole pin: number and name go with it
        // The pin moves by (+500,+500), and the number and name move by the same amount: 31925
        // becomes 32425 and 32100 becomes 32600.
        Assert.Equal(new[] { 32500, 32500, 32425, 32600 }, new[] { c[1], c[2], c[5], c[6] });

        Key(Keys.R); Click(31500, 32500);       // repeat: a copy there with a number of its own
        // The first pin record ends at 14, so the copy starts at 15. Its number sits at 21 and its
        // name at 25.
        Assert.Equal(new[] { 31500, 32500, 1, 'C' }, new[] { c[15], c[16], c[21], c[25] });
        Harness.Answer<schsymb52.Form11>(d => { d.textBox1.Text = "3"; Harness.Press(d, "OK"); });
        Key(Keys.P);
        // Both records change, at 4 and 18, so P reaches beyond the current pin.
        Assert.Equal(new[] { 3, 3 }, new[] { c[4], c[18] });
    }

    [Fact]
    public void ReferencesAreMadeEditedMovedRepeatedTypedAndRenamed()
    {
        Menu("Main Menu", "New reference");
        Click(31500, 31500);
        Key(Keys.Escape);
        Menu("Main Menu", "Edit reference");
        Click(31550, 31450);
        Assert.Equal(6, Int("mode"));
        int[] r = Data("refdata");
        Key(Keys.M); Click(31600, 31400);
        Assert.Equal(new[] { 31600, 31400 }, r.Skip(1).Take(2));
        Key(Keys.R); Click(32600, 31400);
        // Reference records are three ints each: x, y and type. The repeat sits at 4 and 5, and
        // the list ends at 7.
        Assert.Equal(new[] { 32600, 31400, 65535 }, new[] { r[4], r[5], r[7] });

        Harness.Answer<schsymb52.Form12>(d => { d.listBox1.SelectedIndex = 3; Harness.Press(d, "OK"); });
        Key(Keys.T);
        // The repeat is current, so T sets the low byte of its type slot, r[6], and also sets
        // reftype.
        Assert.Equal(3, r[6] & 0xff);
        Assert.Equal(3, Int("reftype"));

        Harness.Answer<schsymb52.Form13>(d => { d.textBox1.Text = "RES"; Harness.Press(d, "OK"); });
        Menu("References", "Ch(a)nge reference names");
        Assert.Equal(new[] { 'R', 'E', 'S', 255 }, Data("reftypes").Take(4));
    }

    [Fact]
    public void ValueMarkerIsMoved()
    {
        Menu("Main Menu", "Edit value");
        // Edit value enters mode 24 at once, with no click.
        Assert.Equal(24, Int("mode"));
        Key(Keys.M); Click(31000, 33000);
        Assert.Equal(new[] { 31000, 33000 }, new[] { Int("valuex"), Int("valuey") });
        Click(31200, 33100);                    // in edit value a click moves it too
        Assert.Equal(new[] { 31200, 33100 }, new[] { Int("valuex"), Int("valuey") });
        Harness.Set(form, "middlex", 20000);
        Key(Keys.C);
        Assert.Equal(31200, Int("middlex"));
    }

    [Fact]
    public void ViewZoomsPansAndShowsCoordinates()
    {
        Menu("Options", "U Unzoom"); Assert.Equal(2, Int("zoom"));
        Menu("Options", "Z Zoom"); Assert.Equal(1, Int("zoom"));
        Key(Keys.D5); Assert.Equal(5, Int("zoom"));
        // Starting from zoom 5, U gives 6, and two Z give 4.
        Key(Keys.U); Key(Keys.Z); Key(Keys.Z); Assert.Equal(4, Int("zoom"));
        Harness.Call(form, "MouseWheel2", form, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
        Assert.Equal(3, Int("zoom"));
        // Zoom 1 makes the pan steps below equal whole screen quarters in drawing units.
        Key(Keys.D1);

        Key(Keys.F4); Click(32000, 32300); Key(Keys.Escape);
        Menu("Options", "1-7 Zoom");            // only a hint: no job starts
        Assert.Equal(0, Int("mode"));

        int w = Int("ClientWidth");
        // At zoom 1, Right adds a quarter of ClientWidth to middlex, starting from 32000.
        Key(Keys.Right); Assert.Equal(32000 + w / 4, Int("middlex"));
        Key(Keys.Left); Key(Keys.Up); Assert.Equal(32000 - Int("ClientHeight") / 4, Int("middley"));
        Click(32000, 33000, MouseButtons.Middle);   // middle click centres there
        Assert.Equal(new[] { 32000, 33000 }, new[] { Int("middlex"), Int("middley") });

        NewLine(); Key(Keys.Escape);
        Harness.Set(form, "middlex", 20000);
        Menu("Options", "Focus on content");     // the line, the separator and the value marker fit
        // The content spans x 31800 to 32200 and y 32000 to 32300, so the centre is (32000,32150).
        Assert.Equal(new[] { 32000, 32150, 1 }, new[] { Int("middlex"), Int("middley"), Int("zoom") });

        Harness.Answer<schsymb52.Form14>(d => { d.radioButton6.Checked = true; Harness.Press(d, "OK"); });
        Menu("Options", "Grid");
        Assert.Equal(5, Int("snapmode"));
        Menu("Options", "Relative origin");
        Click(31000, 31000);
        Assert.Equal(new[] { 31000, 31000 }, new[] { Int("reloriginx"), Int("reloriginy") });
        Move(31050, 31100);
        // Offsets of 50 and 100 units from the relative origin read as 1.270mm and 2.540mm, then
        // as 0.050in and 0.100in.
        Assert.Contains("Rel X=1.270mm Y=2.540mm", form.Text);
        Menu("Options", "Imperial/Metric"); Move(31050, 31100);
        Assert.Contains("Rel X=0.050in Y=0.100in", form.Text);
        Menu("Options", "Absolute coordinates"); Move(31050, 31100);
        Assert.Contains("Abs X=15.050in Y=15.100in", form.Text);
        Menu("Options", "Relative coordinates"); Move(31050, 31100);
        // Switching back to relative coordinates keeps imperial units.
        Assert.Contains("Rel X=0.050in", form.Text);
    }
}

using System.Linq;
using System.Windows.Forms;
using Xunit;
using static SchematicJobSetup;

public class TextJobTests
{
    // The texts of textdata: x, y, flags, size, angle, width, string.
    static (int[] head, string s)[] Texts(schemen52.Form1 form)
    {
        // The textdata list starts at index 1 and ends at 65535. Each text is 6 header ints, then
        // one int per character, then 255.
        int[] t = Harness.Get<int[]>(form, "textdata");
        var list = new System.Collections.Generic.List<(int[], string)>();
        for (int i = 1; t[i] != 65535; i++)
        {
            int[] head = t.Skip(i).Take(6).ToArray();
            string s = "";
            // This leaves i on the 255. The outer i++ then steps past it to the next text's
            // header.
            for (i += 6; t[i] != 255; i++) s += (char)t[i];
            list.Add((head, s));
        }
        return list.ToArray();
    }

    [Fact]
    public void NewTextThenTheTextMenuEditsIt()
    {
        schemen52.Form1 form = Start();
        try
        {
            // F6, a click, Form2: the text at the click, size 50, width 10, and Edit text mode
            Key(form, Keys.F6);
            Harness.Answer<schemen52.Form2>(d => { d.textBox1.Text = "VCC"; Harness.Press(d, "OK"); });
            Click(form, 30000, 30000);
            var t = Texts(form).Single();
            Assert.Equal("VCC", t.s);
            // The whole header is checked: the click position, flags, size 50, angle 0 and width
            // 10.
            Assert.Equal(new[] { 30000, 30000, 8192, 50, 0, 10 }, t.head);
            Assert.Equal(5, Harness.Get<int>(form, "mode"));

            // a second text, then F5 and a click near the first picks it
            Key(form, Keys.F6);
            Harness.Answer<schemen52.Form2>(d => { d.textBox1.Text = "GND"; Harness.Press(d, "OK"); });
            Click(form, 31000, 31000);
            Key(form, Keys.F5);
            Click(form, 30020, 29990);
            Assert.Equal(5, Harness.Get<int>(form, "mode"));
            Assert.Equal(1, Harness.Get<int>(form, "textmaxadd"));

            // A: Form10 sets string, angle, size, width (the text moves to the end of the list)
            Harness.Answer<schemen52.Form10>(d =>
            {
                d.textBox1.Text = "+5V"; d.comboBox1.SelectedIndex = 1; d.textBox3.Text = "80"; d.textBox4.Text = "12";
                Harness.Press(d, "OK");
            });
            Key(form, Keys.A);
            t = Texts(form).Last();
            Assert.Equal("+5V", t.s);
            // Flags (head[2]) are left out. Only what Form10 sets is compared.
            Assert.Equal(new[] { 30000, 30000, 80, 1, 12 }, new[] { t.head[0], t.head[1], t.head[3], t.head[4], t.head[5] });

            // F flips, M + click moves, a plain click moves, R + click repeats, C centres, D deletes
            Key(form, Keys.F);
            // Only the 2048 bit is masked, so other flag bits may have any value.
            Assert.Equal(2048, Texts(form).Last().head[2] & 2048);
            Key(form, Keys.M);
            Click(form, 29000, 29500);
            Assert.Equal(new[] { 29000, 29500 }, Texts(form).Last().head.Take(2));
            Click(form, 29500, 29500);
            Assert.Equal(new[] { 29500, 29500 }, Texts(form).Last().head.Take(2));
            Key(form, Keys.R);
            Click(form, 30500, 29000);
            Assert.Equal(3, Texts(form).Length);
            // R adds the copy at the end of the list, as the third text, at the click.
            Assert.Equal(("+5V", 30500, 29000), (Texts(form)[2].s, Texts(form)[2].head[0], Texts(form)[2].head[1]));
            Key(form, Keys.Left);
            MenuItem(form, "Text", "(C)urrent").PerformClick();
            Assert.Equal(30500, Harness.Get<int>(form, "middlex"));
            Key(form, Keys.D);
            // The repeat was current, so D removes it and leaves the earlier +5V.
            Assert.Equal(new[] { "GND", "+5V" }, Texts(form).Select(x => x.s));
            Assert.Equal(0, Harness.Get<int>(form, "mode"));
        }
        finally { form.Dispose(); }
    }
}

using System;
using System.Linq;
using Xunit;

// A new sheet outline (Form200: size) with its title text.
public class SheetJobTests
{
    [Fact]
    public void CreatesAnA4SheetWithItsTitle()
    {
        schemen52.Form1 form = SchematicJobSetup.Start();
        try
        {
            Harness.Call(form, "newschoutline", form, EventArgs.Empty);
            // Index 4 gives A4, as the sizes below show.
            Harness.Answer<schemen52.Form200>(d => { d.comboBox1.SelectedIndex = 4; Harness.Press(d, "OK"); });
            SchematicJobSetup.Click(form, 10000, 10000);

            // the outline: A4 landscape from the click, 11693 x 8268 thou, with a title strip 600 up from the bottom
            int[] trackdata = Harness.Get<int[]>(form, "trackdata");
            // Corners at 10000 + 11693 = 21693 and 10000 + 8268 = 18268. Vertex x values sit 9
            // words apart from 17, after the 16-word name.
            Assert.Equal(new[] { 10000, 10000, 21693, 10000, 21693, 18268, 10000, 18268 },
                new[] { 17, 18, 26, 27, 35, 36, 44, 45 }.Select(i => trackdata[i]));
            // The sixth vertex's y: 18268 − 600 = 17668.
            Assert.Equal(17668, trackdata[17 + 5 * 9 + 1]);
            int[] textdata = Harness.Get<int[]>(form, "textdata");
            // The title text sits 200 in from the left edge and 250 up from the bottom (18268 −
            // 18018).
            Assert.Equal(new[] { 10200, 18018 }, textdata.Skip(1).Take(2));
            // The text is one character per word, ended by 255. The date follows the current
            // culture's short form.
            Assert.StartsWith("Schematic Name= Revision 1.0  Date=" + DateTime.Now.ToShortDateString(),
                string.Concat(textdata.Skip(7).TakeWhile(c => c != 255).Select(c => (char)c)));
        }
        finally
        {
            SchematicMaker.Close(form);
        }
    }
}

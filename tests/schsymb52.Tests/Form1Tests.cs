/*
 * Starts the main form and checks that painting has added the menu strip, with its five top items,
 * and the F1 status text. It then enters a line with F2 and two left clicks 200 pixels apart,
 * checks the stored points, and paints into a bitmap. The finally block closes the form even when
 * an assertion fails.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class Form1Tests
{
    [Fact]
    public void StartsWithItsMenuPaintsAndDrawsALine()
    {
        Harness.PrepareDrive();
        schsymb52.Form1 form = Harness.Start(() => new schsymb52.Form1());
        try
        {
            // redraw (Paint) builds the menu and the status bars
            MenuStrip ms1 = Harness.Get<MenuStrip>(form, "ms1");
            Assert.Contains(ms1, form.Controls.Cast<Control>());
            Assert.Equal(new[] { "Library Definitions", "Main Menu", "Options", "Definition wizard", "Help" },
                ms1.Items.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.StartsWith("F1=Edit line", Harness.Get<ToolStripStatusLabel>(form, "zz1").Text);

            // F2, then two clicks: a new line from the first point to the second
            int w = form.Width, h = form.Height;
            Harness.Call(form, "keydown2", form, new KeyEventArgs(Keys.F2));
            Harness.Click(form, new MouseEventArgs(MouseButtons.Left, 1, w / 2 - 100, h / 2, 0));
            Harness.Click(form, new MouseEventArgs(MouseButtons.Left, 1, w / 2 + 100, h / 2, 0));
            int[] trackdata = Harness.Get<int[]>(form, "trackdata");
            // 65535 ends a list, so any other value means a line was stored; each point takes four
            // words, so two points fill words 1 to 8, their x values at 1 and 5, and 65534 at 9
            // ends the line.
            Assert.NotEqual(65535, trackdata[1]);
            Assert.NotEqual(trackdata[1], trackdata[5]);
            Assert.Equal(65534, trackdata[9]);

            // the VALUE marker (stroke font) and the line are drawn
            using (Bitmap bmp = new Bitmap(w, h))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.Black);
                // Calling the paint handler with bitmap graphics lets the test read back what was
                // drawn.
                Harness.Call(form, "redraw", form, new PaintEventArgs(g, new Rectangle(0, 0, w, h)));
                int lit = 0;
                for (int x = 0; x < w; x += 2)
                    for (int y = 0; y < h; y += 2)
                        if (bmp.GetPixel(x, y).ToArgb() != Color.Black.ToArgb()) lit++;
                // Only every second pixel in each direction is sampled.
                Assert.True(lit > 100);
            }
        }
        finally
        {
            form.Close();
            form.Dispose();
        }
    }
}

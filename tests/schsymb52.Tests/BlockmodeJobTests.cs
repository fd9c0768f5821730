using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// Blockmode (F9) through the started program's keys, mouse and context menu.
public class BlockmodeJobTests
{
    [Fact]
    public void SelectsRotatesSetsOriginRepeatsShiftsErasesAndPrintsABlock()
    {
        Harness.PrepareDrive();
        schsymb52.Form1 form = Harness.Start(() => new schsymb52.Form1());
        try
        {
            int w = form.Width / 2, h = form.Height / 2;
            int[] track = Harness.Get<int[]>(form, "trackdata");
            Action<Keys> key = k => Harness.Call(form, "keydown2", form, new KeyEventArgs(k));
            // This is the first segment, x1 y1 x2 y2. A vertex takes 4 ints, so the second vertex
            // is at 5 and 6.
            Func<int[]> line = () => new[] { track[1], track[2], track[5], track[6] };
            Dialogs.Draw(form);
            int[] drawn = line();
            int[] pins = Harness.Get<int[]>(form, "condata");
            int pin = pins[1];

            // F9, two corners: mode 8, the line selected, the origin at the first corner
            key(Keys.F9);
            Dialogs.Click(form, w - 200, h - 150);
            Dialogs.Click(form, w + 200, h + 150);
            Assert.Equal(8, Harness.Get<int>(form, "mode"));
            // Bit 0x100 of the line's flags shows it was caught by the box.
            Assert.NotEqual(0, track[7] & 0x100);
            int ox = Harness.Get<int>(form, "originx"), oy = Harness.Get<int>(form, "originy");

            // A turns it anticlockwise about the origin, L back; the context menu's "Rotate anticlockwise" does as A
            key(Keys.A);
            int[] anti = line();
            // x' = ox + (y - oy) and y' = oy - (x - ox). With the origin at (0,0), (100,0) goes to
            // (0,-100).
            Assert.Equal(new[] { ox + drawn[1] - oy, oy - drawn[0] + ox }, anti.Take(2));
            key(Keys.L);
            Assert.Equal(drawn, line());
            // A right click at the window centre opens the context menu.
            Harness.Click(form, new MouseEventArgs(MouseButtons.Right, 1, w, h, 0));
            form.ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == "Rotate anticlockwise").PerformClick();
            Assert.Equal(anti, line());

            // Ctrl+Z gives back the drawing as it was before that turn, and leaves blockmode: F9 and the corners again
            StatusUndoCaptureJobTests.CtrlKey(form, Keys.Z);
            Assert.Equal(drawn, line());
            key(Keys.F9);
            Dialogs.Click(form, w - 200, h - 150);
            Dialogs.Click(form, w + 200, h + 150);

            // O and a click set the origin; R and a click repeat the block there (a second line, 100 units right)
            key(Keys.O);
            Dialogs.ClickAt(form, drawn[0], drawn[1]);
            Assert.Equal(drawn[0], Harness.Get<int>(form, "originx"));
            key(Keys.R);
            Dialogs.ClickAt(form, drawn[0] + 100, drawn[1]);
            // The copy follows the first line's end marker at index 9, so its vertices are at
            // 10/11 and 14/15.
            Assert.Equal(new[] { drawn[0] + 100, drawn[1], drawn[2] + 100, drawn[3] }, new[] { track[10], track[11], track[14], track[15] });

            // S and a click shift the block (the first line) 100 units down
            key(Keys.S);
            Dialogs.ClickAt(form, drawn[0], drawn[1] + 100);
            Assert.Equal(new[] { drawn[0], drawn[1] + 100, drawn[2], drawn[3] + 100 }, line());

            // P: the print dialog, Form46 (resolution), and a PDF lands in ~/PDF
            string pdf = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            int before = Directory.Exists(pdf) ? Directory.GetFiles(pdf).Length : 0;
            // The print dialog is picked by its type name. Form46 is answered from inside it, when
            // it appears during the print.
            Harness.Answer<Form>(p => { Harness.Answer<schsymb52.Form46>(d => Harness.Press(d, "OK")); Harness.Press(p, "OK"); },
                p => p.GetType().Name == "DialogForm");
            key(Keys.P);
            // The PDF is written after the key returns, so this polls for up to 100 × 200 ms = 20
            // s.
            for (int i = 0; i < 100 && (Directory.Exists(pdf) ? Directory.GetFiles(pdf).Length : 0) == before; i++)
                System.Threading.Thread.Sleep(200);
            Assert.True(Directory.GetFiles(pdf).Length > before);

            // E erases what is selected: the line and the pin go, the repeated ones stay
            key(Keys.E);
            // The original pin is gone, so the repeated pin (100 units right) now opens the list.
            Assert.Equal(pin + 100, pins[1]);
            // The 255 after index 11 ends the only pin's name. The end marker 65535 follows it.
            Assert.Equal(65535, pins[Array.IndexOf(pins, 255, 11) + 1]);
            // The repeated line has moved up to the start of trackdata.
            Assert.Equal(new[] { drawn[0] + 100, drawn[1] }, track.Skip(1).Take(2));
        }
        finally
        {
            form.Close();
            form.Dispose();
        }
    }
}

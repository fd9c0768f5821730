/*
 * One xUnit test drives schemen52's Form1 through its key handler, menu items, mouse clicks, wheel
 * and mouse moves, and checks the view state by reading the form's fields by name. The steps build
 * on one another and must keep their order. Zoom is left at 3 before the pan checks. Freehand grid
 * is set before a symbol is placed off the grid. The relative origin is set before the relative
 * readouts in the title. The symbol placed early is the second item that Focus on content must
 * frame.
 */
using System.Windows.Forms;
using Xunit;
using static SchematicJobSetup;

public class ViewJobTests
{
    static int Get(schemen52.Form1 form, string name) => Harness.Get<int>(form, name);

    static void Menu(schemen52.Form1 form, string item) => MenuItem(form, "Options", item).PerformClick();

    // The title the mouse-move handler writes with the cursor at (x, y); it acts on every second move.
    static string TitleAt(schemen52.Form1 form, int x, int y)
    {
        Harness.Move(form, ScreenX(form, x), ScreenY(form, y));
        return form.Text;
    }

    [Fact]
    public void ZoomPanGridOriginUnitsConverterFocusAndAlign()
    {
        string slb = MakeLibrary();
        schemen52.Form1 form = Start();
        try
        {
            // Z, U, 1-7, the wheel
            Key(form, Keys.Z); Assert.Equal(2, Get(form, "zoom"));
            Key(form, Keys.U); Assert.Equal(3, Get(form, "zoom"));
            // The Keys values D0 to D9 are consecutive, so Keys.D0 + n is the digit key for n, and
            // each digit sets zoom to that digit.
            for (int n = 1; n <= 7; n++) { Key(form, Keys.D0 + n); Assert.Equal(n, Get(form, "zoom")); }
            Key(form, Keys.D3);
            // MouseWheel2 is called directly. A delta of +120 lowers zoom from 3 to 2, and -120
            // raises it back to 3.
            Harness.Call(form, "MouseWheel2", form, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
            Assert.Equal(2, Get(form, "zoom"));
            Harness.Call(form, "MouseWheel2", form, new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));
            Assert.Equal(3, Get(form, "zoom"));

            // arrows pan a quarter of the window, a middle click centres on the point clicked
            int x = Get(form, "middlex"), y = Get(form, "middley"), w = Get(form, "ClientWidth"), h = Get(form, "ClientHeight");
            Key(form, Keys.Right); Key(form, Keys.Down);
            // Zoom is 3 here, and the expected shift is 4 * (w / 4) drawing units. The division
            // comes first, so w = 802 gives 800.
            Assert.Equal((x + 4 * (w / 4), y + 4 * (h / 4)), (Get(form, "middlex"), Get(form, "middley")));
            Key(form, Keys.Left); Key(form, Keys.Up);
            Assert.Equal((x, y), (Get(form, "middlex"), Get(form, "middley")));
            // Left and Up have restored the start point, so the middle click at (x+400, y+200) is
            // checked against those exact values.
            Click(form, x + 400, y + 200, MouseButtons.Middle);
            Assert.Equal((x + 400, y + 200), (Get(form, "middlex"), Get(form, "middley")));

            // grid (Form17): freehand, a symbol off the grid, Align symbols to grid puts it on
            Harness.Answer<schemen52.Form17>(d => { d.radioButton1.Checked = true; Harness.Press(d, "OK"); });
            Menu(form, "Grid");
            Assert.Equal(0, Get(form, "snapmode"));
            PlaceSymbol(form, slb, 30030, 30070);
            // sd is fetched before the align and read after it, so the check relies on the form
            // changing this same array.
            int[] sd = Harness.Get<int[]>(form, "symboldata");
            Assert.NotEqual(0, sd[1] % 100);
            MenuItem(form, "Main Menu", "Align symbols to grid").PerformClick();
            Assert.Equal((30000, 30000), (sd[1], sd[2]));
            Harness.Answer<schemen52.Form17>(d => { d.radioButton6.Checked = true; Harness.Press(d, "OK"); });
            Menu(form, "Grid");
            Assert.Equal(5, Get(form, "snapmode"));
            // snapmode 5, set by radioButton6, is expected to show "Half-Grid" in the title.
            Assert.Contains("Half-Grid", TitleAt(form, 30000, 30000));

            // relative origin by a click; relative / absolute coordinates, imperial / metric in the title
            Menu(form, "Relative origin");
            Click(form, 30000, 30000);
            Assert.Equal((30000, 30000), (Get(form, "reloriginx"), Get(form, "reloriginy")));
            Menu(form, "Relative coordinates");
            // imp_metric is toggled only when it is non-zero, so the next readout is in mm
            // whatever the earlier state. 500 units reads as 12.700mm and then as 0.500in.
            if (Get(form, "imp_metric") != 0) Menu(form, "Imperial/metric");
            Assert.Contains("Rel X=12.700mm Y=0.000mm", TitleAt(form, 30500, 30000));
            Menu(form, "Imperial/metric");
            Assert.Contains("Rel X=0.500in Y=0.000in", TitleAt(form, 30500, 30000));
            Menu(form, "Absolute coordinates");
            // The absolute readout is not the raw coordinate: 30500 reads as 25.500in.
            Assert.Contains("Abs X=25.500in Y=25.000in", TitleAt(form, 30500, 30000));

            // the converter (Form31): 1000 thou is 25.4 mm
            string mm = null;
            // Pressing Convert is expected to open a second Form31, so its answer is set up before
            // the press. That answer copies textBox2 into mm and closes the dialog.
            Harness.Answer<schemen52.Form31>(d =>
            {
                Harness.Answer<schemen52.Form31>(d2 => { mm = d2.textBox2.Text; Harness.Press(d2, "Close"); });
                d.textBox1.Text = "1000";
                Harness.Press(d, "Convert");
            });
            Menu(form, "Imperial/Metric Converter");
            Assert.Equal("25.4", mm);

            // focus on content: a text at (32000,31000) with the symbol at (30000,30000)
            Key(form, Keys.F6);
            Harness.Answer<schemen52.Form2>(d => { d.textBox1.Text = "IN"; Harness.Press(d, "OK"); });
            Click(form, 32000, 31000);
            Key(form, Keys.Escape);
            // Zoom 7 is set first, so the check shows that Focus on content picks its own zoom.
            Key(form, Keys.D7);
            Menu(form, "Focus on content");
            // The symbol sits at (30000,30000) and the text at (32000,31000), and their midpoint
            // is (31000,30500).
            Assert.Equal((31000, 30500, 3), (Get(form, "middlex"), Get(form, "middley"), Get(form, "zoom")));
        }
        finally { form.Dispose(); }
    }
}

/*
 * Builds R1, R2 and two wires by keys and clicks, then runs the design rule menu items and Find
 * netname. Each dialog's answer is registered before the click that opens it. The checks read the
 * mode and the view centre (middlex, middley) each check leaves behind. boxes gathers the title of
 * every message box answered, so its count shows how many reports came up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static SchematicJobSetup;

public class CheckJobTests
{
    // Presses OK on the next MessageBox and counts it.
    static void MessageBoxOk(List<string> texts) =>
        Harness.Answer<Form>(f => { texts.Add(f.Text); Harness.Press(f, "OK"); },
            f => f.GetType().Name == "MessageBoxForm");

    /// <summary>
    /// The view centre, which the find functions move onto what they find.
    /// </summary>
    static (int, int) Middle(schemen52.Form1 form) => (Harness.Get<int>(form, "middlex"), Harness.Get<int>(form, "middley"));

    [Fact]
    public void DesignRuleChecksAndFindNetname()
    {
        string slb = MakeLibrary();
        schemen52.Form1 form = Start();
        var boxes = new List<string>();
        try
        {
            PlaceSymbol(form, slb, 30000, 30000);   // R1: pins (30000,30000), (30000,30100)
            PlaceSymbol(form, slb, 31000, 30000);   // R2: pins (31000,30000), (31000,30100)
            Key(form, Keys.F2); Click(form, 30000, 30000); Click(form, 31000, 30000);   // R1.1 - R2.1
            // The second line ends at (29000,30100), where there is no pin, so it is single ended.
            Key(form, Keys.F2); Click(form, 30000, 30100); Click(form, 29000, 30100);   // R1.2 - nothing: single ended
            Key(form, Keys.Escape);

            // unconnected pins: Form6 at each (OK goes on), then "Function complete"
            var seen = new List<(int, int)>();
            // next starts as null so the lambda can register itself again for a further Form6. It
            // records originx and originy each time one appears.
            Action<schemen52.Form6> next = null;
            next = d => { seen.Add((Harness.Get<int>(form, "originx"), Harness.Get<int>(form, "originy"))); if (seen.Count < 3) Harness.Answer(next); Harness.Press(d, "OK"); };
            Harness.Answer(next);
            MessageBoxOk(boxes);
            MenuItem(form, "Design rules", "Unconnected pin scan").PerformClick();
            // R1.1, R2.1 and R1.2 all have lines, so R2.2 at (31000,30100) is the only pin
            // reported.
            Assert.Equal(new[] { (31000, 30100) }, seen);
            Assert.Single(boxes);

            // single ended net: the R1.2 line becomes the current line
            MenuItem(form, "Design rules", "Find single ended net").PerformClick();
            // Mode 3 with the view on R1.2, the end where the single-ended line starts.
            Assert.Equal((3, 30000, 30100), (Harness.Get<int>(form, "mode"), Harness.Get<int>(form, "middlex"), Harness.Get<int>(form, "middley")));
            Key(form, Keys.Escape);

            // R2 disconnected from its lines: the R1.1 - R2.1 line now ends under R2.1
            Key(form, Keys.F7); Click(form, 31050, 30050);
            MenuItem(form, "Symbol", "Disconnect whole symbol from track(s)").PerformClick();
            Key(form, Keys.Escape);
            MessageBoxOk(boxes);
            MenuItem(form, "Design rules", "Check for line ends under pins errors").PerformClick();
            Assert.Equal((3, 31000, 30000), (Harness.Get<int>(form, "mode"), Harness.Get<int>(form, "middlex"), Harness.Get<int>(form, "middley")));
            Assert.Equal(2, boxes.Count);

            // R3 with its pin 1 on R2.2
            PlaceSymbol(form, slb, 31000, 30100);
            Key(form, Keys.Escape);
            MessageBoxOk(boxes);
            MenuItem(form, "Design rules", "Check for pin on pin errors").PerformClick();
            // Mode 41 is the mode F7 and a click on a symbol give in SymbolJobTests, centred on
            // the shared pin.
            Assert.Equal((41, 31000, 30100), (Harness.Get<int>(form, "mode"), Harness.Get<int>(form, "middlex"), Harness.Get<int>(form, "middley")));
            Assert.Equal(3, boxes.Count);

            // NET0000000000001 is the second net drawn, the line from R1.2, so the find stops at
            // (30000,30100).
            Harness.Answer<schemen52.Form19>(d => { d.textBox1.Text = "NET0000000000001"; Harness.Press(d, "OK"); });
            (int, int) found = (0, 0);
            Harness.Answer<schemen52.Form20>(d => { found = Middle(form); Harness.Press(d, "OK"); });
            MessageBoxOk(boxes);
            MenuItem(form, "Extra functions", "Find netname").PerformClick();
            Assert.Equal((30000, 30100), found);
            Assert.Equal(4, boxes.Count);   // "No more found."
        }
        finally { form.Dispose(); }
    }
}

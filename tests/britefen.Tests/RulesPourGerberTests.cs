using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// Design rules, copper pour and Gerber import, run through britefen's own handlers.
public class RulesPourGerberTests
{
    static bool Open<T>() => Application.OpenForms.OfType<T>().Any(f => (f as Form).Visible);

    [Fact]
    public void DesignRulesReportTheBoard()
    {
        britefen.Form1 form = BoardMaker.Board();
        var msgs = BoardMaker.Messages();
        try
        {
            BoardMaker.Menu(form, "autoplacecornerclick");
            Harness.Answer<britefen.Form34>(d => { msgs.Add("Form34"); d.Close(); });
            BoardMaker.Menu(form, "contcheckclick");          // nets not routed yet
            BoardMaker.Menu(form, "autorouteclick");
            Harness.Answer<britefen.Form34>(d => { msgs.Add("Form34"); d.Close(); });
            BoardMaker.Menu(form, "contcheckclick");
            BoardMaker.Menu(form, "clearstartclick");          // default clearance: clean
            Harness.Answer<britefen.Form45>(d => { d.textBox1.Text = "1"; Harness.Press(d, "OK"); });
            BoardMaker.Menu(form, "tracksoutofrangeclick");
            Harness.Answer<britefen.Form48>(d => { d.textBox1.Text = "100"; Harness.Press(d, "OK"); });
            BoardMaker.Menu(form, "viasoutofrangeclick");
            BoardMaker.Menu(form, "outlinethereq");
            BoardMaker.Menu(form, "pcboutlineclick");
            BoardMaker.Menu(form, "outlinethereq");
            BoardMaker.Menu(form, "checkcopperpours");
            BoardMaker.Menu(form, "netscontiguous");
            BoardMaker.Menu(form, "smdpadclick");
            Harness.Answer<britefen.Form50>(d => { d.textBox1.Text = "NET0000000000009"; Harness.Press(d, "OK"); });
            BoardMaker.Menu(form, "findnetnameclick");
            BoardMaker.Menu(form, "fixsplitnetsclick");
            Assert.Equal(new[] { "Form34", "Discontinuity found.", "Autorouted 100%", "Form34", "Continuity OK", "No errors found",
                "All tracks within specified layers.", "Function complete",
                "PCB outline missing. Create pcb outline with a track on layer 0 width 10 with netname outline around the pcb", "Outline found OK.",
                "Copper pours correctly within PCB outline", "No split track track discontnuity found", "No via's on SMD pads",
                "Netname 'NET0000000000009' not found" }, msgs);

            // a clearance of 300 thou: the check finds errors (Form16), unhighlight clears them
            Harness.Answer<britefen.Form25>(d => { d.textBox1.Text = "300"; Harness.Press(d, "OK"); });
            BoardMaker.Menu(form, "clearancesclick");
            Assert.Equal(300, Harness.Get<int>(form, "allclearance"));
            BoardMaker.Menu(form, "clearstartclick");
            Assert.True(Open<britefen.Form16>());
            BoardMaker.Menu(form, "clearunhighlightclick");

            // via steps: the routed net 0 runs from R1.1 at (x, y) left to (x - 100, y), then down; the user picks that corner (F1, click)
            // and puts the next segment on layer 2 (L): a via at each end of it. Next visits the first via (hole 37 < 100),
            // "Stop here to edit this via" with Next stays on the second, selected in track edit mode 3
            BoardMaker.Menu(form, "autorouteclick");
            int[] s = Harness.Get<int[]>(form, "symboldata");   // R1 at s[1], s[2]
            Harness.Call(form, "keydown2", form, new KeyEventArgs(Keys.F1));
            BoardMaker.Click(form, s[1] - 100, s[2]);
            Harness.Answer<britefen.Form5>(d => { d.textBox1.Text = "2"; Harness.Press(d, "OK"); });
            Harness.Call(form, "keydown2", form, new KeyEventArgs(Keys.L));
            var vias = new System.Collections.Generic.List<int>();
            Action<britefen.Form49, bool> step = (d, stop) => { vias.Add(Harness.Get<int>(form, "trackmaxadd")); msgs.Add(d.textBox1.Text); d.checkBox1.Checked = stop; Harness.Press(d, "Next"); };
            Harness.Answer<britefen.Form49>(d => { Harness.Answer<britefen.Form49>(d2 => step(d2, true)); step(d, false); });
            Harness.Answer<britefen.Form48>(d => { d.textBox1.Text = "100"; Harness.Press(d, "OK"); });
            msgs.Clear();
            BoardMaker.Menu(form, "viasoutofrangeclick");
            Assert.Equal(new[] { "37", "37" }, msgs);
            Assert.Equal(new[] { 26, 35, 3, 35 }, vias.Concat(new[] { Harness.Get<int>(form, "mode"), Harness.Get<int>(form, "trackmaxadd") }));
        }
        finally { BoardMaker.Close(form); }
    }

    [Fact]
    public void CopperPourFromBlockmodeWithNetNames()
    {
        britefen.Form1 form = BoardMaker.Board();
        try
        {
            string pcb = Harness.Get<string>(form, "schematicfname");
            Harness.Call(form, "keydown2", form, new KeyEventArgs(Keys.F9));
            BoardMaker.Click(form, 5100, 5100);
            BoardMaker.Click(form, 5400, 5300);
            Harness.Answer<britefen.Form6>(d => { d.textBox1.Text = "1"; Harness.Press(d, "OK"); });
            BoardMaker.Menu(form, "copperpourclick");
            int[] pour = Harness.Get<int[]>(form, "pourdata");
            Assert.Equal(new[] { 5100, 5100, 5400, 5300, 1 }, pour.Skip(1).Take(5));

            Harness.Answer<britefen.Window37>(d => { d.dg1.Rows[0].Cells[1].Value = "NET0000000000000"; Harness.Press(d, "OK"); });
            BoardMaker.Menu(form, "ppnetnamesclick");
            Assert.Equal("NET0000000000000", Harness.Get<string[]>(form, "powerplanenets")[0]);
            Harness.AnswerFile(pcb);
            Harness.Answer<Form>(f => Harness.Press(f, "OK"), f => f.GetType().Name == "MessageBoxForm");   // overwrite board.pcb
            BoardMaker.Menu(form, "filesaveclick");
            Assert.Equal(new byte[] { 236, 19, 236, 19, 24, 21 }, File.ReadAllBytes(Path.ChangeExtension(pcb, ".pour")).Skip(4).Take(6));
            Assert.Contains("NET0000000000000", File.ReadAllText(Path.ChangeExtension(pcb, ".gerbernets")));

            Harness.Call(form, "keydown2", form, new KeyEventArgs(Keys.F9));
            BoardMaker.Click(form, 5000, 5000);
            BoardMaker.Click(form, 5500, 5500);
            BoardMaker.Menu(form, "erasecopperpourclick");
            Assert.Equal(65535, pour[1]);
        }
        finally { BoardMaker.Close(form); }
    }

    [Fact]
    public void GerberImportReadsCopperAndDrill()
    {
        string drive = Harness.PrepareDrive(), output = drive + "pcbcad52/output/";
        Directory.CreateDirectory(output);
        // RS-274X as the reader takes it: an aperture of 50 thou, a line from (1000,1000) to (2000,1000), a flash at (3000,2000);
        // both files end with a line that has no line end
        File.WriteAllText(output + "copper.gbr", "G04 copper*\r\n%ADD10C,0.050*%\r\nG01*\r\nD10*\r\nX1000Y1000D02*\r\nX2000Y1000D01*\r\nX3000Y2000D03*\r\nM02*\r\nG04 end*");
        // Excellon: tool 1 of 40 thou, one hole at (1000,1000)
        File.WriteAllText(output + "board.drl", "M48\r\nT1C0.040\r\n%\r\nT1\r\nX1000Y1000\r\nM30\r\n;end");
        britefen.Form1 form = Harness.Start(() => new britefen.Form1());
        try
        {
            Harness.AnswerFile(output + "copper.gbr");
            Harness.Answer<britefen.Form40>(d => { d.textBox2.Text = "1"; d.checkBox1.Checked = true; Harness.Press(d, "OK"); });
            Harness.Answer<britefen.Window42>(d => { d.dg1.Rows[1].Cells[1].Value = "70"; Harness.Press(d, "OK"); });  // D-11 from the table
            Harness.Answer<Form>(m =>
            {
                Harness.AnswerFile(output + "board.drl");
                Harness.Answer<britefen.Form40>(d => { d.radioButton2.Checked = true; d.checkBox1.Checked = true; Harness.Press(d, "OK"); });
                Harness.Answer<britefen.Window43>(d => { d.dg1.Rows[0].Cells[1].Value = "40"; Harness.Press(d, "OK"); });
                Harness.Answer<Form>(m2 => Harness.Press(m2, "No"), f => f.GetType().Name == "MessageBoxForm");
                Harness.Press(m, "Yes");
            }, f => f.GetType().Name == "MessageBoxForm");
            BoardMaker.Menu(form, "gerberimportclick");
            int[] holes = Harness.Get<int[]>(form, "holesizes");
            Assert.Equal(new[] { 50, 0, 70 }, holes.Skip(1).Take(3));
            Assert.Equal(40, Harness.Get<int[]>(form, "drillholesizes")[1]);
            int[] t = Harness.Get<int[]>(form, "trackdata");
            Assert.NotEqual(65535, t[1]);
            Assert.Contains(6000, t.Take((int)Harness.Call(form, "track65535")));
        }
        finally { BoardMaker.Close(form); }
    }
}

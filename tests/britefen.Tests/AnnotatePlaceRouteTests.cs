using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// Forward annotation, autoplace, autoroute and optimise, on the board forward-annotated from board.sch.
public class AnnotatePlaceRouteTests
{
    static int[] Data(Form f, string name) => Harness.Get<int[]>(f, name);

    // x, y of each symbol on the board (symboldata: 12 words, name/255, value/255)
    static int[] Places(Form f)
    {
        int[] s = Data(f, "symboldata");
        var xy = new System.Collections.Generic.List<int>();
        // Index 0 is not a symbol. fulldioversymbol gives the next symbol's index, and 65535 ends
        // the list.
        for (int i = 1; s[i] != 65535; i = (int)Harness.Call(f, "fulldioversymbol", i)) { xy.Add(s[i]); xy.Add(s[i + 1]); }
        return xy.ToArray();
    }

    [Fact]
    public void ForwardAnnotationBringsPartsAndNets()
    {
        britefen.Form1 form = BoardMaker.Board();
        try
        {
            int[] s = Data(form, "symboldata"), t = Data(form, "trackdata");
            Assert.Equal(3, Places(form).Length / 2);
            // With three 18-word symbol records starting at 1, offset 7 of each is at 8, 26 and
            // 44.
            Assert.Equal(new[] { 1, 2, 3 }, new[] { s[8], s[26], s[44] });       // R1, R2, R3 with the schematic's name
            // The first symbol's name starts after its 12 words, at 1 + 12 = 13.
            Assert.Equal("RES", new string(s.Skip(13).TakeWhile(c => c != 255).Select(c => (char)c).ToArray()));
            Assert.Equal("RES", new string(Data(form, "slibrary").Skip(9).TakeWhile(c => c != 255).Select(c => (char)c).ToArray()));
            // net 0 joins R1 pin 1 to R3 pin 1, net 1 R1 pin 2 to R3 pin 2 (pin vertices: 256 + type, ref, pin)
            Assert.Equal("NET0000000000000", new string(t.Skip(1).Take(16).Select(c => (char)c).ToArray()));
            // Net 0's 16-word name ends at 16, and its 9-word vertices start at 17 and 26. Offset
            // 3 holds 256 + type, so 20 and 29 are pin words. Net 0 ends with 65534 at 35, net 1's
            // name fills 36 to 51, and its vertices at 52 and 61 give 55 and 64.
            Assert.Equal(new[] { 256, 1, 1, 256, 3, 1 }, new[] { t[20], t[21], t[22], t[29], t[30], t[31] });
            Assert.Equal(new[] { 256, 1, 2, 256, 3, 2 }, new[] { t[55], t[56], t[57], t[64], t[65], t[66] });

            // "Forward annotate current pcb" again on the saved board.pcb: the same parts, none doubled
            BoardMaker.Menu(form, "forwardannotateclick2");
            Assert.Equal(3, Places(form).Length / 2);
        }
        finally { BoardMaker.Close(form); }
    }

    [Fact]
    public void AutoplaceSpreadsSwapsRotatesAndOrients()
    {
        britefen.Form1 form = BoardMaker.Board();
        var msgs = BoardMaker.Messages();
        try
        {
            // The answer is queued before the menu call that opens Form24 modally.
            Harness.Answer<britefen.Form24>(d => { d.checkBox3.Checked = true; Harness.Press(d, "OK"); });
            BoardMaker.Menu(form, "autorouteoptionsclick");
            // Checks that the option took, before any placement depends on it.
            Assert.Equal(1, Harness.Get<int>(form, "autoplacetohalfgrid"));

            // corner: the three parts, stacked at 5000,5000, spread apart
            BoardMaker.Menu(form, "autoplacecornerclick");
            int[] p = Places(form);
            // The three placements must be three distinct points.
            Assert.Equal(3, new[] { (p[0], p[1]), (p[2], p[3]), (p[4], p[5]) }.Distinct().Count());
            // R1 and R3 share both nets but lie apart: each swap autoplace shortens the nets
            foreach (string h in new[] { "swapautoplaceclick", "autoautoplaceclick", "fastp2", "fastpone" })
            {
                // Each handler starts from the same freshly annotated, corner-placed board, so the
                // lengths before and after are comparable.
                BoardMaker.Menu(form, "forwardannotateclick2");
                BoardMaker.Menu(form, "autoplacecornerclick");
                int before = (int)Harness.Call(form, "getnetlengths");
                string was = string.Join(",", Places(form));
                if (h == "fastp2")   // it swaps until the progress window's Stop
                    Harness.Answer<britefen.Form38>(d => { Timer t = new Timer { Interval = 2000 }; t.Tick += (a, b) => { t.Dispose(); Harness.Press(d, "Stop"); }; t.Start(); });
                Harness.Answer<britefen.Form27>(d => Harness.Press(d, "Cancel"));  // incremental: no further swap
                BoardMaker.Menu(form, h);
                // On failure, the message gives both lengths and the placements before and after.
                Assert.True((int)Harness.Call(form, "getnetlengths") < before, h + " " + before + " " + was + " -> " + Harness.Call(form, "getnetlengths") + " " + string.Join(",", Places(form)));
            }
            // rotation turns a part by 90; orientation turns them all back to 0
            BoardMaker.Menu(form, "forwardannotateclick2");
            BoardMaker.Menu(form, "autoplacecornerclick");
            BoardMaker.Menu(form, "rotautoclick");
            int[] s = Data(form, "symboldata");
            // Offset 10 of each 18-word record is the rotation.
            Assert.Contains(90, new[] { s[11], s[29], s[47] });
            BoardMaker.Menu(form, "orientclick");
            s = Data(form, "symboldata");
            Assert.Equal(new[] { 0, 0, 0 }, new[] { s[11], s[29], s[47] });
        }
        finally { BoardMaker.Close(form); }
    }

    [Fact]
    public void AutorouteConnectsThePins()
    {
        britefen.Form1 form = BoardMaker.Board();
        var msgs = BoardMaker.Messages();
        try
        {
            BoardMaker.Menu(form, "autoplacecornerclick");
            foreach (string h in new[] { "autorouteclick", "autorouteshortclick", "autoroute2click", "gridlessclick", "placeandrouteclick" })
            {
                // Ripping up must leave nothing routed, as the next assert checks, before each
                // router runs.
                BoardMaker.Menu(form, "rubberclick");
                Assert.Equal(0, (int)Harness.Call(form, "percentrouted"));
                msgs.Clear();
                BoardMaker.Menu(form, h);
                // Pending messages are pumped so that the router's result box has been answered
                // before msgs is checked.
                Harness.Pump();
                Assert.Equal(new[] { "Autorouted 100%" }, msgs);
                // each net runs on a copper layer from its first pin to its last
                int[] t = Data(form, "trackdata");
                for (int i = 1; t[i] != 65535; i++)
                {
                    // This skips the 16-word name to the first vertex. Bit 256 of offset 3 marks a
                    // pin, offset 2's low byte is the layer, and 65534 ends the net.
                    i += 16;
                    Assert.Equal(256, t[i + 3] & 256);
                    for (i += 9; t[i] != 65534; i += 9) Assert.NotEqual(0, t[i + 2] & 255);
                    Assert.Equal(256, t[i - 9 + 3] & 256);
                }
            }
            // one track at a time: "Next to route" picks an unrouted net for editing, then the Track menu's route items
            foreach (string h in new[] { "autoroutesegclick", "trackroutesegclick", "routeonetrackgridless", "routeoneseggridless" })
            {
                BoardMaker.Menu(form, "rubberclick");
                BoardMaker.Menu(form, "tracknextrouteclick");
                Assert.Equal(3, Harness.Get<int>(form, "mode"));
                BoardMaker.Menu(form, h);
                Assert.True((int)Harness.Call(form, "percentrouted") > 0, h);
            }
        }
        finally { BoardMaker.Close(form); }
    }

    [Fact]
    public void OptimiseRoutedBoard()
    {
        britefen.Form1 form = BoardMaker.Board();
        var msgs = BoardMaker.Messages();
        // The routed tracks as text, up to the end mark that track65535 returns, so any change
        // shows as a string difference.
        Func<string> tracks = () => string.Join(",", Data(form, "trackdata").Take((int)Harness.Call(form, "track65535")));
        try
        {
            BoardMaker.Menu(form, "autoplacecornerclick");
            // insert vertical / horizontal: clicks left of / above R3 move it 100 right / down each
            for (int i = 0; i < 3; i++)
            {
                int[] p = Places(form);
                BoardMaker.Menu(form, "insvertclick");
                // p[4] and p[5] are R3's position. p is reread each pass, so after three passes R3
                // has moved 300 right and 300 down.
                BoardMaker.Click(form, p[4] - 50, p[5]);
                BoardMaker.Menu(form, "inshorclick");
                BoardMaker.Click(form, p[4], p[5] - 50);
                Assert.Equal(new[] { p[4] + 100, p[5] + 100 }, Places(form).Skip(4));
            }
            BoardMaker.Menu(form, "autorouteclick");
            Harness.Answer<britefen.Form17>(d => { msgs.Add(d.textBox1.Text); d.Close(); });
            BoardMaker.Menu(form, "netlengthclick");
            BoardMaker.Menu(form, "percentroutedclick");
            // Any length ending in " inches" except "0.000 inches" counts as "inches", so a zero
            // net length fails.
            Assert.Equal(new[] { "Autorouted 100%", "inches", "Tracks routed 100%" }, msgs.Select(m => m.EndsWith(" inches") && m != "0.000 inches" ? "inches" : m));
            // each of these changes the routed tracks
            foreach (string h in new[] { "roundallclick", "viaminclick", "autoviaclick", "pcboutlineclick", "layer2biasclick", "optnetclick", "optnet2click", "rubberclick" })
            {
                // Each handler gets a freshly routed board, since the one before may have changed
                // or ripped up tracks.
                BoardMaker.Menu(form, "autorouteclick");
                string before = tracks();
                Harness.Answer<britefen.Form33>(d => Harness.Press(d, "OK"));
                BoardMaker.Menu(form, h);
                Assert.True(before != tracks(), h);
            }
            // minimum / maximum track width (Form107)
            BoardMaker.Menu(form, "autorouteclick");
            Harness.Answer<britefen.Form107>(d => { d.textBox1.Text = "100"; Harness.Press(d, "OK"); });
            BoardMaker.Menu(form, "settrackminwidth");
            // 17 + 9 + 6 is offset 6 of net 0's second vertex: its width. The minimum raises it to
            // 100, and then the maximum lowers it to 30.
            Assert.Equal(100, Data(form, "trackdata")[17 + 9 + 6]);
            Harness.Answer<britefen.Form107>(d => { d.textBox1.Text = "30"; Harness.Press(d, "OK"); });
            BoardMaker.Menu(form, "settrackmaxwidth");
            Assert.Equal(30, Data(form, "trackdata")[17 + 9 + 6]);
            // mitre: an insert left of R1 stretches the routed jogs beside its pins to 200, far enough from them; the corner at (x - 200, y) is cut
            BoardMaker.Menu(form, "autorouteclick");
            int[] r1 = Places(form);
            BoardMaker.Menu(form, "insvertclick");
            BoardMaker.Click(form, r1[0] - 50, r1[1]);
            BoardMaker.Menu(form, "mitreclick");
            // Words 26 and 27 are net 0's second vertex; 35 and 36 are its third, 100 left of and
            // 100 below R1.
            Assert.Equal(new[] { r1[0], r1[1], r1[0] - 100, r1[1] + 100 }, new[] { 26, 27, 35, 36 }.Select(i => Data(form, "trackdata")[i]));
            Assert.Equal(100, (int)Harness.Call(form, "percentrouted"));
            BoardMaker.Menu(form, "legacyclick");
            Assert.Equal(3, Places(form).Length / 2);
        }
        finally { BoardMaker.Close(form); }
    }
}

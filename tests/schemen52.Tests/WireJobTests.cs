/*
 * One xUnit test places resistor R1 from the library, draws three wires with F2, and checks the
 * net records returned by Nets. It then walks the Line menu keys over the third wire. trackdata
 * and the index trackmaxadd are the state shared between the form and these checks. Each step
 * edits the wire left current by the one before, so the order matters.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static SchematicJobSetup;

public class WireJobTests
{
    /// <summary>
    /// trackmaxadd is an index into trackdata. B, H and N move it in steps of 9, one vertex per
    /// step.
    /// </summary>
    static int Current(schemen52.Form1 form) => Harness.Get<int>(form, "trackmaxadd");
    static int[] T(schemen52.Form1 form) => Harness.Get<int[]>(form, "trackdata");

    [Fact]
    public void NewWireConnectsToPinsAndNetsAndTheLineMenuEditsIt()
    {
        string slb = MakeLibrary();
        schemen52.Form1 form = Start();
        try
        {
            // R1 at (30000,30000): its pins at (30000,30000) and (30000,30100)
            PlaceSymbol(form, slb, 30000, 30000);
            Key(form, Keys.Escape);

            // F2: from pin 1, two clicks, then a third click adds a segment
            Key(form, Keys.F2);
            Click(form, 30000, 30000);
            Click(form, 29000, 30000);
            Click(form, 29000, 31000);
            var net = Nets(form)[0];
            Assert.Equal("NET0000000000000", net.name);
            // The first vertex lies on the pin, and its last value is the pin: 1 here, 2 for the
            // wire from pin 2.
            Assert.Equal(new[] { 30000, 30000, 65533, 256, 1, 1 }, net.vertices[0]);      // on R1 pin 1
            Assert.Equal(new[] { 29000, 31000 }, net.vertices[2].Take(2));
            // Mode 3 is expected once the third click has added a segment.
            Assert.Equal(3, Harness.Get<int>(form, "mode"));

            // a second wire from pin 2 that ends on the first joins its net
            Key(form, Keys.F2);
            Click(form, 30000, 30100);
            Click(form, 29500, 30100);
            Click(form, 29500, 31000);
            Click(form, 29000, 31000);
            net = Nets(form)[1];
            // This wire ends at (29000,31000), a vertex of the first wire, so it takes the first
            // net's name rather than a new one.
            Assert.Equal("NET0000000000000", net.name);
            Assert.Equal(new[] { 30000, 30100, 65533, 256, 1, 2 }, net.vertices[0]);

            // a third, alone, gets the next name; F1 and a click pick its vertex nearest the click
            Key(form, Keys.F2);
            Click(form, 31000, 29000);
            Click(form, 31500, 29000);
            Click(form, 31500, 29500);
            // Names are 16 characters long, and a wire touching no net gets the next number.
            Assert.Equal("NET0000000000001", Nets(form)[2].name);
            Key(form, Keys.Escape);
            Key(form, Keys.F1);
            // The click (31480,29520) lies about 28 units from (31500,29500), the third vertex,
            // which is nearer than the other two.
            Click(form, 31480, 29520);
            int c = Current(form);
            Assert.Equal(new[] { 31500, 29500 }, new[] { T(form)[c], T(form)[c + 1] });

            // the Line menu and its keys
            Key(form, Keys.B); Assert.Equal(c - 9, Current(form));
            Key(form, Keys.H); Assert.Equal(c - 18, Current(form));
            Key(form, Keys.N); Assert.Equal(c - 9, Current(form));
            MenuItem(form, "Line", "(E)nd").PerformClick(); Assert.Equal(c, Current(form));
            Key(form, Keys.Left); Key(form, Keys.C); Assert.Equal(31500, Harness.Get<int>(form, "middlex"));
            Harness.Answer<schemen52.Form9>(d => { d.comboBox1.SelectedIndex = 1; Harness.Press(d, "OK"); });
            Key(form, Keys.A); Assert.Equal(1024, T(form)[c + 3] & 3072);   // tag angle 90
            Key(form, Keys.G); Assert.Equal(512, T(form)[c + 3] & 512);     // tag on
            Key(form, Keys.I);
            // Invert reverses (31000,29000) (31500,29000) (31500,29500) into the order shown.
            Assert.Equal(new[] { 31500, 29500, 31500, 29000, 31000, 29000 }, Nets(form)[2].vertices.SelectMany(v => v.Take(2)));
            Key(form, Keys.R); Click(form, 31000, 30500);
            net = Nets(form)[3];
            Assert.Equal("NET0000000000002", net.name);
            // The repeat is the inverted wire moved by (-500, +1000): 31500,29500 becomes
            // 31000,30500, and so on. It takes the next free name, NET0000000000002.
            Assert.Equal(new[] { 31000, 30500, 31000, 30000, 30500, 30000 }, net.vertices.SelectMany(v => v.Take(2)));
            Key(form, Keys.S); Click(form, 29000, 29000);
            // S and a click add a fifth net whose first vertex is the click. Its name is
            // space-padded to 16 characters.
            Assert.Equal("NET3            ", Nets(form)[4].name);     // the number part + 1
            Assert.Equal(new[] { 29000, 29000 }, Nets(form)[4].vertices[0].Take(2));
            Key(form, Keys.T); Click(form, 30000, 28500);
            Assert.Equal("NET2            ", Nets(form)[5].name);
            Harness.Answer<schemen52.Form7>(d => { d.textBox1.Text = "CLK"; Harness.Press(d, "OK"); });
            Key(form, Keys.X);
            Assert.Equal("CLK             ", Nets(form)[5].name);
            // The rename changes only net 5, and net 3 keeps its name.
            Assert.Equal("NET0000000000002", Nets(form)[3].name);
            Key(form, Keys.D);
            Assert.Equal(2, Nets(form)[5].vertices.Length);
            // K removes the current net, which leaves five of the six, and the mode returns to 0.
            Key(form, Keys.K);
            Assert.Equal(5, Nets(form).Count);
            Assert.Equal(0, Harness.Get<int>(form, "mode"));
        }
        finally { form.Dispose(); }
    }
}

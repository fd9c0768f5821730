/*
 * Runs the SIL, DIL and quad wizard jobs one after another on one form and checks the pins, name
 * and reference each one leaves. Before each menu handler is called, the test registers the answer
 * to the wizard dialog. That answer first chains the pin-name answers through Names and then
 * presses OK. Pins reads the results back from condata.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The definition wizard (SIL Form16, DIL Form15, quad Form18) with the pin names (Form17).
public class WizardJobTests
{
    // the pins of condata: number and name (10 words, then the name ended by 255; the list ended by 65535)
    static List<string> Pins(schsymb52.Form1 form)
    {
        int[] c = Harness.Get<int[]>(form, "condata");
        var pins = new List<string>();
        // Each pin record holds its number at i+6 and its name from i+10 up to a 255. The next
        // record starts just past that 255. For pin 1 named "A", the record ends at i+11 and the
        // next starts at i+12; c[i+6] joined to the name gives "1A".
        for (int i = 1; c[i] != 65535; i = Array.IndexOf(c, 255, i + 10) + 1)
            pins.Add(c[i + 6] + new string(c.Skip(i + 10).TakeWhile(x => x != 255).Select(x => (char)x).ToArray()));
        return pins;
    }

    // answers Form17 for each pin in turn with its name
    internal static void Names(params string[] names)
    {
        // Each Form17 answer registers the answer for the next name before pressing OK, so every
        // pin dialog finds one waiting; the chain stops when no names are left.
        if (names.Length > 0)
            Harness.Answer<schsymb52.Form17>(d => { Names(names.Skip(1).ToArray()); d.textBox2.Text = names[0]; Harness.Press(d, "OK"); });
    }

    [Fact]
    public void SilDilAndQuadWizardsBuildTheirPinsNamesAndReference()
    {
        Harness.PrepareDrive();
        schsymb52.Form1 form = Harness.Start(() => new schsymb52.Form1());
        try
        {
            Harness.Answer<schsymb52.Form16>(d => { Names("A", "B", "C"); d.textBox1.Text = "3"; d.textBox2.Text = "SIL3"; d.listBox1.SelectedIndex = 2; Harness.Press(d, "OK"); });
            Harness.Call(form, "silpackageclick", form, EventArgs.Empty);
            Assert.Equal(new[] { "1A", "2B", "3C" }, Pins(form));
            Assert.Equal("SIL3", Harness.Get<string>(form, "schemnamebuff"));
            Assert.Equal(2, Harness.Get<int[]>(form, "refdata")[3]);
            // Five points of four words fill words 1 to 20, so the end mark sits at 21.
            Assert.Equal(65534, Harness.Get<int[]>(form, "trackdata")[21]);     // the box: five vertices

            Harness.Answer<schsymb52.Form15>(d => { Names("W", "X", "Y", "Z"); d.textBox1.Text = "2"; d.textBox2.Text = "DIL4"; d.listBox1.SelectedIndex = 1; Harness.Press(d, "OK"); });
            Harness.Call(form, "dilpackageclick", form, EventArgs.Empty);
            // Sorted, so the check does not rely on the order the pins are held in.
            Assert.Equal(new[] { "1W", "2X", "3Y", "4Z" }, Pins(form).OrderBy(p => p));
            Assert.Equal(1, Harness.Get<int>(form, "reftype"));

            Harness.Answer<schsymb52.Form18>(d => { Names("N", "E", "S", "W"); d.textBox1.Text = "1"; d.textBox2.Text = "QUAD4"; d.listBox1.SelectedIndex = 3; Harness.Press(d, "OK"); });
            Harness.Call(form, "quadpackageclick", form, EventArgs.Empty);
            // Sorting on the first character, the pin number, holds only for single-digit numbers.
            Assert.Equal(new[] { "1N", "2E", "3S", "4W" }, Pins(form).OrderBy(p => p[0]));
            Assert.Equal("QUAD4", Harness.Get<string>(form, "schemnamebuff"));
            Assert.Equal(3, Harness.Get<int[]>(form, "refdata")[3]);
        }
        finally
        {
            form.Close();
            form.Dispose();
        }
    }
}

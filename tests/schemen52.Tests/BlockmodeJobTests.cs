/*
 * Runs block mode through schemen52's key handler on the two-resistor schematic and checks each
 * step on symboldata or the reference list. symboldata is fetched once and read again after later
 * keys, so the checks expect the form to change that array in place.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Blockmode (F9): select, print, origin, rotate both ways, shift, repeat, erase.
public class BlockmodeJobTests
{
    [Fact]
    public void SelectsPrintsRotatesShiftsRepeatsAndErasesABlock()
    {
        string slb = SchematicJobSetup.MakeLibrary();
        schemen52.Form1 form = SchematicJobSetup.Start();
        try
        {
            SchematicMaker.Schematic(form, slb);
            int[] symboldata = Harness.Get<int[]>(form, "symboldata");

            // F9 and two corners around R1 (R2 stays out)
            SchematicJobSetup.Key(form, Keys.F9);
            SchematicJobSetup.Click(form, 29800, 29800);
            SchematicJobSetup.Click(form, 30200, 30300);
            // Mode 8 follows the second corner. Bit 256 of the word at offset 2 is set for R1,
            // which starts at index 1, and clear for R2, which fulldioversymbol finds from 1.
            Assert.Equal(8, Harness.Get<int>(form, "mode"));
            Assert.NotEqual(0, symboldata[3] & 256);
            Assert.Equal(0, symboldata[(int)Harness.Call(form, "fulldioversymbol", 1) + 2] & 256);

            // print: the advice, the printer dialog, Form46; a PDF lands in ~/PDF
            string pdfs = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
            // The count taken before printing lets the poll tell when a new PDF has arrived. The
            // three answers are registered in the order the advice box, the printer dialog and
            // Form46 appear.
            int before = Directory.Exists(pdfs) ? Directory.GetFiles(pdfs).Length : 0;
            Harness.Answer<Form>(f => Harness.Press(f, "OK"), f => f.GetType().Name == "MessageBoxForm");
            Harness.Answer<Form>(f => Harness.Press(f, "OK"), f => f.GetType().Name == "DialogForm");
            Harness.Answer<schemen52.Form46>(d => Harness.Press(d, "OK"));
            SchematicJobSetup.Key(form, Keys.P);
            // Polls at most 300 times, 100 ms apart, so it waits about 30 seconds.
            for (int i = 0; i < 300 && (!Directory.Exists(pdfs) || Directory.GetFiles(pdfs).Length == before); i++) Thread.Sleep(100);
            Assert.True(Directory.GetFiles(pdfs).Length > before);

            SchematicJobSetup.Key(form, Keys.O);
            SchematicJobSetup.Click(form, 30000, 30000);
            SchematicJobSetup.Key(form, Keys.A);
            // The low two bits of the word hold the rotation: A gives 3, and the two L presses
            // bring it down to 1.
            Assert.Equal(3, symboldata[3] & 3);
            SchematicJobSetup.Key(form, Keys.L);
            SchematicJobSetup.Key(form, Keys.L);
            Assert.Equal(1, symboldata[3] & 3);

            SchematicJobSetup.Key(form, Keys.S);
            SchematicJobSetup.Click(form, 30000, 31000);
            // The origin was set at R1's (30000,30000), so shifting to (30000,31000) puts R1's
            // words 1 and 2 there.
            Assert.Equal(new[] { 30000, 31000 }, symboldata.Skip(1).Take(2));
            SchematicJobSetup.Key(form, Keys.R);
            SchematicJobSetup.Click(form, 31000, 31000);
            Assert.Equal(new[] { 1, 2, 3 }, SchematicMaker.References(form));

            SchematicJobSetup.Key(form, Keys.E);
            Assert.Equal(2, SchematicMaker.References(form).Count);
        }
        finally
        {
            SchematicMaker.Close(form);
        }
    }
}

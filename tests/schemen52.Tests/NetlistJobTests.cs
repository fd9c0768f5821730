/*
 * Writes the two-resistor schematic's netlist to a.netlist through the netlist handler.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

// The .netlist file of the schematic's nets and pins.
public class NetlistJobTests
{
    [Fact]
    public void WritesTheNetsAndTheirPins()
    {
        string slb = SchematicJobSetup.MakeLibrary();
        schemen52.Form1 form = SchematicJobSetup.Start();
        string file = Harness.Get<string>(form, "drivestring") + "pcbcad52/a.netlist";
        try
        {
            SchematicMaker.Schematic(form, slb);
            Harness.AnswerFile(file);
            Harness.Answer<Form>(f => Harness.Press(f, "OK"), f => f.GetType().Name == "MessageBoxForm");
            Harness.Call(form, "netlist", form, EventArgs.Empty);
            // One net with its pins R1.2 and R2.2, each followed by a space, on CRLF lines.
            Assert.Equal("*Signal* NET0000000000000\r\nR1.2 R2.2 \r\n", File.ReadAllText(file));
        }
        finally
        {
            SchematicMaker.Close(form);
        }
    }
}

using System.Collections.Generic;
using System.Windows.Forms;

// A schematic with symbols and a net, made as the user makes it (britefen's tests can reuse it): two R2PIN symbols from
// the .slb that schsymb52 makes (SchematicJobSetup.MakeLibrary), placed with F8 and a click, joined by a wire drawn with F2.
static class SchematicMaker
{
    // R1 at (30000,30000) and R2 at (30500,30000), their pins 1 there and pins 2 100 below; the wire NET0000000000000 joins R1.2 to R2.2
    public static void Schematic(schemen52.Form1 form, string slb)
    {
        // R2 is 500 to the right, so the wire between the pins 2 runs 500 across.
        SchematicJobSetup.PlaceSymbol(form, slb, 30000, 30000);
        SchematicJobSetup.PlaceSymbol(form, slb, 30500, 30000);
        SchematicJobSetup.Key(form, Keys.F2);
        SchematicJobSetup.Click(form, 30000, 30100);
        SchematicJobSetup.Click(form, 30500, 30100);
        SchematicJobSetup.Key(form, Keys.Escape);
    }

    // the reference numbers of the symbols, in symboldata's order
    public static List<int> References(schemen52.Form1 form)
    {
        int[] symboldata = Harness.Get<int[]>(form, "symboldata");
        var refs = new List<int>();
        // fulldioversymbol gives the start of the next symbol, and 65535 ends the list. The
        // reference number is word 7.
        for (int q = 1; symboldata[q] != 65535; q = (int)Harness.Call(form, "fulldioversymbol", q))
            refs.Add(symboldata[q + 7]);
        return refs;
    }

    // closes schemen52, answering No to "Save schematic ?" when the sheet is not empty
    public static void Close(schemen52.Form1 form)
    {
        // The box only comes when the sheet is not empty, so the answer is queued only then.
        if ((int)Harness.Call(form, "systemempty") == 0)
            Harness.Answer<Form>(f => Harness.Press(f, "No"), f => f.GetType().Name == "MessageBoxForm");
        form.Close();
        form.Dispose();
    }
}

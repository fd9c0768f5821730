using System;
using System.Linq;
using System.Windows.Forms;
using pcbsymb52;
using Xunit;

// Blockmode (F9): select with two clicks, rotate both ways, origin, repeat, shift, print, erase.
public class BlockmodeJobTests
{
    [Fact]
    public void BlockmodeSelectsRotatesSetsOriginRepeatsShiftsPrintsAndErases()
    {
        Harness.PrepareDrive();
        Form1 form = Harness.Start(() => new Form1());
        form.Size = new System.Drawing.Size(1000, 800);
        try
        {
            JobSteps.Sil(form, 4, "SIL4");                       // pads and pins at x 32000, y 32100..32400
            Harness.Set(form, "zoom", 3);
            Harness.Set(form, "middlex", 32000);
            Harness.Set(form, "middley", 32200);
            int[] padata = Harness.Get<int[]>(form, "padata");

            JobSteps.Key(form, Keys.F9);
            JobSteps.Click(form, 31900, 31900);
            JobSteps.Click(form, 32100, 32500);
            Assert.Equal(8, Harness.Get<int>(form, "mode"));
            Assert.Equal(256, padata[3] & 256);                   // selected
            int[] pads = padata.Take(25).ToArray();

            JobSteps.Key(form, Keys.L);                           // clockwise about the block's corner (31900, 31900)
            Assert.Equal(new[] { 31700, 32000 }, new[] { padata[1], padata[2] });
            Assert.Equal(new[] { 31400, 32000 }, new[] { padata[19], padata[20] });
            JobSteps.Key(form, Keys.A);                           // and back
            Assert.Equal(pads, padata.Take(25).ToArray());

            JobSteps.Key(form, Keys.O);                           // origin on pad 1, then clockwise about it
            JobSteps.Click(form, 32000, 32100);
            JobSteps.Key(form, Keys.L);
            Assert.Equal(new[] { 32000, 32100, 31900, 32100 }, new[] { padata[1], padata[2], padata[7], padata[8] });

            JobSteps.Key(form, Keys.R);                           // repeat the block with its origin at (33000, 32100)
            JobSteps.Click(form, 33000, 32100);
            Assert.Equal(8, JobSteps.Pads(form));
            Assert.Contains(Enumerable.Range(0, 8).Select(i => padata[1 + 6 * i]), x => x == 33000);

            JobSteps.Key(form, Keys.S);                           // shift the block: origin to (32000, 33100)
            JobSteps.Click(form, 32000, 33100);
            Assert.Equal(new[] { 32000, 33100 }, new[] { padata[1], padata[2] });

            string[] pdfs = JobSteps.Pdfs();                      // print the block
            JobSteps.Print();
            JobSteps.Key(form, Keys.P);
            Assert.True(JobSteps.NewPdf(pdfs));

            JobSteps.Key(form, Keys.E);                           // erase the block: the copy stays
            Assert.Equal(4, JobSteps.Pads(form));
            Assert.Equal(33000, padata[1]);
        }
        finally
        {
            form.Close();
            form.Dispose();
        }
    }
}

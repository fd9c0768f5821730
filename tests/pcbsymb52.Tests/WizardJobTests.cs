using System;
using System.Windows.Forms;
using pcbsymb52;
using Xunit;

// The definition wizards (SIL, DIL, circular, quad, BGA), each through Form29 (units) and Form32 (keep, change, print).
public class WizardJobTests
{
    [Fact]
    public void WizardsDrawTheirPackagesPrintAndReEdit()
    {
        Harness.PrepareDrive();
        Form1 form = Harness.Start(() => new Form1());
        try
        {
            // SIL: 4 pads, Form32 Print (lands on the PDF printer) and back to Form27, 6 pads, Change and back, OK, OK
            string[] pdfs = JobSteps.Pdfs();
            int shown = 0;
            Harness.Answer<Form29>(d => Harness.Press(d, "OK"));
            Harness.Answer<Form27>(d => { d.textBox6.Text = "4"; d.textBox7.Text = "SIL"; Harness.Press(d, "OK"); });
            // Each Form32 answer queues the next round before pressing its button. Print reopens
            // Form27, whose OK brings a second Form32, and that one's Change reopens Form27 once
            // more.
            Harness.Answer<Form32>(d =>
            {
                JobSteps.Print();
                // Only a Form27 still open; the first one, already closed with OK, would match
                // too.
                Harness.Answer<Form27>(d2 => { shown++; d2.textBox6.Text = "6"; Harness.Press(d2, "OK"); }, d2 => d2.DialogResult == DialogResult.None);
                Harness.Answer<Form32>(d2 =>
                {
                    Harness.Answer<Form27>(d3 => { shown++; Harness.Press(d3, "OK"); }, d3 => d3.DialogResult == DialogResult.None);
                    Harness.Answer<Form32>(d3 => Harness.Press(d3, "OK"), d3 => d3 != d2);
                    Harness.Press(d2, "Change");
                }, d2 => d2 != d);
                Harness.Press(d, "Print");
            });
            Harness.Call(form, "silpackageclick", form, EventArgs.Empty);
            // Form27 is reopened once after Print and once after Change.
            Assert.Equal(2, shown);
            // The 6 pads of the second round, not the first 4.
            Assert.Equal(6, JobSteps.Pads(form));
            Assert.True(JobSteps.NewPdf(pdfs));

            Assert.Equal(16, Wizard<Form26>(form, "dilpackageclick"));       // DIL: 8 pads a side
            Assert.Equal(10, Wizard<Form25>(form, "circlepackageclick"));    // circular: 10 pads
            Assert.Equal(32, Wizard<Form30>(form, "quadpackageclick"));      // quad: 8 pads a side
            Assert.Equal(64, Wizard<Form1001>(form, "bgapackageclick"));     // BGA: 8 x 8
            Assert.Equal("Name", Harness.Get<string>(form, "schemnamebuff"));  // the BGA's name, as the other wizards keep theirs
        }
        finally
        {
            form.Close();
            form.Dispose();
        }
    }

    // a wizard with its own defaults, inches, kept with Form32 OK: the pads it drew
    static int Wizard<T>(Form1 form, string handler) where T : Form
    {
        Harness.Answer<Form29>(d => Harness.Press(d, "OK"));
        Harness.Answer<T>(d => Harness.Press(d, "OK"));
        Harness.Answer<Form32>(d => Harness.Press(d, "OK"));
        Harness.Call(form, handler, form, EventArgs.Empty);
        return JobSteps.Pads(form);
    }
}

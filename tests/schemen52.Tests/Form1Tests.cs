/*
 * Starts schemen52 on a prepared drive and reads private fields to check that the painted form
 * holds its menu strip, the status label's key help and the tbar2 list.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class Form1Tests
{
    [Fact]
    public void StartsWithItsMenuAndPaints()
    {
        Harness.PrepareDrive();
        schemen52.Form1 form = Harness.Start(() => new schemen52.Form1());
        try
        {
            // redraw7 (Paint) builds the menu and the status text
            MenuStrip ms1 = Harness.Get<MenuStrip>(form, "ms1");
            Assert.Contains(ms1, form.Controls.Cast<Control>());
            Assert.Equal(new[] { "Filing system", "Main Menu", "Options", "Design rules", "Extra functions", "Help" },
                ms1.Items.Cast<ToolStripItem>().Select(i => i.Text));
            // zz1 is the status label, and its text starts with the F1 key help.
            Assert.StartsWith("F1=Edit line", Harness.Get<ToolStripStatusLabel>(form, "zz1").Text);
            Assert.Contains(Harness.Get<ListBox>(form, "tbar2"), form.Controls.Cast<Control>());
        }
        finally
        {
            form.Close();
            form.Dispose();
        }
    }
}

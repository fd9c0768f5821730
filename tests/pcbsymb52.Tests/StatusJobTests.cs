using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using pcbsymb52;
using Xunit;

// Status, realign definition (menu and context menu), undo and redo (Ctrl+Z, Ctrl+Y), screen capture (.jpg), Help
// and closing, which saves pcbsymb.def. (Help is left out: Mono's shell execute refuses manual.htm here, see the report.)
public class StatusJobTests
{
    // Ctrl held as the keyboard state Mono's X11 driver keeps (keydown2 reads Control.ModifierKeys), then the key
    static void CtrlKey(Form form, Keys key)
    {
        Type x11 = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11");
        object keyboard = x11.GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        byte[] state = Harness.Get<byte[]>(keyboard, "key_state_table");
        state[0x11] |= 0x80;
        try { Harness.Call(form, "keydown2", form, new KeyEventArgs(key | Keys.Control)); }
        finally { state[0x11] = 0; }
    }

    [Fact]
    public void StatusRealignUndoRedoCaptureHelpAndClosing()
    {
        string drive = Harness.PrepareDrive();
        Form1 form = Harness.Start(() => new Form1());
        form.Size = new System.Drawing.Size(1000, 800);
        try
        {
            JobSteps.Sil(form, 3, "SIL3");                        // 3 pads and pins, an outline of 5 segments
            int[] condata = Harness.Get<int[]>(form, "condata"), padata = Harness.Get<int[]>(form, "padata");

            form.Focus();                   // Form1 has the keys, as after a click
            string status = null;
            Harness.Answer<Form>(f =>
            {
                Application.RaiseIdle(EventArgs.Empty);     // the main loop idles while the box is read
                status = Harness.Get<string>(f, "msgbox_text");
                Harness.Press(f, "OK");
            }, f => f.GetType().Name == "MessageBoxForm");
            JobSteps.Menu(form, "Main Menu", "Status");
            Assert.Contains("Track segments used = 0%  (5)", status);
            Assert.Contains("Pads used = 0%  (3)", status);
            Assert.Contains("Pins used = 0%  (3)", status);
            Application.RaiseIdle(EventArgs.Empty);     // the main loop's next idle
            Assert.True(form.Focused);      // the keys are Form1's again once the message box has gone

            // pin 1 off the 100 grid; realign (menu) brings it back and moves the rest with it
            condata[1] += 37; condata[2] += 21;
            int[] off = { condata[1], condata[2], padata[1], padata[2] };
            int[] on = { 32000, 32100, padata[1] - 37, padata[2] - 21 };
            JobSteps.Menu(form, "Main Menu", "Realign definition");
            Assert.Equal(on, new[] { condata[1], condata[2], padata[1], padata[2] });
            CtrlKey(form, Keys.Z);
            Assert.Equal(off, new[] { condata[1], condata[2], padata[1], padata[2] });

            // the context menu (right button) "Re-align definition", undone and redone
            Harness.Click(form, new MouseEventArgs(MouseButtons.Right, 1, form.Width / 2, form.Height / 2, 0));
            form.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Re-align definition").PerformClick();
            Assert.Equal(on, new[] { condata[1], condata[2], padata[1], padata[2] });
            CtrlKey(form, Keys.Z);
            Assert.Equal(off, new[] { condata[1], condata[2], padata[1], padata[2] });
            CtrlKey(form, Keys.Y);
            Assert.Equal(on, new[] { condata[1], condata[2], padata[1], padata[2] });

            // screen capture to a .jpg
            string jpg = drive + "pcbcad52/cap.jpg";
            Harness.AnswerFile("cap.jpg");   // a bare name, as a user types it
            JobSteps.Menu(form, "Main Menu", "Screen capture");
            byte[] image = File.ReadAllBytes(jpg);
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, image.Take(2));

            // Help hands manual.htm to the shell, which runs it (it opens itself with xdg-open)
            Harness.Call(form, "helpclick", form, EventArgs.Empty);

            JobSteps.Menu(form, "Options", "Imperial/Metric");   // imp_metric 0 -> 1, saved on closing
        }
        finally
        {
            form.Close();
            form.Dispose();
        }
        byte[] def = File.ReadAllBytes(drive + "pcbcad52/pcbsymb.def");
        Assert.Equal(28, def.Length);
        Assert.Equal(1, BitConverter.ToInt32(def, 24));
    }
}

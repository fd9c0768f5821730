using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Status, realign definition, undo and redo (Ctrl+Z, Ctrl+Y), screen capture (.jpg) and closing (schsymb.def).
public class StatusUndoCaptureJobTests
{
    // Ctrl held as the keyboard state Mono's X11 driver keeps (keydown2 reads Control.ModifierKeys), then the key
    internal static void CtrlKey(Form form, Keys key)
    {
        // These are internal fields of Mono's X11 driver, reached by reflection because
        // Control.ModifierKeys reads from them.
        Type x11 = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11");
        object keyboard = x11.GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        byte[] state = Harness.Get<byte[]>(keyboard, "key_state_table");
        // 0x11 is the virtual-key code for Ctrl, and its high bit marks the key as held down.
        state[0x11] |= 0x80;
        try { Harness.Call(form, "keydown2", form, new KeyEventArgs(key | Keys.Control)); }
        finally { state[0x11] = 0; }
    }

    [Fact]
    public void StatusCountsRealignPutsPinOneOnTheGridUndoAndRedo()
    {
        Harness.PrepareDrive();
        schsymb52.Form1 form = Harness.Start(() => new schsymb52.Form1());
        try
        {
            // Options > Grid: no snap, and the view's middle moved (middle button) off the 100 grid, so the drawing lies off it
            Harness.Answer<schsymb52.Form14>(d => { d.radioButton1.Checked = true; Harness.Press(d, "OK"); });
            Harness.Call(form, "grid1click", form, EventArgs.Empty);
            // Moving the view's middle by 13 and 27 puts the clicked points off the 100 grid.
            Harness.Click(form, new MouseEventArgs(MouseButtons.Middle, 1, form.Width / 2 + 13, form.Height / 2 + 27, 0));
            Dialogs.Draw(form);
            int[] track = Harness.Get<int[]>(form, "trackdata"), pins = Harness.Get<int[]>(form, "condata");

            string status = null;
            form.Focus();                   // Form1 has the keys, as after a click
            // Idle is raised while the message box is shown, and the text is read at that time.
            Dialogs.AnswerMessage("OK", () => Application.RaiseIdle(EventArgs.Empty), m => status = m);  // idle while it is read
            Harness.Call(form, "statusclick", form, EventArgs.Empty);
            Assert.Contains("Line segments used = 0%  (1)", status);
            Assert.Contains("Pins used = 0%  (1)", status);
            Assert.Contains("References used = 0%  (1)", status);
            Application.RaiseIdle(EventArgs.Empty);     // the main loop's next idle
            Assert.True(form.Focused);      // the keys are Form1's again once the message box has gone

            int x = track[1], px = pins[1], py = pins[2];
            // If the pin started on the grid, the realign check below would prove nothing.
            Assert.NotEqual(0, px % 100);
            Harness.Call(form, "realigndefinitionclick", form, EventArgs.Empty);
            // Example: px 1013 becomes 1000, and the line's x is moved by the same 13.
            Assert.Equal(new[] { px - px % 100, py - py % 100, x - px % 100 }, new[] { pins[1], pins[2], track[1] });

            // Ctrl+Z undoes the realign, Ctrl+Y redoes it
            CtrlKey(form, Keys.Z);
            Assert.Equal(new[] { px, py, x }, new[] { pins[1], pins[2], track[1] });
            CtrlKey(form, Keys.Y);
            Assert.Equal(new[] { px - px % 100, py - py % 100 }, new[] { pins[1], pins[2] });
        }
        finally
        {
            form.Close();
            form.Dispose();
        }
    }

    [Fact]
    public void CapturesTheScreenToJpgOpensHelpAndSavesDefaultsOnClosing()
    {
        string drive = Harness.PrepareDrive();
        schsymb52.Form1 form = Harness.Start(() => new schsymb52.Form1());
        string jpg = drive + "pcbcad52/cap.jpg";
        try
        {
            Dialogs.Draw(form);
            // A bare name is expected to land in pcbcad52, the folder the test reads from.
            Dialogs.AnswerFile("cap.jpg", "Save");   // a bare name, as a user types it
            Harness.Call(form, "screencapture", form, EventArgs.Empty);
            byte[] image = File.ReadAllBytes(jpg);
            // 0xff 0xd8 is the JPEG start-of-image marker.
            Assert.Equal(new byte[] { 0xff, 0xd8 }, image.Take(2));      // a JPEG
            Assert.True(image.Length > 2000);

            // Help hands manual.htm to the shell, which runs it (it opens itself with xdg-open)
            Harness.Call(form, "pcbcad52help", form, EventArgs.Empty);

            // closing writes the defaults: Imperial/Metric toggled is read back as 1
            Harness.Call(form, "impmetclick", form, EventArgs.Empty);
        }
        finally
        {
            form.Close();
            form.Dispose();
        }
        // The file is only read after Close, because closing is what writes it.
        byte[] def = File.ReadAllBytes(drive + "pcbcad52/schsymb.def");
        Assert.Equal(28, def.Length);
        // The toggled Imperial/Metric flag is stored in the last four bytes.
        Assert.Equal(1, BitConverter.ToInt32(def, 24));
    }
}

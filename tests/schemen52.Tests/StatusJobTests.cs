using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static SchematicJobSetup;

public class StatusJobTests
{
    [Fact]
    public void StatusCaptureHelpUndoRedo()
    {
        schemen52.Form1 form = Start();
        string drive = Harness.Get<string>(form, "drivestring");
        try
        {
            // a line of two segments, then a text
            Key(form, Keys.F2); Click(form, 30000, 30000); Click(form, 31000, 30000); Click(form, 31000, 30500);
            Key(form, Keys.F6);
            Harness.Answer<schemen52.Form2>(d => { d.textBox1.Text = "A"; Harness.Press(d, "OK"); });
            Click(form, 29000, 29000);

            // Status: a MessageBox with the counts
            string status = null;
            form.Focus();                   // Form1 has the keys, as after a click
            Harness.Answer<Form>(f =>
            {
                Application.RaiseIdle(System.EventArgs.Empty);     // the main loop idles while the box is read
                // The box's body text is read from its private field msgbox_text.
                status = (string)f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f);
                Harness.Press(f, "OK");
            }, f => f.GetType().Name == "MessageBoxForm");
            MenuItem(form, "Main Menu", "Status").PerformClick();
            // Three clicks give two segments.
            Assert.Contains("Line segments used = 0%  (2)", status);
            Assert.Contains("Text used = 0%  (1)", status);
            Application.RaiseIdle(System.EventArgs.Empty);     // the main loop's next idle
            Assert.True(form.ContainsFocus);        // the keys are Form1's again once the message box has gone

            // Capture screen to file: a JPEG where the save dialog says
            Harness.AnswerFile("shot.jpg");   // a bare name, as a user types it
            MenuItem(form, "Main Menu", "Capture screen to file").PerformClick();
            // The bare name is saved under the drive's pcbcad52 folder.
            byte[] jpg = File.ReadAllBytes(drive + "pcbcad52/shot.jpg");
            // FF D8 is the JPEG start-of-image marker.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpg.Take(2));

            // Help hands manual.htm to the desktop's opener
            Harness.Get<MenuStrip>(form, "ms1").Items.Cast<ToolStripItem>().Single(i => i.Text == "Help").PerformClick();

            // Ctrl+Z takes back the text, then the last segment; Ctrl+Y puts them back
            // (keydown2 reads the Ctrl key from Control.ModifierKeys, so its two handlers are called)
            int[] textdata = Harness.Get<int[]>(form, "textdata");
            Harness.Call(form, "controlzrestore");
            // 65535 at word 1 means the text list is empty.
            Assert.Equal(65535, textdata[1]);
            Harness.Call(form, "controlzrestore");
            // The net's three vertices drop to two when the last segment is taken back.
            Assert.Equal(2, Nets(form)[0].vertices.Length);
            Harness.Call(form, "controlyrestore");
            Assert.Equal(3, Nets(form)[0].vertices.Length);
            Harness.Call(form, "controlyrestore");
            // The text's x is 29000 again.
            Assert.Equal(29000, textdata[1]);
        }
        finally { form.Dispose(); }
    }
}

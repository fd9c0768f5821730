/*
 * Calls schemen52's file handlers by name on the two-resistor schematic, registering file names
 * and dialog answers before each call. The steps are save, new, load, load over a non-empty sheet,
 * merge, and the three answers to closing. A second session then loads from the previous-files
 * list. asked counts the Form4 and Form8 confirmations. The second test collects the filter texts
 * of the Directory and Libraries file dialogs.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// New and clear, save, load, merge, load previous, the Directory and Libraries browsers, closing.
public class FileJobTests
{
    [Fact]
    public void SavesNewLoadsMergesClosesAndLoadsPrevious()
    {
        string slb = SchematicJobSetup.MakeLibrary();
        schemen52.Form1 form = SchematicJobSetup.Start();
        // drivestring is used with file names appended directly to it.
        string drive = Harness.Get<string>(form, "drivestring"), sch = drive + "pcbcad52/a.sch";
        int asked = 0;
        try
        {
            SchematicMaker.Schematic(form, slb);
            // Clone keeps the saved values whatever later loads do to the form's array.
            int[] saved = (int[])Harness.Get<int[]>(form, "trackdata").Clone();

            Harness.AnswerFile(sch);
            Harness.Call(form, "filesaveclick", form, EventArgs.Empty);
            Assert.True(File.Exists(sch));
            // The file just saved is the first entry of the previous-files list.
            Assert.Equal(sch, Harness.Get<string[]>(form, "kpreviousfiles")[0]);

            Harness.Answer<schemen52.Form4>(d => { asked++; Harness.Press(d, "OK"); });
            Harness.Call(form, "filenewclick", form, EventArgs.Empty);
            // systemempty returns 1 once New has been confirmed in Form4.
            Assert.Equal(1, (int)Harness.Call(form, "systemempty"));

            Harness.AnswerFile(sch);
            Harness.Call(form, "fileloadclick", form, EventArgs.Empty);
            Assert.Equal(2, SchematicMaker.References(form).Count);
            // Word 17 is the first net's first vertex x, after the name in words 1 to 16.
            Assert.Equal(saved[17], Harness.Get<int[]>(form, "trackdata")[17]);

            // not empty: Form8 asks first; then merge the same file: references and nets renumbered
            Harness.Answer<schemen52.Form8>(d => { asked++; Harness.Press(d, "OK"); });
            Harness.AnswerFile(sch);
            Harness.Call(form, "fileloadclick", form, EventArgs.Empty);
            Harness.AnswerFile(sch);
            Harness.Call(form, "filemergeclick", form, EventArgs.Empty);
            // Load over a non-empty sheet asks through Form8 and merge asks nothing, so asked
            // reaches exactly 2.
            Assert.Equal(2, asked);
            Assert.Equal(new[] { 1, 2, 3, 4 }, SchematicMaker.References(form));
            int[] trackdata = Harness.Get<int[]>(form, "trackdata");
            // The first net holds 2 vertices of 9 words from 17, so its 65534 end mark sits at 35
            // and the second name starts at 36. That name begins with 78, the code of "N".
            Assert.Equal(78, trackdata[36]);   // the second net's name
            Assert.NotEqual(string.Join(",", new ArraySegment<int>(trackdata, 1, 16)), string.Join(",", new ArraySegment<int>(trackdata, 36, 16)));

            // closing: Cancel keeps the program open, so does Yes with the save dialog cancelled; Yes saves (No, in SchematicMaker.Close, just closes)
            Harness.Answer<Form>(f => Harness.Press(f, "Cancel"), f => f.GetType().Name == "MessageBoxForm");
            form.Close();
            Assert.False(form.IsDisposed);
            // The save dialog's answer is registered inside the Yes handler, so it is in place
            // before Yes opens the dialog.
            Harness.Answer<Form>(f => { Harness.Answer<Form>(d => Harness.Press(d, "Cancel"), d => d.GetType().Name == "DialogForm"); Harness.Press(f, "Yes"); },
                f => f.GetType().Name == "MessageBoxForm");
            form.Close();
            Assert.False(form.IsDisposed);
            Harness.Answer<Form>(f => Harness.Press(f, "Yes"), f => f.GetType().Name == "MessageBoxForm");
            Harness.AnswerFile(drive + "pcbcad52/b.sch");
            form.Close();
            Assert.True(File.Exists(drive + "pcbcad52/b.sch"));
        }
        finally
        {
            SchematicMaker.Close(form);
        }

        // the next session lists the previous files (kept on closing) and loads one of them
        string drive2 = Harness.PrepareDrive();
        // Copies only the previous-files list into a fresh drive, so the new session finds a.sch
        // listed.
        File.Copy(drive + "pcbcad52/schpreviousfiles", drive2 + "pcbcad52/schpreviousfiles");
        form = Harness.Start(() => new schemen52.Form1());
        try
        {
            Harness.Answer<schemen52.Form5>(d => { d.listBox1.SelectedIndex = d.listBox1.Items.IndexOf(sch); Harness.Press(d, "OK"); });
            Harness.Call(form, "kpreviousclick", form, EventArgs.Empty);
            Assert.Equal(2, SchematicMaker.References(form).Count);
        }
        finally
        {
            SchematicMaker.Close(form);
        }
    }

    [Fact]
    public void DirectoryAndLibrariesBrowse()
    {
        schemen52.Form1 form = SchematicJobSetup.Start();
        try
        {
            string filters = "";
            foreach (string handler in new[] { "filedirclick", "librariesclick" })
            {
                // Each handler's DialogForm adds the texts of its combo boxes to filters and is
                // cancelled.
                Harness.Answer<Form>(f => { filters += string.Join("|", f.Controls.OfType<ComboBox>().Select(b => b.Text)); Harness.Press(f, "Cancel"); },
                    f => f.GetType().Name == "DialogForm");
                Harness.Call(form, handler, form, EventArgs.Empty);
            }
            Assert.Contains("Schematic files", filters);
            Assert.Contains("Library files", filters);
        }
        finally
        {
            SchematicMaker.Close(form);
        }
    }
}

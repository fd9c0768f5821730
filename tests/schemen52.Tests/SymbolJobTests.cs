/*
 * Places R2PIN symbols by F8, from the used list and by a simulated drag; edits one by keys and
 * dialogs; and updates symbols after their .slb changes. Each step is checked on words of
 * symboldata, trackdata or slibrary. Symbol walks to the n-th symbol with fulldioversymbol and
 * copies its first 12 words. From those the tests read x and y (0, 1), flags (2), the four words
 * the reference and value moves set (3 to 6) and word 11 set by Form104.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// Symbols placed (F8 from a .slb, from the used list, dragged from the library list), edited, updated from the libraries.
public class SymbolJobTests
{
    static int[] Symbol(Form form, int n)
    {
        int[] symboldata = Harness.Get<int[]>(form, "symboldata");
        int q = 1;
        // Symbols start at index 1, and each call gives the start of the next. For n = 3, the loop
        // calls twice.
        for (int i = 1; i < n; i++) q = (int)Harness.Call(form, "fulldioversymbol", q);
        return new ArraySegment<int>(symboldata, q, 12).ToArray();
    }

    [Fact]
    public void PlacesFromLibraryFromUsedListAndByDragging()
    {
        string slb = SchematicJobSetup.MakeLibrary();
        schemen52.Form1 form = SchematicJobSetup.Start();
        try
        {
            SchematicMaker.Schematic(form, slb);   // F8, file dialog, Form3: R1 and R2

            // Form33 takes the used list's entry and the click places it as R3 at (31000,30000).
            Harness.Call(form, "newsymbolfromclick", form, EventArgs.Empty);
            Harness.Answer<schemen52.Form33>(d => Harness.Press(d, "OK"));
            SchematicJobSetup.Click(form, 31000, 30000);
            SchematicJobSetup.Key(form, Keys.Escape);

            // Pumps so tbar2 is filled. The pixel 5 in from its bottom right corner must be light.
            Harness.Pump();
            ListBox tbar2 = Harness.Get<ListBox>(form, "tbar2");
            Assert.Equal("R2PIN", tbar2.Items[0]);
            using (var shot = new System.Drawing.Bitmap(tbar2.Width, tbar2.Height))
            {
                tbar2.DrawToBitmap(shot, tbar2.ClientRectangle);
                Assert.True(shot.GetPixel(tbar2.Width - 5, tbar2.Height - 5).GetBrightness() > 0.5f);   // the names on a light ground
            }
            Harness.Call(form, "ListDragSource_MouseDown", tbar2, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            // The drop point adds the form's screen position and the menu strip's height to the
            // client position of (31500,30000).
            var drag = new DragEventArgs(new DataObject("R2PIN"), 1, form.Left + SchematicJobSetup.ScreenX(form, 31500),
                form.Top + Harness.Get<MenuStrip>(form, "ms1").Height + SchematicJobSetup.ScreenY(form, 30000),
                DragDropEffects.All, DragDropEffects.Copy);
            Harness.Call(form, "ListDragTarget_DragOver", form, drag);
            Harness.Call(form, "ListDragTarget_DragDrop", form, drag);

            Assert.Equal(new[] { 1, 2, 3, 4 }, SchematicMaker.References(form));
            // The four symbols lie on y 30000, at x 30000, 30500, 31000 and 31500.
            Assert.Equal(new[] { 30000, 30500, 31000, 31500 }, Enumerable.Range(1, 4).Select(n => Symbol(form, n)[0]));
            Assert.All(Enumerable.Range(1, 4), n => Assert.Equal(30000, Symbol(form, n)[1]));
        }
        finally
        {
            SchematicMaker.Close(form);
        }
    }

    [Fact]
    public void EditsASymbol()
    {
        string slb = SchematicJobSetup.MakeLibrary();
        schemen52.Form1 form = SchematicJobSetup.Start();
        try
        {
            SchematicMaker.Schematic(form, slb);
            int[] trackdata = Harness.Get<int[]>(form, "trackdata");
            SchematicJobSetup.Key(form, Keys.F7);
            SchematicJobSetup.Click(form, 30000, 30000);
            // F7 and a click on R1 give mode 41, in which the letter keys edit the symbol.
            Assert.Equal(41, Harness.Get<int>(form, "mode"));

            Harness.Answer<schemen52.Form15>(d => { d.textBox1.Text = "1"; d.textBox2.Text = "2"; Harness.Press(d, "OK"); });
            SchematicJobSetup.Key(form, Keys.S);
            // The wire's first vertex was R1.2. After Form15 swaps pins 1 and 2, its pin word (17
            // + 5) reads 1.
            Assert.Equal(1, trackdata[17 + 5]);
            Harness.Answer<schemen52.Form12>(d => { d.textBox1.Text = "7"; Harness.Press(d, "OK"); });
            SchematicJobSetup.Key(form, Keys.N);
            Assert.Equal(new[] { 7, 2 }, SchematicMaker.References(form));
            // Renumbering R1 to 7 also changes the vertex's reference word (17 + 4).
            Assert.Equal(7, trackdata[17 + 4]);
            Harness.Answer<schemen52.Form14>(d => { d.textBox1.Text = "10k"; Harness.Press(d, "OK"); });
            SchematicJobSetup.Key(form, Keys.V);
            // Words 13 onward hold the name, then the value, each ended by 255 (shown as commas).
            Assert.Equal("R2PIN,10k,", string.Concat(Harness.Get<int[]>(form, "symboldata").Skip(13).Take(10).Select(c => c == 255 ? ',' : (char)c)));

            Harness.Call(form, "symbolmovereferenceclick", form, EventArgs.Empty);
            SchematicJobSetup.Click(form, 30200, 29900);
            Harness.Call(form, "symbolmovevalueclick", form, EventArgs.Empty);
            SchematicJobSetup.Click(form, 30300, 30200);
            Harness.Answer<schemen52.Form104>(d => { d.comboBox1.SelectedIndex = 2; Harness.Press(d, "OK"); });
            Harness.Call(form, "referenceangleclick", form, EventArgs.Empty);
            int[] r1 = Symbol(form, 1);
            // Word 11 takes Form104's selected index 2.
            Assert.Equal(new[] { 32300, 32200, 32000, 32300, 2 }, new[] { r1[3], r1[4], r1[5], r1[6], r1[11] });

            SchematicJobSetup.Key(form, Keys.I);
            SchematicJobSetup.Key(form, Keys.Y);
            Harness.Answer<schemen52.Form11>(d => { d.comboBox1.SelectedIndex = 1; Harness.Press(d, "OK"); });
            SchematicJobSetup.Key(form, Keys.A);
            // Mask 27 covers bits 1, 2, 8 and 16. After I, Y and A, bits 1, 8 and 16 are set and
            // bit 2 is clear.
            Assert.Equal(8 | 16 | 1, Symbol(form, 1)[2] & 27);

            // a line (net VCC) to the pin that has none; then the wire is disconnected from the symbol
            Harness.Answer<schemen52.Form13>(d => { d.textBox1.Text = "VCC"; Harness.Press(d, "OK"); });
            Harness.Call(form, "addlinessymbolclick", form, EventArgs.Empty);
            // The first net ends at 35, so the new VCC net's name starts at word 36.
            Assert.Equal("VCC", string.Concat(trackdata.Skip(36).Take(3).Select(c => (char)c)));
            Harness.Call(form, "disconnectsymbolclick", form, EventArgs.Empty);
            // Bit 256 of the first vertex's flag word (17 + 3) is cleared by the disconnect.
            Assert.Equal(0, trackdata[17 + 3] & 256);

            // (M)ove and a click
            SchematicJobSetup.Key(form, Keys.F7);
            SchematicJobSetup.Click(form, 30000, 30000);
            SchematicJobSetup.Key(form, Keys.M);
            SchematicJobSetup.Click(form, 30000, 31000);
            Assert.Equal(new[] { 30000, 31000 }, Symbol(form, 1).Take(2));

            // locate R2
            Harness.Answer<schemen52.Form16>(d => { d.textBox1.Text = "2"; d.listBox1.SelectedIndex = 0; Harness.Press(d, "OK"); });
            Harness.Call(form, "f8locatesymbolclick", form, EventArgs.Empty);
            Assert.Equal(41, Harness.Get<int>(form, "mode"));
            // After the locate, symbolmaxadd holds the index of R2's x, which is 30500.
            Assert.Equal(30500, Harness.Get<int[]>(form, "symboldata")[Harness.Get<int>(form, "symbolmaxadd")]);
        }
        finally
        {
            SchematicMaker.Close(form);
        }
    }

    [Fact]
    public void UpdatesFromTheLibraries()
    {
        string made = SchematicJobSetup.MakeLibrary();
        schemen52.Form1 form = SchematicJobSetup.Start();
        // The library is copied to R2PIN.slb, and the symbols are placed from that copy.
        string slb = Harness.Get<string>(form, "drivestring") + "pcbcad52/R2PIN.slb";
        File.Copy(made, slb);
        try
        {
            SchematicMaker.Schematic(form, slb);
            int[] slibrary = Harness.Get<int[]>(form, "slibrary");
            Assert.Equal(32300, slibrary[20]);   // a corner of the outline

            // the .slb's outline changes: (T) updates the symbol being edited, "Update all symbols" every symbol
            byte[] words = File.ReadAllBytes(slb);
            // Writes 32400 as two bytes, low byte first, at offsets 38 and 39. The test expects
            // that value in slibrary[20] after the update.
            words[38] = 32400 & 255; words[39] = 32400 >> 8;
            File.WriteAllBytes(slb, words);
            SchematicJobSetup.Key(form, Keys.F7);
            SchematicJobSetup.Click(form, 30000, 30000);
            // The OK answer for the message box is registered before T is pressed.
            Harness.Answer<Form>(f => Harness.Press(f, "OK"), f => f.GetType().Name == "MessageBoxForm");
            SchematicJobSetup.Key(form, Keys.T);
            Assert.Equal(32400, slibrary[20]);

            words[38] = 32500 & 255; words[39] = 32500 >> 8;
            File.WriteAllBytes(slb, words);
            Harness.Answer<Form>(f => Harness.Press(f, "OK"), f => f.GetType().Name == "MessageBoxForm");
            // "Update all symbols" rereads the file that now holds 32500.
            Harness.Call(form, "allsymbolupdateclick", form, EventArgs.Empty);
            Assert.Equal(32500, slibrary[20]);
        }
        finally
        {
            SchematicMaker.Close(form);
        }
    }
}

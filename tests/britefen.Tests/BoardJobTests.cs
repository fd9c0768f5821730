/*
 * Runs britefen.Form1, and pcbsymb52.Form1 for making libraries, the way a user runs them. Each
 * Fact starts a fresh form, queues answers for the dialogs it expects (Answer, AnswerFile, Fill,
 * Ok, Reply) before the key or menu handler that opens them, and then checks the board's int
 * arrays and named fields, which it reads by reflection. Small helpers turn offsets from the
 * view's middle into clicks, count tracks and footprints by walking the arrays, and read strings
 * stored one char per int. Arrays are fetched once and checked again after later actions, so the
 * tests expect Form1 to change those same array objects rather than replace them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The board, footprint, track, text, block, print and view jobs of britefen, each run through Form1 as a user runs it.
public class BoardJobTests
{
    // A footprint library made as a user makes one in pcbsymb52: SIL wizard (8 pads, inches, the given name),
    // Create new library at path, Add to library. Shared with the other britefen job tests.
    internal static void MakePlb(string path, string name)
    {
        // The return value of PrepareDrive is used elsewhere as the prefix of the data folder's
        // paths.
        Harness.PrepareDrive();
        using (pcbsymb52.Form1 sym = Harness.Start(() => new pcbsymb52.Form1()))
        {
            Harness.Answer<pcbsymb52.Form29>(d => Harness.Press(d, "OK"));
            Harness.Answer<pcbsymb52.Form27>(d => { d.textBox7.Text = name; Harness.Press(d, "OK"); });
            Harness.Answer<pcbsymb52.Form32>(d => Harness.Press(d, "OK"));
            Harness.Call(sym, "silpackageclick", sym, EventArgs.Empty);
            // The path is answered twice because the create step and the add step each open a file
            // dialog. The "Add to library." box is answered by matching its title, so other forms
            // do not take that answer.
            Harness.AnswerFile(path);
            Harness.Call(sym, "libcreateclick", sym, EventArgs.Empty);
            Harness.Answer<pcbsymb52.Form20>(d => Harness.Press(d, "OK"));
            Harness.AnswerFile(path);
            Harness.Answer<Form>(m => Harness.Press(m, "OK"), m => m.Text == "Add to library.");
            Harness.Call(sym, "libaddtoclick", sym, EventArgs.Empty);
        }
    }

    static britefen.Form1 Start()
    {
        Harness.PrepareDrive();
        return Harness.Start(() => new britefen.Form1());
    }

    /// <summary>
    /// Reading the field by name still works after the form is disposed, which FilingSystem relies
    /// on once it has closed its first form.
    /// </summary>
    static string Drive(britefen.Form1 f) => Harness.Get<string>(f, "drivestring");
    static void Menu(britefen.Form1 f, string handler) => Harness.Call(f, handler, f, EventArgs.Empty);
    /// <summary>
    /// The keydown2 handler is called directly instead of sending a key, and the pump then lets any
    /// work it posted run before the test checks state.
    /// </summary>
    static void Key(britefen.Form1 f, Keys k) { Harness.Call(f, "keydown2", f, new KeyEventArgs(k)); Harness.Pump(); }
    static void Click(britefen.Form1 f, int dx = 0, int dy = 0, MouseButtons b = MouseButtons.Left)
    {
        // Offsets are measured from the centre of the client area. On an 800 by 600 client,
        // Click(f, -200, -100) lands at (200, 200).
        var e = new MouseEventArgs(b, 1, Harness.Get<int>(f, "ClientWidth") / 2 + dx, Harness.Get<int>(f, "ClientHeight") / 2 + dy, 0);
        Harness.Click(f, e);
        Harness.Pump();
    }
    // F2 and two clicks: a new track from (x1,y1) to (x2,y2), screen offsets from the middle of the view; Esc ends it.
    static void NewTrack(britefen.Form1 f, int x1, int y1, int x2, int y2)
    {
        Key(f, Keys.F2);
        Click(f, x1, y1);
        Click(f, x2, y2);
        Key(f, Keys.Escape);
    }
    /// <summary>
    /// Scans from index 1 up to the first 65535 and counts the entries equal to 65534. If t[1] is
    /// already 65535 the count is 0. The array is read again on every call, so the count follows
    /// the current board.
    /// </summary>
    static int TrackCount(britefen.Form1 f) { int n = 0; int[] t = A(f, "trackdata"); for (int i = 1; t[i] != 65535; i++) if (t[i] == 65534) n++; return n; }
    static void Ok<T>() where T : Form => Harness.Answer<T>(d => Harness.Press(d, "OK"));
    // Answers the next dialog T: textBox1, textBox2... get the given texts, then OK.
    static void Fill<T>(params string[] texts) where T : Form => Harness.Answer<T>(d =>
    {
        // texts[0] goes to textBox1, texts[1] to textBox2, and so on. An empty string still
        // overwrites that box.
        for (int i = 0; i < texts.Length; i++) Harness.Get<TextBox>(d, "textBox" + (i + 1)).Text = texts[i];
        Harness.Press(d, "OK");
    });
    /// <summary>
    /// Only Mono's MessageBoxForm matches, found by its type name, so other dialogs open at that
    /// moment do not take this answer.
    /// </summary>
    static void Reply(string button) => Harness.Answer<Form>(m => Harness.Press(m, button), m => m.GetType().Name == "MessageBoxForm");
    /// <summary>
    /// Characters start 6 ints after the record start and run until 255. Str(t, 1) therefore reads
    /// from t[7], and Str(sd, 7) reads from sd[13].
    /// </summary>
    static string Str(int[] t, int at) { string s = ""; for (int i = at + 6; t[i] != 255; i++) s += (char)t[i]; return s; }
    /// <summary>
    /// Footprint records are stepped with Form1's own fulldioversymbol, which returns the next
    /// record's index, rather than with a fixed stride.
    /// </summary>
    static int SymbolCount(britefen.Form1 f) { int n = 0; for (int i = 1; A(f, "symboldata")[i] != 65535; i = (int)Harness.Call(f, "fulldioversymbol", i)) n++; return n; }
    static string NewPlb(string name)
    {
        // The random part keeps each run's library file apart from the others in the shared
        // temporary folder.
        string plb = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N") + ".plb");
        MakePlb(plb, name);
        return plb;
    }
    // Holds Shift or Control down as Mono's X11 keyboard state, which Control.ModifierKeys reads.
    static void Hold(Keys k, bool down)
    {
        const System.Reflection.BindingFlags any = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        // Indexes 0x10 and 0x11 are the values of Keys.ShiftKey and Keys.ControlKey. A byte of
        // 0x80 marks the key as down and 0 marks it as up. The state stays set until Hold is
        // called again with false, which is why CaptureHelpUndoRedo also clears it in finally.
        object kb = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("Keyboard", any).GetValue(null);
        ((byte[])kb.GetType().GetField("key_state_table", any).GetValue(kb))[k == Keys.Control ? 0x11 : 0x10] = (byte)(down ? 0x80 : 0);
    }
    /// <summary>
    /// Counts the pixels that redraw7 paints over black, sampling every second column and row. The
    /// number only matters when compared with another call, as in ViewAndSettings, where it must
    /// drop once tracks and grid are switched off.
    /// </summary>
    static int Lit(britefen.Form1 f)
    {
        using (Bitmap bmp = new Bitmap(f.Width, f.Height))
        using (Graphics g = Graphics.FromImage(bmp))
        {
            g.Clear(Color.Black);
            Harness.Call(f, "redraw7", f, new PaintEventArgs(g, new Rectangle(0, 0, f.Width, f.Height)));
            int lit = 0;
            for (int x = 0; x < f.Width; x += 2)
                for (int y = 0; y < f.Height; y += 2)
                    if (bmp.GetPixel(x, y).ToArgb() != Color.Black.ToArgb()) lit++;
            return lit;
        }
    }
    /// <summary>
    /// Gets the text of Mono's message box from its private msgbox_text field, because the test has
    /// no other way to read what the box said.
    /// </summary>
    static string Said(Form m) => (string)m.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(m);
    static int Mode(britefen.Form1 f) => Harness.Get<int>(f, "mode");
    static int[] A(britefen.Form1 f, string name) => Harness.Get<int[]>(f, name);

    // Places a footprint with F8 from the library at path, at the middle of the view.
    static void PlaceFromLibrary(britefen.Form1 f, string plb, int dx = 0)
    {
        // F8 first opens a file dialog for the library and then Form333, so both answers are
        // queued before the key. The click then places the footprint.
        Key(f, Keys.F8);
        Harness.AnswerFile(plb);
        Harness.Answer<britefen.Form333>(d => Harness.Press(d, "OK"));
        Click(f, dx);
    }

    [Fact]
    public void Footprints()
    {
        string plb = NewPlb("SIL8");
        britefen.Form1 f = Start();
        try
        {
            // freehand grid, so that a placed footprint is off the 100 thou grid
            Harness.Answer<britefen.Form28>(d => { d.radioButton1.Checked = true; Harness.Press(d, "OK"); });
            // The Form28 answer is queued above, so gridclick finds it when it opens the dialog.
            Menu(f, "gridclick");
            // The 37 pixel offset puts the footprint off the 100 thou grid. The assertion that
            // sd[1] % 100 is not 0 depends on this.
            PlaceFromLibrary(f, plb, 37);
            int[] sd = A(f, "symboldata");
            // Mode 41 is the mode these tests see whenever a footprint is selected (compare
            // EditSymbols after F7).
            Assert.Equal(41, Mode(f));
            Assert.Equal("SIL8", Str(sd, 7));
            // from the list of footprints already used (context menu, mode 47, Form19)
            Menu(f, "newsymbolfromclick");
            Ok<britefen.Form19>();
            Click(f, -300, 13);
            Assert.Equal(2, SymbolCount(f));
            // dragged from the netlist list onto the board
            f.Refresh(); Harness.Pump();
            ListBox list = Harness.Get<ListBox>(f, "tbar2");
            Assert.Equal("SIL8", list.Items[0]);
            using (Bitmap shot = new Bitmap(list.Width, list.Height))
            {
                list.DrawToBitmap(shot, list.ClientRectangle);
                // A pixel near the bottom-right corner of the list is sampled, away from the item
                // text.
                Assert.True(shot.GetPixel(list.Width - 5, list.Height - 5).GetBrightness() > 0.5f);   // the names on a light ground
            }
            Rectangle item = list.GetItemRectangle(0);
            // The drag is replayed by calling the handlers in order: mouse down on item 0, then
            // drag over and drop.
            Harness.Call(f, "ListDragSource_MouseDown", list, new MouseEventArgs(MouseButtons.Left, 1, item.X + 5, item.Y + 5, 0));
            // DragEventArgs takes screen coordinates, so the form's Left and Top are added. The
            // drop point is 300 pixels right of the form's centre.
            var drop = new DragEventArgs(new DataObject("SIL8"), 1, f.Left + f.Width / 2 + 300, f.Top + f.Height / 2, DragDropEffects.All, DragDropEffects.Copy);
            Harness.Call(f, "ListDragTarget_DragOver", f, drop);
            Harness.Call(f, "ListDragTarget_DragDrop", f, drop);
            Assert.Equal(3, SymbolCount(f));
            // locate the second one by its reference (Form8)
            int second = (int)Harness.Call(f, "fulldioversymbol", 1);
            Key(f, Keys.Escape);
            // Form8 is filled from the second record's own values at offsets 7 and 8, so locating
            // it must select that record.
            Harness.Answer<britefen.Form8>(d => { d.textBox1.Text = sd[second + 7].ToString(); d.listBox1.SelectedIndex = sd[second + 8]; Harness.Press(d, "OK"); });
            Menu(f, "locatesymbolclick");
            Assert.Equal(second, Harness.Get<int>(f, "symbolmaxadd"));
            Assert.Equal(41, Mode(f));
            Assert.NotEqual(0, sd[1] % 100);
            Menu(f, "alignsymbolsgridclick");
            // Every footprint's x and y, at record offsets 1 and 2, must now be multiples of 100.
            for (int i = 1; sd[i] != 65535; i = (int)Harness.Call(f, "fulldioversymbol", i))
                Assert.True(sd[i] % 100 == 0 && sd[i + 1] % 100 == 0);
        }
        finally { f.Dispose(); }
    }

    [Fact]
    public void FilingSystem()
    {
        string dir = Path.Combine(Path.GetTempPath(), "boards-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        string a = Path.Combine(dir, "a.pcb"), b = Path.Combine(dir, "b.pcb");
        britefen.Form1 f = Start();
        try
        {
            // The first track is saved alone as b.pcb. a.pcb then gets the board with both tracks,
            // which gives the 2 and the 3 that are checked after loading and merging.
            NewTrack(f, -100, -100, 100, -100);
            Harness.AnswerFile(b);
            Menu(f, "filesaveclick");
            NewTrack(f, -100, 50, 100, 50);
            Harness.AnswerFile(a);
            Menu(f, "filesaveclick");
            // Saving a.pcb also writes files with the same base name and these extensions.
            foreach (string ext in new[] { ".pcb", ".pour", ".pcbendef", ".ppwidth", ".netnamesonq", ".gerbernets" })
                Assert.True(File.Exists(Path.ChangeExtension(a, ext)), ext);
            // Form7 is answered before filenewclick because the new-board command opens it.
            Ok<britefen.Form7>();
            Menu(f, "filenewclick");
            Assert.Equal(0, TrackCount(f));
            Harness.AnswerFile(a);
            Menu(f, "fileloadclick");
            Assert.Equal(2, TrackCount(f));
            Harness.AnswerFile(b);
            Menu(f, "filemergeclick");
            Assert.Equal(3, TrackCount(f));
            Ok<britefen.Form7>();
            Menu(f, "clearpcbclick");
            Assert.Equal(0, TrackCount(f));
            // Picking entry 0 of the previous-files list reloads a.pcb, the last file saved, which
            // has 2 tracks.
            Harness.Answer<britefen.Form55>(d => { d.listBox1.SelectedIndex = 0; Harness.Press(d, "OK"); });
            Menu(f, "kpreviousclick");
            Assert.Equal(2, TrackCount(f));
            foreach (string browser in new[] { "filedirclick", "librariesclick" })
            {
                Harness.Answer<Form>(d => Harness.Press(d, "Cancel"), d => d.GetType().Name == "DialogForm");
                Menu(f, browser);
            }
            // The Exit box is answered No so that Close goes ahead.
            Harness.Answer<Form>(m => Harness.Press(m, "No"), m => m.Text == "Exit");
            f.Close();
        }
        finally { f.Dispose(); }
        // a second run on the same data folder keeps the previous-files list and loads the board back
        string drive = Drive(f);
        // The previous-files list is copied into a newly prepared data folder, so the second form
        // starts with a.pcb first in kpreviousfiles.
        File.Copy(drive + "pcbcad52/pcbpreviousfiles", Harness.PrepareDrive() + "pcbcad52/pcbpreviousfiles");
        britefen.Form1 g = Harness.Start(() => new britefen.Form1());
        try
        {
            Assert.Equal(a, Harness.Get<string[]>(g, "kpreviousfiles")[0]);
            Harness.AnswerFile(a);
            Menu(g, "fileloadclick");
            Assert.Equal(2, TrackCount(g));
        }
        finally { g.Dispose(); }
    }

    [Fact]
    public void Tracks()
    {
        britefen.Form1 f = Start();
        try
        {
            // F2, three clicks: a track with a right-angled corner, then edited from the Track menu (mode 3)
            Key(f, Keys.F2);
            Click(f, -200, -100);
            Click(f, 0, -100);
            Click(f, 0, 100);
            Assert.Equal(3, Mode(f));
            int[] t = A(f, "trackdata");
            // Index 1 starts a 16-int track header. Points follow at 17, 26 and 35, 9 ints each,
            // and 65534 at 35 + 9 = 44 ends the track.
            int p1 = 17, p2 = 26, p3 = 35;
            Assert.Equal(65534, t[44]);
            // The first leg is horizontal and the second vertical. A click lower on screen gives a
            // larger y.
            Assert.True(t[p1] < t[p2] && t[p2] == t[p3] && t[p1 + 1] == t[p2 + 1] && t[p3 + 1] > t[p2 + 1]);
            // a second track from its end on its layer: merge nets
            Key(f, Keys.Escape);
            bool asked = false;
            Harness.Answer<britefen.Form29>(d => { asked = true; Harness.Press(d, "Merge"); });
            NewTrack(f, 0, 100, 200, 100);
            Assert.True(asked, "merge nets");
            // The second track's header begins at p3 + 10 = 45, just after the 65534 at 44. After
            // the merge its 16 header ints equal the first track's.
            Assert.Equal(t.Skip(1).Take(16), t.Skip(p3 + 10).Take(16));
            Key(f, Keys.F1); Click(f, -200, -100);
            Key(f, Keys.H); Key(f, Keys.E); Key(f, Keys.B);
            // After F1 selects the track and H, E and B are pressed, trackmaxadd points at the
            // corner point, index 26.
            Assert.Equal(p2, Harness.Get<int>(f, "trackmaxadd"));
            Fill<britefen.Form31>("50");
            Menu(f, "trackroundcornerclick");
            Assert.Equal(3, Mode(f));
            // Steps through points 9 ints at a time until the track's 65534. More than 3 points
            // means the corner was rounded.
            int points = 0; for (int i = p1; t[i] != 65534; i += 9) points++;
            Assert.True(points > 3, "round corner");
            Key(f, Keys.H);
            Fill<britefen.Form4>("2"); Key(f, Keys.A);
            // The low byte of point field 2 takes the value from Form4. The layer change checked
            // below lands in the same byte.
            Assert.Equal(2, t[p2 + 2] & 255);
            Fill<britefen.Form9>("25"); Key(f, Keys.T);
            Assert.Equal(25, t[p2 + 6]);
            Fill<britefen.Form10>("30"); Key(f, Keys.W);
            Assert.Equal(30, t[p2 + 6]);
            Fill<britefen.Form5>("3"); Key(f, Keys.L);
            Assert.Equal(3, t[p2 + 2] & 255);
            Fill<britefen.Form11>("GND"); Key(f, Keys.X);
            // The net name is held one char per int in header ints 1 to 4, padded with a space.
            Assert.Equal("GND ", new string(t.Skip(1).Take(4).Select(c => (char)c).ToArray()));
            Fill<britefen.Form12>("20", "50");
            Menu(f, "trackviasizeclick");
            Assert.Equal(50, t[p1 + 8]);
            Fill<britefen.Form41>("2", "4");
            Menu(f, "trackexchangeclick");
            // p1 + 9 + 2 + 9 is field 2 of the third point, which the exchange from 2 to 4 has
            // changed.
            Assert.Equal(4, t[p1 + 9 + 2 + 9] & 255);
            // F1 finds the track again; an arc from it
            Key(f, Keys.F1);
            Click(f, -200, -100);
            Assert.Equal(3, Mode(f));
            int before = TrackCount(f);
            Harness.Answer<britefen.Form2777>(d => { d.textBox1.Text = "0"; d.textBox2.Text = "90"; Harness.Press(d, "OK"); });
            Menu(f, "trackcircleclick");
            Assert.True(TrackCount(f) > before, "arc");
            // repeat, kill
            before = TrackCount(f);
            Key(f, Keys.F1); Click(f, -200, 100);
            // R repeats the selected track at the new click, which adds exactly one track.
            Key(f, Keys.R); Click(f, 100, 0);
            Assert.Equal(before + 1, TrackCount(f));
            Key(f, Keys.F1); Click(f, 100, 0);
            // The Yes answer is queued for the confirmation that K opens before it removes the
            // track.
            Reply("Yes"); Key(f, Keys.K);
            Assert.Equal(before, TrackCount(f));
            // the new PCB outline: a 1 x 1 inch rectangle
            Menu(f, "newpcboutline");
            Ok<britefen.Form44>();
            Fill<britefen.Form3>("1", "1");
            // The outline is added as one more track, placed by this click.
            Click(f, -300, -300);
            Assert.Equal(before + 1, TrackCount(f));
        }
        finally { f.Dispose(); }
    }

    [Fact]
    public void Text()
    {
        britefen.Form1 f = Start();
        try
        {
            Fill<britefen.Form14>("HELLO");
            Key(f, Keys.F6); Click(f, -100, 0);
            int[] t = A(f, "textdata");
            Assert.Equal("HELLO", Str(t, 1));
            Assert.Equal(5, Mode(f));
            Fill<britefen.Form13>("HI", "20", "200", "90", "2");
            Key(f, Keys.A);
            Assert.Equal("HI", Str(t, 1));
            // Form13's boxes are mapped to fields: textBox5 "2" goes to the low byte of t[3],
            // textBox3 "200" to t[4], textBox4 "90" to t[5], and textBox2 "20" to t[6].
            Assert.Equal(new[] { 2, 200, 90, 20 }, new[] { t[3] & 255, t[4], t[5], t[6] });
            Key(f, Keys.F);
            // F sets bit 2048 of the flags word, the same bit that F sets on a footprint in
            // EditSymbols.
            Assert.NotEqual(0, t[3] & 2048);
            Key(f, Keys.M); Click(f, 100, 0);
            int x = t[1];
            Key(f, Keys.R); Click(f, 100, 100);
            // The first record takes 6 header ints, then "HI" at 7 and 8 and 255 at 9, so the copy
            // made by R starts at 10.
            int second = 1 + 6 + 3;
            Assert.Equal("HI", Str(t, second));
            Assert.Equal(x, t[second]);
            Key(f, Keys.Escape);
            Key(f, Keys.F5); Click(f, -100, 0);
            Key(f, Keys.F5); Click(f, 100, 0);
            Assert.Equal(1, Harness.Get<int>(f, "textmaxadd"));
            Key(f, Keys.C);
            Assert.Equal(x, Harness.Get<int>(f, "middlex"));
            Key(f, Keys.D);
            Assert.Equal("HI", Str(t, 1));
            // After D the board holds only one text record, so the end marker now sits where the
            // copy began.
            Assert.Equal(65535, t[second]);
        }
        finally { f.Dispose(); }
    }

    [Fact]
    public void EditSymbols()
    {
        string plb = NewPlb("SIL8");
        britefen.Form1 f = Start();
        try
        {
            File.Copy(plb, Drive(f) + "pcbcad52/sil8.plb");
            PlaceFromLibrary(f, plb);
            int[] sd = A(f, "symboldata");
            int x = sd[1], y = sd[2];
            // a track from pin 1 for the pin swap
            NewTrack(f, 0, 0, 0, -200);
            // Offset 5 of the track's first point holds 1 here, and 2 after the pin swap further
            // down.
            Assert.Equal(1, A(f, "trackdata")[17 + 5]);
            Key(f, Keys.F7); Click(f);
            Assert.Equal(41, Mode(f));
            Fill<britefen.Form18>("90"); Key(f, Keys.A);
            Assert.Equal(90, sd[11]);
            Key(f, Keys.F);
            Assert.NotEqual(0, sd[3] & 2048);
            Menu(f, "symbolunmovableclick");
            // Bit 4 of the flags word is set while the footprint is unmovable and cleared again by
            // symbolmovableclick.
            Assert.Equal(4, sd[3] & 4);
            Menu(f, "symbolmovableclick");
            Assert.Equal(0, sd[3] & 4);
            Fill<britefen.Form20>("7"); Key(f, Keys.N);
            Assert.Equal(7, sd[8]);
            Fill<britefen.Form22>("2"); Menu(f, "symboloverrideclick");
            Assert.Equal(2, sd[10]);
            Fill<britefen.Window103>("45"); Menu(f, "referenceangle");
            Assert.Equal(45, sd[12]);
            Fill<britefen.Form21>("1", "2"); Key(f, Keys.S);
            Assert.Equal(2, A(f, "trackdata")[17 + 5]);
            int rx = sd[5];
            Key(f, Keys.E); Click(f, 100, 100);
            // E followed by a click moves the reference, which changes sd[5].
            Assert.NotEqual(rx, sd[5]);
            Key(f, Keys.M); Click(f, 200, 0);
            Assert.True(sd[1] > x);
            Key(f, Keys.C);
            Assert.Equal(sd[1], Harness.Get<int>(f, "middlex"));
            Key(f, Keys.R); Click(f, -200, 0);
            Assert.Equal(2, SymbolCount(f));
            Harness.Answer<britefen.Form44>(d => { d.radioButton1.Checked = true; Harness.Press(d, "OK"); });
            Harness.Answer<britefen.Form30>(d => { d.comboBox1.SelectedIndex = 5; d.textBox1.Text = "2"; Harness.Press(d, "OK"); });
            Menu(f, "symbolplacerelclick");
            // With the answers queued for Form44 and Form30, symbolplacerelclick raises the count
            // from 2 to 4.
            Assert.Equal(4, SymbolCount(f));
            Fill<britefen.Form23>("500"); Menu(f, "symbollineupclick");
            // Line-up makes the second footprint's x equal the first's.
            Assert.Equal(sd[1], sd[(int)Harness.Call(f, "fulldioversymbol", 1)]);
            // T, the update of all footprints and the error clearing each end in a message box
            // that is answered OK.
            Reply("OK"); Key(f, Keys.T);
            Reply("OK"); Menu(f, "allsymbolupdateclick");
            Assert.Equal(4, SymbolCount(f));
            Reply("OK"); Menu(f, "symbolclrerrorclick");
            Key(f, Keys.F7); Click(f);
            Key(f, Keys.D);
            Assert.Equal(3, SymbolCount(f));
        }
        finally { f.Dispose(); }
    }

    [Fact]
    public void Blockmode()
    {
        string plb = NewPlb("SIL8");
        britefen.Form1 f = Start();
        try
        {
            NewTrack(f, -100, -100, 100, -100);
            PlaceFromLibrary(f, plb);
            Key(f, Keys.Escape);
            int[] t = A(f, "trackdata"), sd = A(f, "symboldata");
            // The positions are kept so that after L and A the test can check that the original
            // coordinates are back, and can then measure the shift made by S.
            int x1 = t[17], y1 = t[18], x2 = t[26], sx = sd[1];
            // F9, two corners around both
            Key(f, Keys.F9); Click(f, -150, -150); Click(f, 150, 150);
            // Mode 8 is the block mode reached after F9 and two corner clicks.
            Assert.Equal(8, Mode(f));
            // the view is now centred on the block's first corner: the origin goes to the block's middle
            Key(f, Keys.O); Click(f, 150, 150);
            Key(f, Keys.L);
            // After L both points of the horizontal track share one x.
            Assert.Equal(t[17], t[26]);
            Key(f, Keys.A);
            Assert.Equal(new[] { x1, y1, x2 }, new[] { t[17], t[18], t[26] });
            Key(f, Keys.S); Click(f, 250, 150);
            int dx = t[17] - x1;
            Assert.True(dx > 0);
            // S moves the footprint by the same dx as the track, so both moved as one block.
            Assert.Equal(sx + dx, sd[1]);
            Key(f, Keys.C);
            Assert.Equal(Harness.Get<int>(f, "originx"), Harness.Get<int>(f, "middlex"));
            Key(f, Keys.R); Click(f, 0, 150);
            // R copies the block at the click: 2 tracks and 2 footprints.
            Assert.Equal(2, TrackCount(f));
            Assert.Equal(2, SymbolCount(f));
            Menu(f, "blockunmovableclick");
            Assert.Equal(4, sd[3] & 4);
            Menu(f, "blockmovableclick");
            Assert.Equal(0, sd[3] & 4);
            Fill<britefen.Form26>("2"); Menu(f, "blockpinpadclick");
            Assert.Equal(2, sd[10]);
            Fill<britefen.Form12>("20", "50"); Menu(f, "changeviasizes_Click");
            Assert.Equal(new[] { 20, 50 }, new[] { t[26 + 7], t[26 + 8] });
            Ok<britefen.Form15>(); Key(f, Keys.E);
            // After the Form15 answer and E, one track and one footprint remain.
            Assert.Equal(1, TrackCount(f));
            Assert.Equal(1, SymbolCount(f));
        }
        finally { f.Dispose(); }
    }

    [Fact]
    public void PrintRefusedInDemoMode()
    {
        britefen.Form1 f = Start();
        try
        {
            // demostring is not "notdemo", so the form runs in demo mode and P must refuse to
            // print.
            Assert.NotEqual("notdemo", Harness.Get<string>(f, "demostring"));
            NewTrack(f, -100, -100, 100, -100);
            Key(f, Keys.F9); Click(f, -150, -150); Click(f, 150, 150);
            string said = null;
            Harness.Answer<Form>(m => { said = Said(m); Harness.Press(m, "OK"); }, m => m.GetType().Name == "MessageBoxForm");
            Key(f, Keys.P);
            Assert.Equal("Cant print in demo mode", said);
        }
        finally { f.Dispose(); }
    }

    [Fact]
    public void ViewAndSettings()
    {
        britefen.Form1 f = Start();
        try
        {
            Func<string, int> get = n => Harness.Get<int>(f, n);
            NewTrack(f, -100, -100, 100, 100);
            // D5 sets the zoom to 5, Z lowers it by one and U raises it by one. The menu handlers
            // do the same.
            Key(f, Keys.D5); Assert.Equal(5, get("zoom"));
            Key(f, Keys.Z); Assert.Equal(4, get("zoom"));
            Key(f, Keys.U); Assert.Equal(5, get("zoom"));
            Menu(f, "zoomclick"); Assert.Equal(4, get("zoom"));
            Menu(f, "unzoomclick"); Assert.Equal(5, get("zoom"));
            Harness.Call(f, "MouseWheel2", f, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 128));
            // One wheel event with a delta of 128 takes the zoom from 5 to 3.
            Assert.Equal(3, get("zoom"));
            int mx = get("middlex"), my = get("middley");
            Key(f, Keys.Right); Assert.True(get("middlex") > mx);
            Key(f, Keys.Down); Assert.True(get("middley") > my);
            mx = get("middlex");
            // A middle click 40 pixels right of centre moves middlex by 40. Shift with a left
            // click 40 pixels left moves it back.
            Click(f, 40, 0, MouseButtons.Middle); Assert.Equal(mx + 40, get("middlex"));
            Hold(Keys.Shift, true); Click(f, -40, 0); Hold(Keys.Shift, false);
            Assert.Equal(mx, get("middlex"));
            Key(f, Keys.D9);
            Hold(Keys.Control, true); Click(f, 10, 0); Key(f, Keys.C); Hold(Keys.Control, false);
            Assert.Equal(3, get("zoom"));
            // After D9, a Control click and Control+C, the zoom read is still 3 and crosshair is
            // 1.
            Assert.Equal(1, get("crosshair"));
            Menu(f, "focusclick");
            int[] t = A(f, "trackdata");
            // focusclick puts middlex between the x values of the track's two ends.
            Assert.InRange(get("middlex"), t[17], t[26]);
            // grid (Form28), display switches (Window16): the track and the grid are no longer drawn, net names are
            Harness.Answer<britefen.Form28>(d => { d.radioButton1.Checked = true; Harness.Press(d, "OK"); });
            Menu(f, "gridclick"); Assert.Equal(0, get("snapmode"));
            int lit = Lit(f);
            Harness.Answer<britefennew.Window16>(d => { d.checkBox1.Checked = false; d.checkBox18.Checked = true; d.checkBox22.Checked = false; Harness.Press(d, "OK"); });
            Menu(f, "printerswitchesclick");
            Assert.Equal(0, get("tracksenabled"));
            Assert.Equal(0, get("gridonq"));
            Assert.Equal(1, Harness.Get<short>(f, "netnamesonq"));
            Assert.True(Lit(f) < lit);
            // relative origin, relative/absolute coordinates, imperial/metric
            Menu(f, "relorgclick"); Click(f, 20, 20);
            Menu(f, "relcoordsclick"); Menu(f, "impmetclick");
            // The pointer is moved to the relative origin set above, so the relative coordinates
            // read zero. After this first toggle the units show in inches.
            Harness.Call(f, "mousemove", new MouseEventArgs(MouseButtons.None, 0, get("ClientWidth") / 2 + 20, get("ClientHeight") / 2 + 20, 0));
            Assert.Contains("X=0.000in Y=0.000in", f.Text);
            Menu(f, "abscoordsclick"); Menu(f, "impmetclick");
            // Absolute coordinates, and the second toggle of the units, turn the readout to
            // millimetres.
            Harness.Call(f, "mousemove", new MouseEventArgs(MouseButtons.None, 0, get("ClientWidth") / 2 + 20, get("ClientHeight") / 2 + 20, 0));
            Assert.Contains("Abs X=", f.Text);
            Assert.Contains("mm ", f.Text);
            // the converter (Form311): 1000 thou is 25.4 mm; the track width calculator (Form39)
            string mm = null;
            Harness.Answer<britefen.Form311>(d =>
            {
                d.radioButton1.Checked = true; d.textBox1.Text = "1000";
                // This answer only matches a Form311 whose textBox2 has text, so it waits for the
                // converted result and does not take the dialog that was just filled.
                Harness.Answer<britefen.Form311>(again => { mm = again.textBox2.Text; Harness.Press(again, "Close"); }, again => again.textBox2.Text != "");
                Harness.Press(d, "Convert");
            });
            Menu(f, "impmetconvclick");
            // 1000 thou is 1 inch, which is 25.4 mm.
            Assert.Equal("25.4", mm);
            string width = null;
            Harness.Answer<britefen.Form39>(d => { d.textBox1.Text = "2"; width = d.textBox3.Text; Harness.Press(d, "Close"); });
            Menu(f, "twcclick");
            Assert.False(string.IsNullOrEmpty(width));
            Fill<britefen.Form32>("", "3"); Menu(f, "toplayerclick");
            // Entering 3 in Form32's textBox2 sets displaystartlayer to 4.
            Assert.Equal(4, get("displaystartlayer"));
            string size = null, status = null;
            Harness.Answer<Form>(m => { size = Said(m); Harness.Press(m, "OK"); }, m => m.GetType().Name == "MessageBoxForm");
            Menu(f, "pcbsizeclick");
            Assert.StartsWith("Width inches = ", size);
            f.Focus();                      // Form1 has the keys, as after a click
            // Idle is raised while the message box is still open, before the status text is read
            // and the box closed.
            Harness.Answer<Form>(m => { Application.RaiseIdle(EventArgs.Empty); status = Said(m); Harness.Press(m, "OK"); }, m => m.GetType().Name == "MessageBoxForm");
            Menu(f, "statusclick");
            Assert.False(string.IsNullOrEmpty(status));
            Application.RaiseIdle(EventArgs.Empty);     // the main loop's next idle
            Assert.True(f.ContainsFocus);   // the keys are Form1's again once the message box has gone
        }
        finally { f.Dispose(); }
    }

    [Fact]
    public void CaptureHelpUndoRedo()
    {
        britefen.Form1 f = Start();
        try
        {
            NewTrack(f, -100, -100, 100, -100);
            NewTrack(f, -100, 50, 100, 50);
            // Control stays held across Z, Y and Z, so each key acts as an undo or redo.
            Hold(Keys.Control, true);
            Key(f, Keys.Z);
            Assert.Equal(1, TrackCount(f));
            Key(f, Keys.Y);
            Assert.Equal(2, TrackCount(f));
            Key(f, Keys.Z);                       // an undo after the redo goes back one step again
            Hold(Keys.Control, false);
            Assert.Equal(1, TrackCount(f));
            string jpg = Drive(f) + "pcbcad52/board.jpg";
            // The bare name ends up as board.jpg in the data folder's pcbcad52 directory, the path
            // that is opened below.
            Harness.AnswerFile("board.jpg");   // a bare name, as a user types it
            Menu(f, "screencapture");
            using (Image image = Image.FromFile(jpg))
                Assert.Equal(f.Width, image.Width);
            // a menu opened after it, and the pointer's move over the window repaints it: the menu stays open
            ToolStripMenuItem filing = Harness.Get<MenuStrip>(f, "ms1").Items.OfType<ToolStripMenuItem>().First();
            filing.ShowDropDown();
            // The pointer move and pump come after the drop-down is shown, so the check then sees
            // whether the repaint closed it.
            Harness.Move(f, 60, 13);
            Harness.Pump();
            Assert.True(filing.DropDown.Visible && filing.GetCurrentParent() != null);
            Menu(f, "pcbcad52help");
        }
        finally { Hold(Keys.Control, false); f.Dispose(); }
    }
}

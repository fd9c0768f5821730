/*
 * Declares the main window's state for the schematic editor and builds the window. Drawing data
 * lives in fixed-size int arrays of 16-bit words, alongside shadow arrays for a dragged symbol and
 * five undo and five redo copies for each of symboldata, trackdata, textdata and slibrary. The
 * constructor runs readregistry through resetcontrolz in a fixed order, then creates the menu,
 * status bars and library list, and only after that attaches the paint, mouse, key and drag
 * handlers.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace schemen52
{
    public partial class Form1
    {
        // schematic data, 16 bit words from index 1, ended by 65535
        private int[] trackdata = new int[TRACKDATALEN + 1], textdata = new int[TEXTDATALEN + 1];
        /// <summary>
        /// Each array is one longer than its length constant because index 0 is left out: with a
        /// constant of N, the words run from 1 to N.
        /// </summary>
        private int[] symboldata = new int[SYMBOLDATALEN + 1], slibrary = new int[LIBRARYDATALEN + 1];
        private int[] tlibrary = new int[LIBRARYDATALEN + 1], slibrarysort = new int[LIBRARYDATALEN + 1];
        private int[] ntrackdata = new int[TRACKDATALEN + 1], pindupearray = new int[PADATALEN + 1];
        private int[] textdata2;

        // the symbol being dragged from tbar2
        private int[] shadowtrackdata = new int[TRACKDATALEN + 1], shadowtextdata = new int[TEXTDATALEN + 1];
        private int[] shadowpadata = new int[PADATALEN + 1], shadowrefdata = new int[REFDATALEN + 1];
        private int[] shadowcondata = new int[CONDATALEN + 1], shadowseperdata = new int[SEPERDATALEN + 1];

        // undo (00..44) and redo (m00..m44) copies
        private int[] symboldata00 = new int[SYMBOLDATALEN + 1], symboldata11 = new int[SYMBOLDATALEN + 1], symboldata22 = new int[SYMBOLDATALEN + 1], symboldata33 = new int[SYMBOLDATALEN + 1], symboldata44 = new int[SYMBOLDATALEN + 1];
        /// <summary>
        /// Every undo and redo copy has the same length as the live array it stands beside, so a
        /// whole live array fits in any of its five slots.
        /// </summary>
        private int[] trackdata00 = new int[TRACKDATALEN + 1], trackdata11 = new int[TRACKDATALEN + 1], trackdata22 = new int[TRACKDATALEN + 1], trackdata33 = new int[TRACKDATALEN + 1], trackdata44 = new int[TRACKDATALEN + 1];
        private int[] textdata00 = new int[TEXTDATALEN + 1], textdata11 = new int[TEXTDATALEN + 1], textdata22 = new int[TEXTDATALEN + 1], textdata33 = new int[TEXTDATALEN + 1], textdata44 = new int[TEXTDATALEN + 1];
        private int[] slibrary00 = new int[LIBRARYDATALEN + 1], slibrary11 = new int[LIBRARYDATALEN + 1], slibrary22 = new int[LIBRARYDATALEN + 1], slibrary33 = new int[LIBRARYDATALEN + 1], slibrary44 = new int[LIBRARYDATALEN + 1];
        private int[] symboldatam00 = new int[SYMBOLDATALEN + 1], symboldatam11 = new int[SYMBOLDATALEN + 1], symboldatam22 = new int[SYMBOLDATALEN + 1], symboldatam33 = new int[SYMBOLDATALEN + 1], symboldatam44 = new int[SYMBOLDATALEN + 1];
        private int[] trackdatam00 = new int[TRACKDATALEN + 1], trackdatam11 = new int[TRACKDATALEN + 1], trackdatam22 = new int[TRACKDATALEN + 1], trackdatam33 = new int[TRACKDATALEN + 1], trackdatam44 = new int[TRACKDATALEN + 1];
        private int[] textdatam00 = new int[TEXTDATALEN + 1], textdatam11 = new int[TEXTDATALEN + 1], textdatam22 = new int[TEXTDATALEN + 1], textdatam33 = new int[TEXTDATALEN + 1], textdatam44 = new int[TEXTDATALEN + 1];
        private int[] slibrarym00 = new int[LIBRARYDATALEN + 1], slibrarym11 = new int[LIBRARYDATALEN + 1], slibrarym22 = new int[LIBRARYDATALEN + 1], slibrarym33 = new int[LIBRARYDATALEN + 1], slibrarym44 = new int[LIBRARYDATALEN + 1];

        // 26 reference prefixes from schem.rf$, net names, previous files
        private int[] reftypes = new int[refstringcount * refstringwidth];
        private int[] netnamenumber = new int[TNAMEWIDTH], currname = new int[TNAMEWIDTH];
        /// <summary>
        /// Repeat puts an empty string in every slot, so no entry starts as null.
        /// </summary>
        private string[] kpreviousfiles = Enumerable.Repeat("", numberofkpreviousfiles).ToArray();

        // sheet width, height (thou) for Form200/Form46: fit to A4, A1 .. A6
        private int[] sheetsizes = { 0, 0, 33110, 23386, 23386, 16535, 16535, 11693, 11693, 8268, 8268, 5827, 5827, 4134 };
        /// <summary>
        /// Each entry equals (4 - i) mod 4: 0 and 2 map to themselves and 1 and 3 map to each
        /// other, so looking an index up twice returns it.
        /// </summary>
        private int[] backangles = { 0, 3, 2, 1 };

        // view
        private int middlex, middley;
        private int ClientWidth;
        private int ClientHeight;
        private int rubbertracksx;
        private int rubbertracksy;
        private int snapmode, fixangle, abs_rel, rubber, rubberq, trackflipphase, mouser;
        private int sheetnumber, printscaletoa4page, shadowq, numberofitems;
        private Point screenOffset;

        // display flags: 0 = not drawn
        private int pinsenabled = 1, pinnumberenabled = 1, pinnameenabled = 1, valueenabled = 1, componentrefenabled = 1;
        private Brush symbolcolor = Brushes.Cyan;
        /// <summary>
        /// Red, green and blue are all set6, so this is a shade of grey.
        /// </summary>
        private Color greycolor = Color.FromArgb(set6, set6, set6);

        // controls: menu, status bars, library list (drag a name onto the drawing)
        private System.ComponentModel.IContainer components = null;
        private MenuStrip ms1;
        private StatusStrip sb1, sb2;
        private ToolStripStatusLabel zz1, zz2;
        private ListBox tbar2;
        private Control tbar3;

        public Form1()
        {
            // The setup calls run before ms1, sb1, sb2, tbar2 and tbar3 are created, so those
            // fields are still null during them, and redraw7 is not yet attached to Paint.
            InitializeComponent();
            textdata2 = StrokeFont.Table();
            readregistry();
            loadref();
            loaddeflt();
            loadkpreviousfiles();
            clearlot();
            resetcontrolz();

            ms1 = new MenuStrip();
            sb1 = new StatusStrip();
            sb2 = new StatusStrip();
            zz1 = new ToolStripStatusLabel();
            zz2 = new ToolStripStatusLabel();
            tbar3 = new Control();
            // tbar3 is never moved from the top, so its Bottom equals the menu strip's preferred
            // height, and tbar2 below starts just under a band that tall.
            tbar3.Height = ms1.PreferredSize.Height;
            tbar2 = new ListBox();
            tbar2.BackColor = SystemColors.Window; tbar2.ForeColor = SystemColors.WindowText; // Mono: else the form's black
            tbar2.Top = tbar3.Bottom;
            Controls.Add(tbar2);

            // Handlers are attached last, once every control they touch exists.
            Paint += redraw7;
            MouseDown += Form_MouseDown;
            MouseMove += Form_MouseMove;
            MouseWheel += MouseWheel2;
            Resize += resize;
            KeyDown += keydown2;
            FormClosing += OnFormClosing;
            KeysBack.Keep(this);     // the keys come back after a dialog closed from the keyboard
            // Without AllowDrop the form raises no DragOver or DragDrop, so a name dragged out of
            // tbar2 could not be dropped on the drawing.
            AllowDrop = true;
            DragOver += ListDragTarget_DragOver;
            DragDrop += ListDragTarget_DragDrop;
            tbar2.MouseDown += ListDragSource_MouseDown;
            tbar2.MouseUp += ListDragSource_MouseUp;
            tbar2.MouseMove += ListDragSource_MouseMove;
            tbar2.KeyDown += ListDragSource_keydown;
        }
    }
}

/*
 * Declares the main form's fields and builds the form in a fixed order. The constructor allocates
 * the main data, work and undo arrays at full size and fills the font and sine tables. It then
 * makes the six setup calls, and only after that creates the menu strip, status strips and netlist
 * list and attaches the paint, mouse, wheel, key, resize, closing and drag handlers. Because the
 * handlers come last, none of them can run while the constructor is still filling state. The undo
 * and redo copies are plain fields that the rest of the partial class reaches directly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    public partial class Form1 : Form
    {
        // controls: the menu and status lines redraw7 rebuilds, the list of netlist symbols
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// ms1 is the form's MainMenuStrip and is also reached through tbar3, which the netlist
        /// list tbar2 is placed under.
        /// </summary>
        private MenuStrip ms1;
        private StatusStrip sb1, sb2;
        private ToolStripStatusLabel zz1, zz2;
        private ListBox tbar2;
        /// <summary>
        /// Typed as Control, so only its general properties, such as Bottom, are used to place the
        /// list; the constructor points it at ms1.
        /// </summary>
        private Control tbar3;
        private Point screenOffset;
        private int ClientWidth, ClientHeight;

        // the names Form1.MouseDown.cs uses, with the values the rest of the code uses
        private const int NO = 0;
        private const int YES = 1;
        private const int TRACK_RECORDLENGTH = 9;
        private const int TRACKSTART_SLIP = 16;
        private const int TEXTSTART_SLIP = 6;
        private const int SYMBOL_RECORDSIZE = 12;
        /// <summary>
        /// Each MODE_ name is set from a lowercase mode constant, so a mode stored under one name
        /// compares equal when tested under the other.
        /// </summary>
        private const int MODE_NEWTRACK = mode_newtrack;
        private const int MODE_NEWTRACK2 = mode_newtrack2;
        private const int MODE_EDITTRACK = mode_edittrack;
        private const int MODE_EDITTEXT = mode_edittext;
        private const int MODE_SELECTTRACK = mode_findedittrack;
        private const int MODE_NEWTEXTBASE = mode_newtext;
        private const int MODE_NEWSYMBOLDI = mode_newsymbol;
        private const int MODE_FBM = mode_blockmode;
        private const int MODE_BLOCKMODESTART = mode_blockmode2;

        // settings (saved in .pcbendef) and display switches
        private int abs_rel, allclearance, fixangle, snapmode, gridonq;
        private ulong layersenabled0, layersenabled1;
        private int tracksenabled, textenabled, padsenabled, symbolsenabled, symboltextenabled, symboltracksenabled, symbolpadsenabled;
        private int pinnameenabled, pinnumberenabled, pinsenabled, componentrefenabled, displayroutingenabled;
        private short netnamesonq;

        // attributes of the next track and text
        private int nexttracklayer = 1, nexttrackwidth = 10, nexttrackviainner = viainnerk, nexttrackviaouter = viaouterk;
        private int nexttextlayer = 1, nexttextflip, nexttextsize = SCHEMNAMEBUFFLEN, nexttextangle, nexttextwidth = 10;

        private int crosshair, rubber, rubberq, rubbertracksx, rubbertracksy, trackflipphase;
        private int shadowq, shadowx, shadowy, numberofitems, gridlessvia, ras;
        private string schematicfname;

        /// <summary>
        /// Each array sized LEN + 1 has one element more than its constant, so every index from 0
        /// through LEN is valid; for example, pourdata[POURDATALEN] is in range.
        /// </summary>
        private int[] pourdata = new int[POURDATALEN + 1];
        private int[] tlibrary = new int[LIBRARYDATALEN + 1];
        // the schematic of forward annotation
        private int[] schsymboldata = new int[SYMBOLDATALEN + 1], schtrackdata = new int[TRACKDATALEN + 1], schslibrary = new int[LIBRARYDATALEN + 1];
        // drag preview of a netlist symbol
        private int[] shadowpadata = new int[PADATALEN + 1], shadowcondata = new int[CONDATALEN + 1];
        private int[] shadowtextdata = new int[TEXTDATALEN + 1], shadowtrackdata = new int[TRACKDATALEN + 1];

        /// <summary>
        /// textdata2 stays null until the constructor sets it from StrokeFont.Table(); sintb has 91
        /// slots, one for each whole value from 0 to 90 that the constructor fills.
        /// </summary>
        private int[] textdata2, sintb = new int[91];
        private byte[] col = new byte[783];
        private ulong[] matrix = new ulong[MATRIXDATALEN + 1];
        private int[] dualarray = new int[dualarraylen];
        /// <summary>
        /// The constructor sets every slot to an empty string before it calls loadkpreviousfiles,
        /// so no slot is null when that call runs.
        /// </summary>
        private string[] kpreviousfiles = new string[numberofkpreviousfiles];
        /// <summary>
        /// Left null here; the constructor gives it alllayerkm1 slots, each null until set.
        /// </summary>
        private string[] powerplanenets;
        private int[] holesizes = new int[maxholes * 2 + 1], drillholesizes = new int[maxholes + 1];
        /// <summary>
        /// These three are sized TNAMEWIDTH with no extra slot, so their last valid index is
        /// TNAMEWIDTH - 1.
        /// </summary>
        private int[] netnamenumber = new int[TNAMEWIDTH], newnetname = new int[TNAMEWIDTH], addnetname = new int[TNAMEWIDTH];

        // work arrays of the router, optimiser and netlist code
        private int[] optnetarray = new int[TRACKDATALEN + 1], bestoptnetarray = new int[TRACKDATALEN + 1];
        private int[] optnettrack = new int[TRACKDATALEN + 1], tempoptnettrack = new int[TRACKDATALEN + 1];
        private int[] segstore = new int[TRACKDATALEN + 1], sdata = new int[SYMBOLDATALEN + 1];
        private int[] splitnettracks = new int[TRACKDATALEN + 1], dualnewtrack = new int[TRACKDATALEN + 1];
        private int[] newtrackdata2 = new int[TRACKDATALEN + 1], fasttrackdata = new int[TRACKDATALEN + 1];
        private int[] outlinetrackdata = new int[TRACKDATALEN + 1], rotcent = new int[SYMBOLDATALEN + 1];
        private int[] slibrarysort = new int[LIBRARYDATALEN + 1];

        // undo (copymaintozero) and redo copies of the five main arrays
        private int[] trackdata00, trackdata11, trackdata22, trackdata33, trackdata44, trackdata55, trackdata66, trackdata77, trackdata88, trackdata99;
        private int[] textdata00, textdata11, textdata22, textdata33, textdata44, textdata55, textdata66, textdata77, textdata88, textdata99;
        private int[] symboldata00, symboldata11, symboldata22, symboldata33, symboldata44, symboldata55, symboldata66, symboldata77, symboldata88, symboldata99;
        private int[] slibrary00, slibrary11, slibrary22, slibrary33, slibrary44, slibrary55, slibrary66, slibrary77, slibrary88, slibrary99;
        private int[] pourdata00, pourdata11, pourdata22, pourdata33, pourdata44, pourdata55, pourdata66, pourdata77, pourdata88, pourdata99;
        private int[] trackdatam00, trackdatam11, trackdatam22, trackdatam33, trackdatam44;
        private int[] textdatam00, textdatam11, textdatam22, textdatam33, textdatam44;
        private int[] symboldatam00, symboldatam11, symboldatam22, symboldatam33, symboldatam44;
        private int[] slibrarym00, slibrarym11, slibrarym22, slibrarym33, slibrarym44;
        private int[] pourdatam00, pourdatam11, pourdatam22, pourdatam33, pourdatam44;

        public Form1()
        {
            InitializeComponent();

            // Allocated before any setup call below, so each of those calls finds these arrays
            // non-null and at full length.
            trackdata = new int[TRACKDATALEN + 1]; textdata = new int[TEXTDATALEN + 1];
            symboldata = new int[SYMBOLDATALEN + 1]; slibrary = new int[LIBRARYDATALEN + 1];
            // reftypes is one flat block of refstringcount × refstringwidth ints.
            reftypes = new int[refstringcount * refstringwidth]; powerplanenets = new string[alllayerkm1];
            tdata = new int[TRACKDATALEN + 1]; complextrackdata = new int[TRACKDATALEN + 1];
            cent = new int[SYMBOLDATALEN + 1]; temparray = new int[SYMBOLDATALEN + 1]; rotcentorg = new int[SYMBOLDATALEN + 1];
            fromtotrackdata = new int[TRACKDATALEN + 1]; countsarray = new int[SYMBOLDATALEN + 1];
            autoplacearray = new int[SYMBOLDATALEN + 1]; orgautoplacearray = new int[SYMBOLDATALEN + 1]; autoplacearraybest = new int[SYMBOLDATALEN + 1];
            schdefdatawidth = 8; // a .plb definition starts with 8 words, then its name (pcbsymb52 writes it so)

            // All 75 undo and redo arrays are allocated here, once, each as long as the main array
            // it mirrors, so their memory is taken at start-up whether or not undo is ever used.
            trackdata00 = new int[TRACKDATALEN + 1]; trackdata11 = new int[TRACKDATALEN + 1]; trackdata22 = new int[TRACKDATALEN + 1]; trackdata33 = new int[TRACKDATALEN + 1]; trackdata44 = new int[TRACKDATALEN + 1];
            trackdata55 = new int[TRACKDATALEN + 1]; trackdata66 = new int[TRACKDATALEN + 1]; trackdata77 = new int[TRACKDATALEN + 1]; trackdata88 = new int[TRACKDATALEN + 1]; trackdata99 = new int[TRACKDATALEN + 1];
            textdata00 = new int[TEXTDATALEN + 1]; textdata11 = new int[TEXTDATALEN + 1]; textdata22 = new int[TEXTDATALEN + 1]; textdata33 = new int[TEXTDATALEN + 1]; textdata44 = new int[TEXTDATALEN + 1];
            textdata55 = new int[TEXTDATALEN + 1]; textdata66 = new int[TEXTDATALEN + 1]; textdata77 = new int[TEXTDATALEN + 1]; textdata88 = new int[TEXTDATALEN + 1]; textdata99 = new int[TEXTDATALEN + 1];
            symboldata00 = new int[SYMBOLDATALEN + 1]; symboldata11 = new int[SYMBOLDATALEN + 1]; symboldata22 = new int[SYMBOLDATALEN + 1]; symboldata33 = new int[SYMBOLDATALEN + 1]; symboldata44 = new int[SYMBOLDATALEN + 1];
            symboldata55 = new int[SYMBOLDATALEN + 1]; symboldata66 = new int[SYMBOLDATALEN + 1]; symboldata77 = new int[SYMBOLDATALEN + 1]; symboldata88 = new int[SYMBOLDATALEN + 1]; symboldata99 = new int[SYMBOLDATALEN + 1];
            slibrary00 = new int[LIBRARYDATALEN + 1]; slibrary11 = new int[LIBRARYDATALEN + 1]; slibrary22 = new int[LIBRARYDATALEN + 1]; slibrary33 = new int[LIBRARYDATALEN + 1]; slibrary44 = new int[LIBRARYDATALEN + 1];
            slibrary55 = new int[LIBRARYDATALEN + 1]; slibrary66 = new int[LIBRARYDATALEN + 1]; slibrary77 = new int[LIBRARYDATALEN + 1]; slibrary88 = new int[LIBRARYDATALEN + 1]; slibrary99 = new int[LIBRARYDATALEN + 1];
            pourdata00 = new int[POURDATALEN + 1]; pourdata11 = new int[POURDATALEN + 1]; pourdata22 = new int[POURDATALEN + 1]; pourdata33 = new int[POURDATALEN + 1]; pourdata44 = new int[POURDATALEN + 1];
            pourdata55 = new int[POURDATALEN + 1]; pourdata66 = new int[POURDATALEN + 1]; pourdata77 = new int[POURDATALEN + 1]; pourdata88 = new int[POURDATALEN + 1]; pourdata99 = new int[POURDATALEN + 1];
            trackdatam00 = new int[TRACKDATALEN + 1]; trackdatam11 = new int[TRACKDATALEN + 1]; trackdatam22 = new int[TRACKDATALEN + 1]; trackdatam33 = new int[TRACKDATALEN + 1]; trackdatam44 = new int[TRACKDATALEN + 1];
            textdatam00 = new int[TEXTDATALEN + 1]; textdatam11 = new int[TEXTDATALEN + 1]; textdatam22 = new int[TEXTDATALEN + 1]; textdatam33 = new int[TEXTDATALEN + 1]; textdatam44 = new int[TEXTDATALEN + 1];
            symboldatam00 = new int[SYMBOLDATALEN + 1]; symboldatam11 = new int[SYMBOLDATALEN + 1]; symboldatam22 = new int[SYMBOLDATALEN + 1]; symboldatam33 = new int[SYMBOLDATALEN + 1]; symboldatam44 = new int[SYMBOLDATALEN + 1];
            slibrarym00 = new int[LIBRARYDATALEN + 1]; slibrarym11 = new int[LIBRARYDATALEN + 1]; slibrarym22 = new int[LIBRARYDATALEN + 1]; slibrarym33 = new int[LIBRARYDATALEN + 1]; slibrarym44 = new int[LIBRARYDATALEN + 1];
            pourdatam00 = new int[POURDATALEN + 1]; pourdatam11 = new int[POURDATALEN + 1]; pourdatam22 = new int[POURDATALEN + 1]; pourdatam33 = new int[POURDATALEN + 1]; pourdatam44 = new int[POURDATALEN + 1];

            // Set before the setup calls, so the stroke table already exists when they run.
            textdata2 = StrokeFont.Table();
            // sintb[i] is Math.Sin(i / radians) multiplied by 255 and rounded to a whole number,
            // for i from 0 to 90. sintb[0] is 0, and Math.Round sends an exact .5 to the even
            // neighbour.
            for (int i = 0; i <= 90; i++) sintb[i] = (int)Math.Round(Math.Sin(i / radians) * 255);
            for (int i = 0; i < numberofkpreviousfiles; i++) kpreviousfiles[i] = "";

            // These calls run after every array and table exists and before any control is made or
            // handler attached, so nothing they raise can reach redraw7 or the input handlers.
            readregistry();
            loadref();
            loadkpreviousfiles();
            setupcol();
            clearlot();
            resetcontrolz();

            // redraw7 replaces the strip's first item by its own on every paint
            components = new System.ComponentModel.Container();
            ms1 = new MenuStrip();
            // The strip starts with one blank item, so redraw7 always has a first item to replace.
            ms1.Items.Add(new ToolStripMenuItem(" "));
            sb1 = new StatusStrip(); sb2 = new StatusStrip();
            sb1.AutoSize = false; sb2.AutoSize = false; // redraw7 refills them on every paint: a fixed height keeps that from repainting the form again
            zz1 = new ToolStripStatusLabel(); zz2 = new ToolStripStatusLabel();
            tbar3 = ms1; // the netlist list hangs under the menu
            tbar2 = new ListBox();
            tbar2.BackColor = SystemColors.Window; tbar2.ForeColor = SystemColors.WindowText; // Mono: else the form's black
            // With height 0 the list shows nothing until something sizes it; its Top is read from
            // the menu strip now, before the strip is on the form.
            tbar2.Top = tbar3.Bottom; tbar2.Width = 100; tbar2.Height = 0;
            this.Controls.Add(tbar2);
            this.Controls.Add(ms1);
            this.MainMenuStrip = ms1;

            // Handlers are attached only after every field above is set, so the first Paint,
            // Resize or key event finds the form fully built.
            this.Paint += redraw7;
            this.MouseDown += Form_MouseDown;
            this.MouseMove += Form_MouseMove;
            this.MouseWheel += MouseWheel2;
            this.Resize += resize;
            this.KeyDown += keydown2;
            this.FormClosing += OnFormClosing;
            KeysBack.Keep(this);     // the keys come back after a dialog closed from the keyboard
            // The form raises DragOver and DragDrop only when AllowDrop is true.
            this.AllowDrop = true;
            this.DragOver += ListDragTarget_DragOver;
            this.DragDrop += ListDragTarget_DragDrop;
            // These run only for input on tbar2, apart from the form's own MouseDown, MouseMove
            // and KeyDown.
            tbar2.MouseDown += ListDragSource_MouseDown;
            tbar2.MouseUp += ListDragSource_MouseUp;
            tbar2.MouseMove += ListDragSource_MouseMove;
            tbar2.KeyDown += ListDragSource_keydown;
        }
    }
}

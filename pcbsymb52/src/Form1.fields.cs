using System;
using System.Windows.Forms;

namespace pcbsymb52
{
    public partial class Form1 : Form
    {
        // work area, 1-based, each list ended by 65535
        private int[] trackdata, padata, condata, textdata;
        // undo copies (copymaintozero, copyzerotomain)
        private int[] trackdata00, trackdata11, trackdata22, trackdata33, trackdata44;
        private int[] padata00, padata11, padata22, padata33, padata44;
        private int[] condata00, condata11, condata22, condata33, condata44;
        private int[] textdata00, textdata11, textdata22, textdata33, textdata44;
        // redo copies (copyzerotomainy)
        private int[] trackdatam00, trackdatam11, trackdatam22, trackdatam33, trackdatam44;
        private int[] padatam00, padatam11, padatam22, padatam33, padatam44;
        private int[] condatam00, condatam11, condatam22, condatam33, condatam44;
        private int[] textdatam00, textdatam11, textdatam22, textdatam33, textdatam44;
        // library file, second and third library (duplicate check), one definition
        private int[] slibrary, tlibrary, zlibrary, stack;
        private int[] textdata2, sintb;
        private byte[] col = new byte[783];
        /// <summary>
        /// Reference names are stored as character codes, and a 255 ends a name shorter than its
        /// slot. quadpackageclick reads them with a stride of 8.
        /// </summary>
        private int[] reftypes = new int[refstringcount * refstringwidth];
        private int[] reftypes2 = new int[refstringcount * refstringwidth];

        private int middlex, middley, refx, refy, reftype;
        private int ClientWidth, ClientHeight;
        private int globalrefsize, globalrefwidth;
        private int hatchref, snapmode, fixangle, abs_rel, rubber, rubberq, trackflipphase;
        private int nextpinlayer, nextpadlayer, nextpadshape, nextpadwidthinner, nextpadwidthouterx, nextpadwidthoutery;
        private string libraryfname;

        // the names the mouse code tests, with the values the setters use
        private const int mode_findtrack = 10;
        private const int mode_findpin = 15;
        private const int mode_moveconnection = 16;
        private const int mode_entertext = 26;
        private const int mode_reference = 6;
        private const int mode_blockmode3 = 8;

        private MenuStrip ms1;
        private StatusStrip sb1, sb2;
        private ToolStripStatusLabel zz1, zz2;
        private System.ComponentModel.IContainer components = null;

        public Form1()
        {
            InitializeComponent();

            // Each list is read from index 1, so every array is one longer than its data length
            // and index 0 stays unused. The undo and redo copies get the same sizes because
            // Array.Copy moves whole arrays between them.
            trackdata = new int[TRACKDATALEN + 1]; padata = new int[PADATALEN + 1];
            condata = new int[CONDATALEN + 1]; textdata = new int[TEXTDATALEN + 1];
            trackdata00 = new int[TRACKDATALEN + 1]; trackdata11 = new int[TRACKDATALEN + 1]; trackdata22 = new int[TRACKDATALEN + 1];
            trackdata33 = new int[TRACKDATALEN + 1]; trackdata44 = new int[TRACKDATALEN + 1];
            padata00 = new int[PADATALEN + 1]; padata11 = new int[PADATALEN + 1]; padata22 = new int[PADATALEN + 1];
            padata33 = new int[PADATALEN + 1]; padata44 = new int[PADATALEN + 1];
            condata00 = new int[CONDATALEN + 1]; condata11 = new int[CONDATALEN + 1]; condata22 = new int[CONDATALEN + 1];
            condata33 = new int[CONDATALEN + 1]; condata44 = new int[CONDATALEN + 1];
            textdata00 = new int[TEXTDATALEN + 1]; textdata11 = new int[TEXTDATALEN + 1]; textdata22 = new int[TEXTDATALEN + 1];
            textdata33 = new int[TEXTDATALEN + 1]; textdata44 = new int[TEXTDATALEN + 1];
            trackdatam00 = new int[TRACKDATALEN + 1]; trackdatam11 = new int[TRACKDATALEN + 1]; trackdatam22 = new int[TRACKDATALEN + 1];
            trackdatam33 = new int[TRACKDATALEN + 1]; trackdatam44 = new int[TRACKDATALEN + 1];
            padatam00 = new int[PADATALEN + 1]; padatam11 = new int[PADATALEN + 1]; padatam22 = new int[PADATALEN + 1];
            padatam33 = new int[PADATALEN + 1]; padatam44 = new int[PADATALEN + 1];
            condatam00 = new int[CONDATALEN + 1]; condatam11 = new int[CONDATALEN + 1]; condatam22 = new int[CONDATALEN + 1];
            condatam33 = new int[CONDATALEN + 1]; condatam44 = new int[CONDATALEN + 1];
            textdatam00 = new int[TEXTDATALEN + 1]; textdatam11 = new int[TEXTDATALEN + 1]; textdatam22 = new int[TEXTDATALEN + 1];
            textdatam33 = new int[TEXTDATALEN + 1]; textdatam44 = new int[TEXTDATALEN + 1];
            slibrary = new int[LIBRARYDATALEN + 1]; tlibrary = new int[LIBRARYDATALEN + 1];
            zlibrary = new int[LIBRARYDATALEN + 1]; stack = new int[SYMBOLDATALEN + 1];

            // Stroke font table, built once and kept for the life of the form.
            textdata2 = StrokeFont.Table();
            sintb = new int[91];
            // One entry per whole step from 0 to 90: sin(i / radians) times 255, rounded, so a
            // sine of 1 is stored as 255 and the table stays in integers.
            for (int i = 0; i <= 90; i++) sintb[i] = (int)Math.Round(Math.Sin(i / radians) * 255);

            // The arrays above must exist before these calls, because resetcontrolz copies them
            // into every undo and redo slot.
            readregistry();
            loadref();
            loaddeflt();
            setupcol();
            clearlot();
            // Copies the cleared lists into all ten history slots, so the first undo or redo
            // returns the empty area; it must stay after clearlot.
            resetcontrolz();

            components = new System.ComponentModel.Container();
            ms1 = new MenuStrip();
            sb1 = new StatusStrip();
            sb2 = new StatusStrip();
            zz1 = new ToolStripStatusLabel();
            zz2 = new ToolStripStatusLabel();

            this.Paint += redraw7;
            this.MouseDown += Form_MouseDown;
            this.MouseMove += Form_MouseMove;
            this.KeyDown += keydown2;
            this.MouseWheel += MouseWheel2;
            this.Resize += resize;
            this.Closing += OnFormClosing;
            KeysBack.Keep(this);     // the keys come back after a dialog closed from the keyboard
        }
    }
}

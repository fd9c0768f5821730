/*
 * Sets up the symbol editor's main window. The constructor allocates the fixed-size work arrays,
 * five undo and five redo snapshots and a sine table, reads the install drive from the registry,
 * loads data and clears the editor, then hooks the window events. Undo works on whole snapshots:
 * undomain gathers the live arrays plus valuex and valuey, and undocopy copies them element by
 * element. copymaintozero pushes the current state onto the undo slots; copyzerotomain (undo) and
 * copyzerotomainy (redo) swap states between the two stacks. The snapshots are sized once from the
 * live arrays, so those arrays must keep their lengths.
 */
using System;
using System.Windows.Forms;

namespace schsymb52
{
    public partial class Form1 : Form
    {
        // work area, 1-based, each list ended by 65535; mmu() allows 750000 words, the rest is room past its check
        private const int DATAROOM = 1000;
        private int[] trackdata, paddata, condata, textdata, refdata, seperdata;
        // library file, library being checked and library compared with (duplicate check), definition being built
        private int[] slibrary, tlibrary, zlibrary, stack;
        private int[] textdata2, sintb;
        private int[] reftypes = new int[refstringcount * refstringwidth];
        private int[] reftypes2 = new int[refstringcount * refstringwidth];
        // undo (copymaintozero, copyzerotomain) and redo (copyzerotomainy) copies: [level 00..44][the arrays of undomain()]
        private int[][][] undoz = new int[5][][], undoy = new int[5][][];
        /// <summary>
        /// Lets the int fields valuex and valuey travel with the snapshots, which copy only arrays.
        /// </summary>
        private int[] valuexy = new int[2];

        private int middlex, middley, valuex, valuey, valuehatch, seperhatchadd = -1;
        private int snapmode, fixangle, abs_rel, rubber, rubberq, rubbertracksx, rubbertracksy, trackflipphase;
        private string statusbar1str = "", statusbar2str = "", libraryfname = "";

        private MenuStrip ms1;
        private StatusStrip sb1, sb2;
        private ToolStripStatusLabel zz1, zz2;
        private System.ComponentModel.IContainer components = null;

        public Form1()
        {
            InitializeComponent();

            trackdata = new int[TRACKDATALEN + DATAROOM]; paddata = new int[PADATALEN + DATAROOM];
            condata = new int[CONDATALEN + DATAROOM]; textdata = new int[TEXTDATALEN + DATAROOM];
            refdata = new int[REFDATALEN + DATAROOM]; seperdata = new int[SEPERDATALEN + DATAROOM];
            slibrary = new int[LIBRARYDATALEN + DATAROOM]; tlibrary = new int[LIBRARYDATALEN + DATAROOM];
            zlibrary = new int[LIBRARYDATALEN + DATAROOM]; stack = new int[SYMBOLDATALEN + DATAROOM];
            // The slots are sized from the arrays just made. They must exist before clearlot,
            // whose resetcontrolz copies into every slot.
            for (int i = 0; i < 5; i++)
            {
                undoz[i] = Array.ConvertAll(undomain(), a => new int[a.Length]);
                undoy[i] = Array.ConvertAll(undomain(), a => new int[a.Length]);
            }

            textdata2 = StrokeFont.Table();
            sintb = new int[91];
            // sintb[i] is Math.Sin(i / radians) times 255, rounded to the nearest integer, for i
            // from 0 to 90; sindx2 and cosdx2 do the same scaling unrounded for any angle.
            for (int i = 0; i <= 90; i++) sintb[i] = (int)Math.Round(Math.Sin(i / radians) * 255);

            readregistry();
            loadref();
            loaddeflt();
            clearlot();     // clearlot ends with resetcontrolz()

            ms1 = new MenuStrip();
            sb1 = new StatusStrip();
            sb2 = new StatusStrip();
            zz1 = new ToolStripStatusLabel();
            zz2 = new ToolStripStatusLabel();

            this.Paint += redraw;
            this.MouseDown += Form_MouseDown;
            this.MouseMove += Form_MouseMove;
            this.KeyDown += keydown2;
            this.MouseWheel += MouseWheel2;
            this.Resize += resize;
            this.Closing += OnFormClosing;
            KeysBack.Keep(this);     // the keys come back after a dialog closed from the keyboard
        }

        // the arrays undo keeps, the value position carried in valuexy
        private int[][] undomain()
        {
            // Each call returns a new outer array, but its entries are the live arrays, so copying
            // into the result overwrites the editor's data. valuexy is refreshed first so a
            // snapshot holds the current value position.
            valuexy[0] = valuex; valuexy[1] = valuey;
            return new int[][] { trackdata, paddata, condata, textdata, refdata, seperdata, valuexy };
        }

        private void undocopy(int[][] from, int[][] to)
        {
            // Copies from[i].Length elements into to[i], so every target must be at least as long
            // as its source.
            for (int i = 0; i < from.Length; i++) Array.Copy(from[i], to[i], from[i].Length);
        }

        private void undotomain(int[][] from)
        {
            undocopy(from, undomain());
            // The copy refreshed only valuexy, so the two fields are read back out of it here.
            valuex = valuexy[0]; valuey = valuexy[1];
        }

        void resetcontrolz()
        {
            /* Set file control. */
            for (int i = 0; i < 5; i++)
            {
                // Fills every undo and redo slot with the current state, so undoing past the
                // recorded history reloads the same data.
                undocopy(undomain(), undoz[i]);
                undocopy(undomain(), undoy[i]);
            }
        }

        /// <summary>
        /// Shifts from the oldest end, so each slot is read before it is overwritten: slot 4 takes
        /// slot 3 first, down to slot 1 taking slot 0. The old slot 4 is dropped.
        /// </summary>
        void copymaintozero()
        {
            /* Set Item4, Item3, Item2, Item1 */
            for (int i = 4; i > 0; i--) undocopy(undoz[i - 1], undoz[i]);
            /* Set Item0 */
            undocopy(undomain(), undoz[0]);
        }

        /// <summary>
        /// Undo first pushes the current state onto the redo slots, then restores undo slot 0 and
        /// shifts the undo slots up by one. Slot 4 keeps its copy, so it ends up in both slot 3 and
        /// slot 4.
        /// </summary>
        void copyzerotomain()
        {
            for (int i = 4; i > 0; i--) undocopy(undoy[i - 1], undoy[i]);
            undocopy(undomain(), undoy[0]);
            /* Set file control. */
            undotomain(undoz[0]);
            for (int i = 0; i < 4; i++) undocopy(undoz[i + 1], undoz[i]);
        }

        /// <summary>
        /// Redo pushes the current state onto the undo slots through copymaintozero, then restores
        /// redo slot 0 and shifts the redo slots up the same way.
        /// </summary>
        private void copyzerotomainy()
        {
            copymaintozero();
            undotomain(undoy[0]);
            for (int i = 0; i < 4; i++) undocopy(undoy[i + 1], undoy[i]);
        }

        private void controlzrestore()
        {
            copyzerotomain();
            mode = 3;
            changefunction0();
            redraw();
        }

        private void controlyrestore()
        {
            copyzerotomainy();
            mode = 3;
            changefunction0();
            redraw();
        }

        private double sindx2(double angle)
        {
            angle /= radians; double woof = Math.Sin(angle); woof *= 255; return woof;
        }

        private double cosdx2(double angle)
        {
            angle /= radians; double woof = Math.Cos(angle); woof *= 255; return woof;
        }

        /// <summary>
        /// Truncates toward zero: sqrt(10) gives 3, from 3.16.
        /// </summary>
        private int sqrt(int ax)
        {
            double hh = (double)ax; double ii = Math.Sqrt(hh);
            return (int)ii;
        }

        private void readregistry()
        {
            try
            {
                string st = string.Empty;

                // Tries the 64-bit registry view first and falls back to the 32-bit view; if
                // neither has the key, drivestring ends up empty.
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
                key = key.OpenSubKey(@"SOFTWARE\pcbcad52");
                // If the RegKey wasn't found, try the other, 32-bit area in the registry
                if (key != null)
                {
                    st = key.GetValue("drive").ToString();
                    key.Close();
                }
                else
                {
                    st = string.Empty;
                    key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                    key = key.OpenSubKey(@"SOFTWARE\pcbcad52");
                    // If the RegKey wasn't found, we give up
                    if (key != null)
                    {
                        st = key.GetValue("drive").ToString();
                        key.Close();
                    }
                }
                if ((object)st == null) MessageBox.Show("Cant read registry.");
                drivestring = st;
            }
            catch (System.Exception err)
            {
                // Any exception while reading is shown in a message box, and drivestring keeps its
                // earlier value.
                System.Windows.Forms.MessageBox.Show(Convert.ToString(err));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// DoubleBuffered makes each Paint draw to an off-screen buffer first, which avoids flicker
        /// on redraws.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.DoubleBuffered = true;
            this.Name = "Form1";
            this.Text = "Form1";
            this.ResumeLayout(false);
        }
    }
}

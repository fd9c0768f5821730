using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO.Ports;
using Microsoft.Win32;

namespace schemen52
{
    public partial class Form1 : Form
    {
        
        private string demostring;

        private string oldtname;

        private string statusbar1str;

        private string statusbar2str;

        private string schematicfname;

        /// <summary>
        /// Length of kpreviousfiles: up to 20 earlier file names are kept.
        /// </summary>
        private const int numberofkpreviousfiles = 20;

        private int shadowreftype;

        private int shadowvaluex;

        private int shadowvaluey;

        private string kfcerstring;

        private int mousemovex;

        private int mousemovey;

        private System.Drawing.Rectangle dragBoxFromMouseDown;

        private int indexOfItemUnderMouseToDrop;

        private int indexOfItemUnderMouseToDrag;

        private string fucker;

        /// <summary>
        /// reftypes holds refstringcount * refstringwidth ints, 26 * 8 = 208, which is 8 ints for
        /// each of the 26 prefixes. Changing either constant resizes it.
        /// </summary>
        const int refstringcount = 26;
        const int refstringwidth = 8;

        private int shadowx;
        private int shadowy;

        private int flipipx1;
        private int flipipx2;
        private int flipipy1;
        private int flipipy2;

        // RefShape changes
        private int rbx1;
        private int rbx2;
        private int rbx3;
        private int rby1;
        private int rby2;
        private int rby3;

        private int oldrbx1;
        private int oldrbx2;
        private int oldrbx3;
        private int oldrby1;
        private int oldrby2;
        private int oldrby3;

        private int rrbx1;
        private int rrbx2;
        private int rrbx3;
        private int rrby1;
        private int rrby2;
        private int rrby3;

        // RefShape ShadowBox
        private int fixx1;
        private int fixy1;

        private MouseEventArgs laste;
        private int printlandscapeq;
        private int panx1;
        private int pany1;
        // used for faster track searching
        private const int MAXINTEGER = 2147483647;
        /// <summary>
        /// Degrees per radian, about 57.2958: degrees = angle in radians * radians, e.g. Math.PI /
        /// 2 gives 90.
        /// </summary>
        private const double radians = 360.0 / (2 * Math.PI);

        // used for graphing animation
        private int winker;
        private int toggler;
        private string drivestring;
        private int incdec;

        private string complexnetname;
        private int lastindex;
        // dynamic memory allocation in pcbcad52 usage
        // data file containing pad offset details
        const int PADATALEN = 750000;
        // data file containing force and track details
        const int TRACKDATALEN = 750000;
        // data file containing all connection track detail 
        const int SEPERDATALEN = 750000;
        // data file defining library items, shapes, sizes, outlines
        const int CONDATALEN = 750000;
        // data file defining all reference / pin associations
        const int REFDATALEN = 750000;
        // text that will be displayed on board assembly outline
        const int TEXTDATALEN = 750000;
        // schematic library, names and o/l data for each symbol
        const int LIBRARYDATALEN = 750000;
        // definition of symbols on screen
        const int SYMBOLDATALEN = 750000;

        /// <summary>
        /// Form14 asks for a value of up to this many characters.
        /// </summary>
        const int VALUENAMELEN = 100;
        const int SCHEMNAMEBUFFLEN = 50;

        // schematic data files with one character wide field widths
        const int SCHCONDATAWIDTH = 10;
        const int SCHSYMBOLDATAWIDTH = 12;
        const int PCBSYMBOLDATAWIDTH = 12;		// e.g. udptr/1.sym
        // data file with field widths
        const int PCBCONDATAWIDTH = 10;			// e.g. udptr/1.p00
        // maximum characters in a pin netname, if undefined
        const int MAXPINNAMELENGTH = 100;
        const int MAXTEXTLENGTH = 200;
        const int MAXFILENAMELENGTH = 200;
        const int nettrackdatawidth = 9;

        /// <summary>
        /// Sizes netnamenumber and currname at 16 ints. Form19 asks for a net name of up to 16
        /// characters.
        /// </summary>
        const int TNAMEWIDTH = 16;

        // modes of program operation
        const int mode_newtrack = 1;
        const int mode_newtrack2 = 2;
        const int mode_edittrack = 3;
        const int mode_editpin = 4;
        const int mode_edittext = 5;
        const int mode_editreference = 6;
        const int mode_editseperator = 7;
        const int mode_blockmode = 8;
        /// <summary>
        /// The numbering skips 9. mode holds one value at a time, so a new mode needs a number not
        /// already listed here.
        /// </summary>
        const int mode_findedittrack = 10;
        const int mode_findedittrack2 = 11;
        const int mode_newseperator = 12;
        const int mode_newpin = 13;
        const int mode_findseperator = 14;
        const int mode_findeditpin = 15;
        const int mode_movepin = 16;
        const int mode_movepinnumber = 17;
        const int mode_movepinname = 18;
        const int mode_repeattrack = 19;
        const int mode_shifttrack = 20;
        const int mode_repeatpin = 21;
        const int mode_newreference = 22;
        const int mode_repeatreference = 23;
        const int mode_editvalue = 24;
        const int mode_movevalue = 25;
        const int mode_newtext = 26;
        const int mode_findreference = 27;
        const int mode_repeattext = 28;
        const int mode_findtext = 29;
        const int mode_definitions = 30;	// ueditact.cs
        const int mode_blockmode1 = 31;
        const int mode_blockmode2 = 32;
        const int mode_blockmodeshift = 33;
        const int mode_blockmoderepeat = 34;
        const int mode_movetext = 35;
        const int mode_keyreader = 36;
        const int mode_movereference = 37;
        const int mode_blockmodeorigin = 38;
        const int mode_relativeorigin = 39;
        const int mode_newsymbol = 40;
        const int mode_editsymbol = 41;
        const int mode_findsymbol = 42;
        const int mode_repeatsymbol = 43;
        const int mode_movesymbol = 44;
        const int mode_repeattrack2 = 45;
        const int mode_newsymbolfrom = 46;
        const int mode_newschoutline = 47;
        // master menu select values
        //			Edit Tracks space, Seperators !, 
        //			Component Pins \, References @, Text ", 
        //			Commands TAB, Fund Scale E, Block Mode B, Quit Z, 
        //			New Ops 1, Get Old 2, New Pads 3, Get Pads 4,
        //			%Mult Ops M, /Div Ops D, -Sub Ops S, "Merge Ops <, =Equal Ops =, 
        //      Copy Ops O, !Find Ops B, Adv Ops A, Down Ops Q,
        //      Symbols Y, Defs W, Vert Flip H, Horiz Flip J
        const int MMUTRACK = 1;
        /// <summary>
        /// MMUTRACK to MMUSYMBOL carry the same numbers, 1 to 6, as mmutrack to mmusymbol below.
        /// Change both sets together or they stop agreeing.
        /// </summary>
        const int MMUSEPERATOR = 2;
        const int MMUCONNECTION = 3;
        const int MMUREFERENCE = 4;
        const int MMUTEXT = 5;
        const int MMUSYMBOL = 6;
        const int MMUSLIBRARY = 7;
        // which spacing of underlying grid
        private int zoom;
        // these are the values used in UEDITACT.CS3
        const int SIMPLETRACKDATAWIDTH = 4;
        // track x,y meta code e.g. 1 040 030 1
        const int mmutrack = 1;
        // connection meta code e.g. 3 150 085 146
        const int mmuseperator = 2;
        // connection meta code e.g. 3 150 085 146
        const int mmuconnection = 3;
        // reference meta code e.g. 5 055 040 050 100480512 025 010 10
        const int mmureference = 4;
        // text meta code e.g. 1 040 030 1,0 
        const int mmutext = 5;
        // component code meta code e.g. 6 5120 11879
        const int mmusymbol = 6;
        // widths of data items for track entries
        const int SEPERDATAWIDTH = 1;
        // used in editing tracks
        const int REFDATAWIDTH = 3;
        const int TEXTDATAWIDTH = 6;
        // used in editing pads, references, texts etc.
        const int SCHDEFDATAWIDTH = 8;
        // used in editing pads, references, texts etc.
        const int PADATAWIDTH = 6;
        private int maxxeen;
        private int maxyeen;
        private int minxeen;
        private int minyeen;
        private int bstartx;
        private int bstarty;
        private int bendx;
        private int bendy;
        private int blockboxonq;
        private int originx;
        private int originy;
        private int tagdx1;
        private int tagcx1;
        private int tagdx2;
        private int tagcx2;
        private int mergesymboladdress;
        private int x1;
        private int y1;
        private int x2;
        private int y2;
        private int radius;
        private int gridonq;
        private int thistextsize;
        private int thistextwidth;
        private int textx;
        private int texty;
        private int SYMBOLSTARTX;
        private int SYMBOLSTARTY;
        private int SYMBOLANGLE;
        private int SCHEMSTARTX;
        private int SCHEMSTARTY;
        private int orgtextx;
        private int orgtexty;
        private int tangle1;
        private int tangle2;
        private int toriginx1;
        private int toriginy1;
        private int thistextflip;
        private int refpincx;
        private int refpindx;
        private string refpinname;
        private int orgx;
        private int point1x;
        private int point1y;
        private int point2x;
        private int point2y;
        private int point3x;
        private int point3y;
        private int point4x;
        private int point4y;
        private int mergetrackaddress;
        private int tagdx;
        private int tagcx;
        private int orgy;
        private int angle;
        private int toriginx2;
        private int toriginy2;
        private int tracksy;
        private int tracksx;
        private int tracksy2;
        private int tracksx2;
        private int nextrefnumber;
        private int trackmaxadd;
        private int symbolmaxadd;
        private int cursx;
        private int cursy;
        private string globaltextstring;
        private string schemnamebuff;
        private string libraryfname;
        private int hit2refnumber;
        private int hit2pinnumber;
        private int nexttextflip;
        private int nexttextsize;
        private int nexttextangle;
        private int nexttextwidth;
        private int lastbx2;
        private int textmaxadd;
        private int movingblockboxonq;
        private int lastschemdi2;
        private int oldbstartx;
        private int oldbstarty;
        private int oldxx;
        private int oldyy;
        private int oldtextmaxadd;
        private int reloriginx;
        private int reloriginy;
        private int globaldx;
        private int globalcx;

        private int blockshiftx;
        private int blockshifty;
        private int torginx1;
        private int lastbx;
        private int imp_metric;
        private int invertstartoftrack;
        private int segscount;

        private int lastschemdi;
        private int globaltextwidth;
        private int globaltextsize;
        private int globaltextangle;
        private int hit2reftype;
        // used when chopping up schematic outlines and pcb footprints
        const int LOWERLIMIT = 5000;
        const int UPPERLIMIT = 55000;
        /// <summary>
        /// Midway between LOWERLIMIT and UPPERLIMIT: (5000 + 55000) / 2 = 30000.
        /// </summary>
        const int MIDDLELIMIT = 30000;
        // x, y position of textstring in graphics outline
        const int TEXTSPACING = 200;
        private int maxyeen2;
        private int maxxeen2;
        private int minxeen2;
        private int minyeen2;
        private int tagaddress;
        /// <summary>
        /// setN is 2 to the power N, bit N of a 16-bit word, e.g. set6 = 64. OR it in to set that
        /// bit.
        /// </summary>
        private const int set0 = 1;
        private const int set1 = 2;
        private const int set2 = 4;
        private const int set3 = 8;
        private const int set4 = 16;
        private const int set5 = 32;
        private const int set6 = 64;
        private const int set7 = 128;
        private const int set8 = 256;
        private const int set9 = 512;
        private const int set10 = 1024;
        private const int set11 = 2048;
        private const int set12 = 4096;
        private const int set13 = 8192;
        private const int set14 = 16384;
        private const int set15 = 32768;
        /// <summary>
        /// resetN is 65535 with bit N cleared, e.g. reset3 = 65535 - 8 = 65527. AND with it to
        /// clear bit N. Each is below 65536, so the AND also clears every bit above 15.
        /// </summary>
        private const int reset0 = 65534;
        private const int reset1 = 65533;
        private const int reset2 = 65531;
        private const int reset3 = 65527;
        private const int reset4 = 65519;
        private const int reset5 = 65503;
        private const int reset6 = 65471;
        private const int reset7 = 65407;
        private const int reset8 = 65279;
        private const int reset9 = 65023;
        private const int reset10 = 64511;
        private const int reset11 = 63487;
        private const int reset12 = 61439;
        private const int reset13 = 57343;
        private const int reset14 = 49151;
        private const int reset15 = 32767;
        private int tx1;
        private int ty1;
        private int tx2;
        private int ty2;
        private int hatch;
        private int ref2type;
        private int tagaddress2;
        private int ref2number;
        private int pin2number;
        // symbol attributes
        private int symbolmirroredy;
        // symbol attributes
        private int symbolmirroredx;
        /// <summary>
        /// These are relative paths with a backslash separator. Opened as given, they resolve
        /// against the current working directory.
        /// </summary>
        const string reffname = "pcbcad52\\schem.rf$";
        const string previousfname = "pcbcad52\\schemen.prv";
        private int mode;
    }
}

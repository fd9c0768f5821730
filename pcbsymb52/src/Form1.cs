/*
 * Declares the instance state and named constants of the main form, Form1, which is marked partial
 * so its definition can span several files. Nothing here runs: it only declares fields and
 * constants. Fields start at zero or null until assigned. The compiler copies each constant into
 * every place it is used. The constants fall into integer mode codes, element-kind codes,
 * single-bit masks paired with 16-bit clearing masks, fixed lengths and limits, and one angle
 * conversion factor.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace pcbsymb52
{
    public partial class Form1 : Form
    {
        string demostring = "";

        /// <summary>
        /// 2 * System.Math.PI is a double, so the division is done in floating point: 360 /
        /// 6.28318... ≈ 57.2958, the number of degrees in one radian. Multiplying an angle in
        /// radians by this value gives degrees, for example 1.5708 * 57.2958 ≈ 90.
        /// </summary>
        private const double radians = 360 / (2 * System.Math.PI);
        /// <summary>
        /// Like every int field below, the fields from here on start at 0. The string fields start
        /// at null; demostring is the only one given a starting value.
        /// </summary>
        private MouseEventArgs laste;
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
        private int x1, y1, x2, y2, radius;
        private int xx1, yy1, xx2, yy2;
        private int rubbertracksx;

        private int rubbertracksy;

        private int flipipx1, flipipx2, flipipy1, flipipy2;
        private int gridonq;
        /// <summary>
        /// A fixed value of 15 that cannot be changed at run time.
        /// </summary>
        private const int conpinsize = 15;
        private int thistextsize, thistextwidth, thistextlayer, textx, texty, orgtextx, orgtexty, tangle1;
        private int toriginx1, toriginy1, thistextflip;
        private int orgx, orgy, angle;
        private int toggler;

        private int winker;

        private string drivestring;
        private int panx1, pany1;
        private string majorfname;
        /// <summary>
        /// Equals int.MaxValue. In the default unchecked context, adding any positive number to it
        /// wraps around to a negative value.
        /// </summary>
        private const int MAXINTEGER = 2147483647;
        private int tracksy, tracksx, tracksy2, tracksx2, trackmaxadd;
        private int nexttrackwidth, nexttracklayer, nexttrackresist;
        private int cursx, cursy;
        private int conmaxadd;
        private int lastindex;
        private int nextpinsize, nextpinangle;
        private int rbx1, rbx2, rbx3;
        private int rby1, rby2, rby3;
        private int rrbx1, rrbx2, rrbx3;
        private int rrby1, rrby2, rrby3;
        private int oldconmaxadd;
        private int fixx1, fixy1;
        private int dialogselection;
        private string globaltextstring;

        private string schemnamebuff;
        private int nexttextflip;
        private int nexttextsize;
        private int nexttextangle;
        private int nexttextwidth;
        private int nexttextlayer;
        private int textmaxadd;
        private int oldrbx1, oldrby1;
        private int movingblockboxonq;
        private int oldbstartx, oldbstarty;
        private int oldxx, oldyy;
        private int oldtextmaxadd;
        private int reloriginx;
        private int reloriginy;


        /// <summary>
        /// These eight length constants are separate, although all are 750000, so changing one
        /// leaves the others as they are.
        /// </summary>
        private const int PADATALEN = 750000;
        private const int TRACKDATALEN = 750000;
        private const int SEPERDATALEN = 750000;
        private const int CONDATALEN = 750000;
        private const int REFDATALEN = 750000;
        private const int TEXTDATALEN = 750000;
        private const int LIBRARYDATALEN = 750000;
        private const int SYMBOLDATALEN = 750000;
        private const int VALUENAMELEN = 100;

        private int globaldx, globalcx;
        private int blockshiftx, blockshifty;
        private int imp_metric;
        private int invertstartoftrack;
        private int segscount;
        private int oldrbx2, oldrby2;
        private int oldrbx3, oldrby3;
        private int globalwholetrackwidth;
        private int lastschemdi;
        private int buildbx;
        private string statusbar1str;
        private string statusbar2str;

        private int symbroomreq;
        /// <summary>
        /// Equals set7, that is, bit 7 alone.
        /// </summary>
        private const int alllayerk = 128;
        private int globalduplicatepinnumber;
        private int globaltextwidth, globaltextsize, globaltextangle;
        private int xprintdiv;
        private int yprintdiv;
        /// <summary>
        /// 26 entries at 8 characters each make 208 characters in all.
        /// </summary>
        private const int refstringcount = 26;
        private const int refstringwidth = 8;

        private const int SCHCONDATAWIDTH = 10;
        private const int MAXPINNAMELENGTH = 100;
        private const int MAXTEXTLENGTH = 200;
        private const int MAXFILENAMELENGTH = 200;
        private const int SCHEMNAMEBUFFLEN = 50;
        private System.Drawing.Brush drawtrackcolor;

        /// <summary>
        /// The mode codes run from 1 to 44 and each value is distinct. The value 9 is not used,
        /// since the codes jump from 8 to 10.
        /// </summary>
        private const int mode_newtrack = 1;

        private const int mode_newtrack2 = 2;
        private const int mode_edittrack = 3;
        private const int mode_editpin = 4;
        private const int mode_edittext = 5;
        private const int mode_editreference = 6;
        private const int mode_editseperator = 7;
        private const int mode_blockmode = 8;
        private const int mode_findedittrack = 10;
        private const int mode_findedittrack2 = 11;
        private const int mode_newseperator = 12;
        private const int mode_newpin = 13;
        private const int mode_findseperator = 14;
        private const int mode_findeditpin = 15;
        private const int mode_movepin = 16;
        private const int mode_movepinnumber = 17;
        private const int mode_movepinname = 18;
        private const int mode_repeattrack = 19;
        private const int mode_shifttrack = 20;
        private const int mode_repeatpin = 21;
        private const int mode_newreference = 22;
        private const int mode_repeatreference = 23;
        private const int mode_editvalue = 24;
        private const int mode_movevalue = 25;
        private const int mode_newtext = 26;
        private const int mode_findreference = 27;
        private const int mode_repeattext = 28;
        private const int mode_findtext = 29;
        private const int mode_definitions = 30;
        private const int mode_blockmode1 = 31;
        private const int mode_blockmode2 = 32;
        private const int mode_blockmodeshift = 33;
        private const int mode_blockmoderepeat = 34;
        private const int mode_movetext = 35;
        private const int mode_keyreader = 36;
        private const int mode_movereference = 37;
        private const int mode_blockmodeorigin = 38;
        private const int mode_relativeorigin = 39;
        private const int mode_editpad = 40;

        private int padmaxadd;
        private int oldpadmaxadd;
        private const int mode_newpad = 41;

        private const int mode_findeditpad = 42;
        private const int mode_movepad = 43;
        private const int mode_repeatpad = 44;
        /// <summary>
        /// A plain int; nothing in its type limits it to the mode_ codes above.
        /// </summary>
        private int mode;

        /// <summary>
        /// The element-kind codes run from 1 to 7. The lowercase mmu constants further down repeat
        /// values 1 to 6 but have no entry for 7.
        /// </summary>
        private const int MMUTRACK = 1;
        private const int MMUSEPERATOR = 2;
        private const int MMUCONNECTION = 3;
        private const int MMUREFERENCE = 4;
        private const int MMUTEXT = 5;
        private const int MMUSYMBOL = 6;
        private int zoom;

        private const int MMUPAD = 7;
        /// <summary>
        /// MIDDLELIMIT works out to (16000 + 48000) / 2 = 32000, computed in integer arithmetic.
        /// </summary>
        private const int LOWERLIMIT = 16000;
        private const int UPPERLIMIT = 48000;

        private const int MIDDLELIMIT = (LOWERLIMIT + UPPERLIMIT) / 2;
        /// <summary>
        /// TEXTSPACING and textspacing differ only in case and are two distinct constants, both
        /// 200.
        /// </summary>
        private const int TEXTSPACING = 200;
        private const int textspacing = 200;
        /// <summary>
        /// 65535 is the largest value that fits in an unsigned 16-bit number.
        /// </summary>
        private const int NETNAMEMAPLEN = 65535;

        private int maxyeen2;
        private int maxxeen2;
        private int minxeen2;
        private int minyeen2;
        private int hatch;

        private const int simpletrackdatawidth = 4;

        /// <summary>
        /// Each setN equals 2 to the power N, so set0 = 1 and set15 = 32768. An OR with one of them
        /// turns on only bit N.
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
        /// Each resetN equals 65535 minus setN, which is all 16 low bits except bit N; for example,
        /// reset0 = 65534 = 0xFFFE and reset15 = 32767 = 0x7FFF. These masks are positive ints
        /// below 65536, so an AND with one clears bit N and also bits 16 to 31. For example,
        /// 0x1000F &amp; reset3 gives 0x0007.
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

        /// <summary>
        /// These duplicate MMUTRACK to MMUSYMBOL with the same values 1 to 6. If one set is
        /// changed, the other does not follow.
        /// </summary>
        private const int mmutrack = 1;
        private const int mmuseperator = 2;
        private const int mmuconnection = 3;
        private const int mmureference = 4;
        private const int mmutext = 5;
        private const int mmusymbol = 6;
        private const int textdatawidth = 6;

        private const int schdefdatawidth = 8;
        private const int PADATAWIDTH = 6;
    }



}

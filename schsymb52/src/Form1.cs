/*
 * Declares the instance state of one part of the main form: fixed sizes and widths, mode codes,
 * item-kind codes, bit masks, coordinate limits, and integer and string fields for positions,
 * extents, text attributes and counters. No methods appear here, so nothing sets these fields in
 * this part. Every field starts at the C# default, which is 0 for each int and null for each
 * string.
 */
using System;
using System.Windows.Forms;

namespace schsymb52
{
    public partial class Form1 : Form
    {
        #region Fields

        private string demostring;
        /// <summary>
        /// Because this holds 180/π (about 57.2958), multiplying an angle in radians by it gives
        /// degrees, for example π/2 × 57.2958 = 90.
        /// </summary>
        private const double radians = (180.0 / Math.PI);
        private MouseEventArgs laste;
        /// <summary>
        /// This equals int.MaxValue (2^31 − 1), so adding anything positive to it overflows in
        /// unchecked arithmetic.
        /// </summary>
        private const int MAXINTEGER = 2147483647;

        /// <summary>
        /// Each of these starts at 0 because it is an instance field with no initializer.
        /// </summary>
        private int panx1, pany1, rbx1, rby1, oldrbx1, oldrby1, rrbx1, rrby1, fixx1, fixy1;
        private int rbx2, rby2, oldrbx2, oldrby2, rrbx2, rrby2;
        private int rbx3, rby3, oldrbx3, oldrby3, rrbx3, rrby3;

        /// <summary>
        /// All eight DATALEN constants share the value 750000, so changing one does not change the
        /// others.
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
        private const int SYMBOLNAMELEN = 100;
        private const int refstringcount = 26;
        private const int refstringwidth = 8;
        private const int SCHCONDATAWIDTH = 10;
        private const int MAXPINNAMELENGTH = 100;
        private const int MAXTEXTLENGTH = 200;
        private const int MAXFILENAMELENGTH = 200;
        private const int SCHEMNAMEBUFFLEN = 30;

        /// <summary>
        /// Both strings start as null, not as an empty string, until something assigns them.
        /// </summary>
        private string drivestring;
        private string majorfname;

        #endregion

        #region Constants (modes)

        /// <summary>
        /// The values are all distinct and run 1 to 40 with 9 not assigned, so a single int can
        /// tell any two of them apart.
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
        private const int mode_repeatseperator = 40;

        private int winker;
        private int toggler;

        #endregion

        #region Constants (MMU)

        /// <summary>
        /// These are six distinct codes, 1 to 6, one for each kind of item.
        /// </summary>
        private const int MMUTRACK = 1;
        private const int MMUSEPERATOR = 2;
        private const int MMUCONNECTION = 3;
        private const int MMUREFERENCE = 4;
        private const int MMUTEXT = 5;
        private const int MMUSYMBOL = 6;

        #endregion

        #region Client Dimensions

        private int ClientWidth;
        private int ClientHeight;
        private int dialogselection;

        #endregion

        #region Constants

        /// <summary>
        /// 65535 is 2^16 − 1, the largest value that fits in 16 unsigned bits.
        /// </summary>
        private const int NETNAMEMAPLEN = 65535;
        private const int SIMPLETRACKDATAWIDTH = 4;
        private const int seperdatawidth = 1;
        private const int refdatawidth = 3;
        private const int textdatawidth = 6;
        private const int schdefdatawidth = 8;
        private const int padatawidth = 6;

        #endregion

        #region Variables int

        private int maxxeen, maxyeen, minxeen, minyeen, bstartx, bstarty, bendx, bendy, blockboxonq, originx, originy;
        private int x1, y1, x2, y2, radius, gridonq, thistextsize, thistextwidth, textx, texty, orgtextx, orgtexty;
        private int tangle1, toriginx1, toriginy1, thistextflip, orgx, orgy, angle, reftype;
        private int tracksy, tracksx, tracksy2, tracksx2, trackmaxadd, nexttrackwidth, cursx, cursy;
        private int sepermaxadd, conmaxadd, nextpinsize, nextpinangle, oldconmaxadd, refmaxadd;
        private string globaltextstring, schemnamebuff;
        private int nexttextflip, nexttextsize, nexttextangle, nexttextwidth, textmaxadd;
        private int oldbstartx, oldbstarty, oldxx, oldyy, oldtextmaxadd;
        private int reloriginx, reloriginy, globaldx, globalcx, blockshiftx, blockshifty;
        private int flipipx1, flipipx2, flipipy1, flipipy2, imp_metric;
        private int invertstartoftrack;
        private int segscount;
        private int globalwholetrackwidth, lastschemdi, buildbx;
        private int symbroomreq, dxcxrefonax, dxcxrefondi, sepersaddedq, firstsubsymbolq;
        private int globalduplicatepinnumber;
        private int globaltextwidth;
        private int globaltextsize;
        private int globaltextangle;

        #endregion

        #region Constants (limits)

        /// <summary>
        /// MIDDLELIMIT lies exactly halfway between the bounds: (16000 + 48000) / 2 = 32000.
        /// </summary>
        private const int LOWERLIMIT = 16000;
        private const int UPPERLIMIT = 48000;
        private const int MIDDLELIMIT = 32000;
        private const int TEXTSPACING = 200;

        #endregion

        #region Variables int set/reset

        private int maxyeen2, maxxeen2, minxeen2, minyeen2;
        /// <summary>
        /// Each setN equals 1 &lt;&lt; N, so OR-ing a value with setN turns bit N on and leaves the
        /// other bits alone. For example, 0 | set3 = 8.
        /// </summary>
        private const int set0=1,set1=2,set2=4,set3=8,set4=16,set5=32,set6=64,set7=128;
        private const int set8=256,set9=512,set10=1024,set11=2048,set12=4096,set13=8192,set14=16384,set15=32768;
        /// <summary>
        /// Each resetN equals 65535 − setN, which is sixteen ones with bit N cleared. AND-ing with
        /// it clears bit N and keeps bits 0 to 15, so 255 &amp; reset3 = 247. Any bit above bit 15
        /// is cleared as well, so the result always fits in 16 bits.
        /// </summary>
        private const int reset0=65534,reset1=65533,reset2=65531,reset3=65527,reset4=65519,reset5=65503,reset6=65471,reset7=65407;
        private const int reset8=65279,reset9=65023,reset10=64511,reset11=63487,reset12=61439,reset13=57343,reset14=49151,reset15=32767;

        #endregion

        #region Variables int (PEN-related)

        private int tx1, ty1, tx2, ty2;

        #endregion
        /// <summary>
        /// mode starts at 0, a value that none of the mode_ constants uses.
        /// </summary>
        private int hatch, zoom, mode;
    }
}

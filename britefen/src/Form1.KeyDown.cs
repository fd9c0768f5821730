/*
 * Keyboard input for the drawing surface is turned into view changes or mode-specific editing
 * actions. Most other routines work on flat integer arrays of fixed-width or variable-length
 * records that end at a sentinel word (65535 or reset0). Corner insertion splices a new 9-word
 * record into trackdata after trackmaxadd. incoptnetarray steps a factorial-base counter that
 * tryoptnet and ztryoptnet use to reorder a run of track records. A separate group draws the
 * rubber-band track with an optional bend point, and another selection-sorts the schematic library
 * by name.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;

namespace britefen
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// For each record in cent whose [n+6] word is zero, moves it to the first free spot found
        /// on square rings that grow by 100 from (5500,5500). A spot is free when the record's
        /// extent fits inside the limits and overlaps no other record. Records with no free spot
        /// stay where they are. Symbol shifts and tracks are realigned afterwards.
        /// </summary>
        void corner()
        {
            int n,i,k,l,e;

            centdrawsymbols();//Make sure centipede has the correct symbols in it for the layer.
            n=1;
            while(true)
            {
                if(cent[n]==65535) break;//End.
                if(cent[n+6]!=0) goto nextline4;//Not manual.

                // modlimit is the ring size: the first pass walks the column x=modlimit, the
                // second walks the row y=modlimit, so nearer rings are always tried first.
                modlimit=5500;
                ai5:;
                modx=modlimit;
                mody=5500;

                ai2:;
                // Candidate box is (modx,mody) to (k,l), sized by the record's [n+7] and [n+8]
                // words rather than by its current x2-x1 and y2-y1.
                k=modx+cent[n+7];
                l=mody+cent[n+8];
                // Any candidate corner outside [LOWERLIMIT,UPPERLIMIT) skips the overlap scan and
                // goes straight on to the next candidate.
                if(modx<UPPERLIMIT)
                if(modx>=LOWERLIMIT)
                if(k<UPPERLIMIT)
                if(k>=LOWERLIMIT)
                if(mody<UPPERLIMIT)
                if(mody>=LOWERLIMIT)
                if(l<UPPERLIMIT)
                if(l>=LOWERLIMIT)
                {
                    // Scans every 9-word record from index 1 to the 65535 end marker. Only when it
                    // reaches the end with no overlap does it jump to plausible1; an overlap falls
                    // out of the block to the next candidate.
                    i=1;
                    goto nextline1;
                    nextline0:;
                    i+=9;
                    nextline1:;
                    if(cent[i]==65535) goto plausible1;//Can park here.
                    if(n==i) goto nextline0;
                    // The four tests treat [i],[i+1] as x1,x2 and [i+2],[i+3] as y1,y2. Any test
                    // that shows the boxes are apart on one axis (edges touching counts as apart)
                    // moves on to the next record.
                    if(k<=cent[i]) goto nextline0;
                    if(cent[i+1]<=modx) goto nextline0;
                    if(cent[i+3]<=mody) goto nextline0;
                    if(cent[i+2]>=l) goto nextline0;
                }

                // Step down the ring's right-hand column; the corner (modlimit,modlimit) is left
                // to the row pass below.
                mody+=100;
                if(mody<modlimit) goto ai2;

                //3rd and 4th quadrants

                mody=modlimit;
                // Row pass runs x from 5500 up to and including modlimit, so the ring's corner is
                // tested here.
                modx=5500;
                ai4:;

                k=modx+cent[n+7];
                l=mody+cent[n+8];
                if(modx<UPPERLIMIT)
                if(modx>=LOWERLIMIT)
                if(k<UPPERLIMIT)
                if(k>=LOWERLIMIT)
                if(mody<UPPERLIMIT)
                if(mody>=LOWERLIMIT)
                if(l<UPPERLIMIT)
                if(l>=LOWERLIMIT)
                {
                    i=1;
                    goto nextline3;
                    nextline2:;
                    i+=9;
                    nextline3:;
                    if(cent[i]==65535) goto plausible1;//Can park here.
                    if(n==i) goto nextline2;
                    if(k<=cent[i]) goto nextline2;
                    if(cent[i+1]<=modx) goto nextline2;
                    if(cent[i+3]<=mody) goto nextline2;
                    if(cent[i+2]>=l) goto nextline2;
                }

                modx+=100;
                if(modx<=modlimit) goto ai4;

                // Grow the ring. At 54500 the search gives up and the record is left unmoved.
                modlimit+=100;
                if(modlimit==54500) goto nextline4;
                goto ai5;

                plausible1://i contains count+1.

                e=cent[n]-modx;
                // e is old position minus new position; x1 and x2 both shift by -e and [n+4] takes
                // +e. Example: x1=1000, modx=5500 gives e=-4500, so x1=5500, x2 gains 4500 and
                // [n+4] drops by 4500. The y words and [n+5] follow in the same way.
                cent[n]=cent[n]-e;
                cent[n+1]=cent[n+1]-e;
                cent[n+4]=cent[n+4]+e;
                e=cent[n+2]-mody;
                cent[n+2]=cent[n+2]-e;
                cent[n+3]=cent[n+3]-e;
                cent[n+5]=cent[n+5]+e;
                nextline4:;
                n+=9;
            }

            //Adjust symbolshifts
            updatesymbolshifts();

            //Adjust sideways
            lineuptracks();
        }
        /// <summary>
        /// Copies symboldata[1..symboldataendsi] into rotcent. rotcenttosymboldata does the reverse
        /// copy, so the pair can save and restore the symbol data. The do-while copies index 1 even
        /// when symboldataendsi is below 1.
        /// </summary>
        void symboldatatorotcent()
        {
            int n;

            n=1;
            do
            {
                rotcent[n]=symboldata[n];
                ++n;
            }while(n<=symboldataendsi);
        }
        void rotcenttosymboldata()
        {
            int n;

            n=1;
            do
            {
                symboldata[n]=rotcent[n];
                ++n;
            }while(n<=symboldataendsi);
        }
        /// <summary>
        /// Advances the symbol angles like an odometer, one 90-degree step per call. Each symbol
        /// record is visited in order through fulldioversymbol. Returns 0 as soon as one symbol's
        /// angle has not wrapped back to 0, and returns 1 when every symbol has wrapped and the
        /// 65535 end is reached.
        /// </summary>
        int incsymboldataangles()
        {
            int n;
            int ss;

            n=1;
            do
            {
                if(symboldata[n]==65535) return 1;//Reached end, all at 360.
                // Symbols with bit 4 set in [n+2] are never rotated and pass the carry on.
                if((symboldata[n+2]&4)!=0) goto nextline;

                ss=symboldata[n+10];
                // Rounds down to a multiple of 90 and then adds 90. Example: 135 becomes
                // 90+90=180, and 270 becomes 360 before makeless360 is applied.
                ss=ss/90*90+90;
                ss=makeless360(ss);
                symboldata[n+10]=ss;
                ss=symboldata[n+mode_findedittrack2];
                ss=ss/90*90+90;
                ss=makeless360(ss);
                symboldata[n+mode_findedittrack2]=ss;
                // Only the [n+mode_findedittrack2] angle decides the carry; [n+10] is stepped
                // alongside it.
                if(ss!=0) break;//Not all 360.
                nextline:;
                n=fulldioversymbol(n);
            }while(true);
            return 0;
        }
        /// <summary>
        /// Routes tracks one at a time until find_track returns 0, updating the status text after
        /// each one. The loop has no other exit.
        /// </summary>
        void routeboard_2_noescape()
        {
            int n;

            do
            {
                n=find_track();
                if(n==0) return;
                sidrawaddress=n;//Direct mouse routing location on screen.  This and one below can be outside.
                routeunotrack();
                statusbar2str="Left to route "+Convert.ToString(trackslefttoroute())+" Routed "+Convert.ToString(percentrouted())+"%";
            }while(true);
        }
        /// <summary>
        /// Rotates the segment list in fromtotrackdata by one record: the first 9 words go to the
        /// end and the rest move down by 9. Needs at least one record before the reset0 terminator.
        /// </summary>
        void spintrackoneseg()
        {
            int ri,si;
            int k,l;

            ri=1;
            k=1;
            do
            {
                segstore[k]=fromtotrackdata[k];
                ++k;
                ++ri;
            }while(ri<=9);

            ri=10;
            si=1;
            // Shifts until the terminator, which stays at its index M. si ends at M-9, so the
            // saved record exactly fills the 9 words before the terminator.
            while(fromtotrackdata[ri]!=reset0)
            {
                fromtotrackdata[si]=fromtotrackdata[ri];
                ++ri;
                ++si;
            }

            k=1;
            l=1;
            do
            {
                fromtotrackdata[si]=segstore[k];
                ++k;
                ++si;
                ++l;
            }while(l<=9);
        }
        /// <summary>
        /// Sums doublehypot over each adjacent pair of 2-word points in optnettrack, in the order
        /// ztryoptnet built them, stopping when the next point's x is reset0. With a single point
        /// the result is 0.
        /// </summary>
        int zoptnetsinetlength()//Length for cataloguing.
        {
            int ri,d;

            ri=1;
            d=0;
            while(optnettrack[ri+2]!=reset0)
            {
                d+=doublehypot(optnettrack[ri]-optnettrack[ri+2],optnettrack[ri+1]-optnettrack[ri+3]);
                ri+=2;
            }
            return d;
        }
        /// <summary>
        /// Increments a factorial-base counter held in optnetarray, ended by 255. Digit n has radix
        /// optnetdxcount-n. Returns 0 after a plain increment and 1 when the carry runs off the
        /// last digit, meaning every ordering has been produced.
        /// </summary>
        int incoptnetarray()
        {
            int n;
            byte b,r;

            n=0;
            r=(byte)optnetdxcount;
            do
            {
                b=(byte)optnetarray[n];
                if(b==255) break;
                ++b;
                // Overflow resets the digit and carries into the next one, whose radix is one
                // less. Example: optnetdxcount=3 and digits [2,0,0]: digit 0 reaches 3, so it
                // becomes 0 and digit 1 goes from 0 to 1, giving [0,1,0] and a return of 0.
                if(b==r)
                {
                    optnetarray[n]=0;
                    ++n;
                    --r;
                    continue;
                }
                optnetarray[n]=b;
                return 0;
            }while(true);
            return 1;        
        }
        /// <summary>
        /// Builds optnettrack as the optnetdxcount 9-word records starting at trackdata[optnetsi],
        /// reordered by optnetarray. Each digit picks the digit-th record still left in the working
        /// copy and then removes it, so digit n is valid only while it is below the number of
        /// records remaining. The incoptnetarray radices keep it there.
        /// </summary>
        void tryoptnet()
        {
            int ri,rj,rk;
            int n,k;
            int endj;

            ri=optnetsi;
            rj=1;
            rk=1;
            // Working copy of the run, terminated by reset0 so the removal step can find its end.
            do
            {
                tempoptnettrack[rj++]=trackdata[ri++];
            }while(++rk<=9*optnetdxcount);
            tempoptnettrack[rj]=reset0;

            rj=1;
            ri=0;
            do
            {
                k=optnetarray[ri];
                if(k==255) break;
                // Index of the chosen record in the working copy. Example: digit 1 gives 10, the
                // second record still present.
                k=1+9*k;

                n=ri;
                ri=k;

                rk=1;
                // rk++<9 starting from 1 runs the body 9 times: one whole record.
                do
                {
                    optnettrack[rj]=tempoptnettrack[ri];
                    ++ri;
                    ++rj;
                }while(rk++<9);
                endj=rj;

                // Closes the gap by moving each later record down 9 words. The terminator is only
                // checked at record starts, then written again at the new end.
                rj=k;
                ri=k+9;

                while(true)
                {
                    if(tempoptnettrack[ri]==reset0) break;
                    rk=1;
                    do
                    {
                        tempoptnettrack[rj]=tempoptnettrack[ri];
                        ++ri;
                        ++rj;
                    }while(rk++<9);
                }
                tempoptnettrack[rj]=reset0;
                rj=endj;
                // ri was reused as a copy index, so the digit position saved in n is restored and
                // advanced.
                ri=n+1;
            }while(true);

            optnettrack[rj]=reset0;
        }
        /// <summary>
        /// Same ordering as tryoptnet, but it keeps only the first two words (x,y) of each record
        /// as 2-word points. zoptnetsinetlength can then measure the path.
        /// </summary>
        void ztryoptnet()
        {
            int n;
            int ri,rj,rk;

            ri=optnetsi;
            rj=1;
            rk=1;
            do
            {
                tempoptnettrack[rj]=trackdata[ri];
                tempoptnettrack[rj+1]=trackdata[ri+1];
                ri+=9;
                rj+=2;
            }while(++rk<=optnetdxcount);
            tempoptnettrack[rj]=reset0;

            rj=1;
            ri=0;
            do
            {
                n=optnetarray[ri];
                if(n==255) break;
                // Point index for the digit-th remaining point. Example: digit 2 gives 5, the
                // third pair.
                n=1+n+n;
                optnettrack[rj]=tempoptnettrack[n];
                optnettrack[rj+1]=tempoptnettrack[n+1];
                rj+=2;
                while(tempoptnettrack[n+2]!=reset0)
                {
                    tempoptnettrack[n]=tempoptnettrack[n+2];
                    tempoptnettrack[n+1]=tempoptnettrack[n+3];
                    n+=2;
                }
                tempoptnettrack[n]=reset0;
                ++ri;
            }while(true);

            optnettrack[rj]=reset0;
        }
        /// <summary>
        /// The Ctrl combinations are tested before the plain-key chain, so a Ctrl letter never
        /// reaches the plain handler for the same letter. Ctrl+A and Ctrl+D return early outside
        /// mode 3. The plain-key chain is an else-if ladder, so only the first matching branch
        /// runs.
        /// </summary>
        private void keydown2(Object sender,KeyEventArgs e)
        {
            int n,d,w;
            int l;

            //No keystrokes if drawing palette, keystrokes only work in drawing surface.

            if(e.KeyCode==Keys.G&&(ModifierKeys&Keys.Control)==Keys.Control)
            {
                gridclick(sender,e);
                redraw();
                return;
            }
            // Ctrl+A (layer 2) and Ctrl+D (layer 1) move track segments onto the given layer at
            // width 80. They start with the one after trackmaxadd and stop after the first segment
            // whose [+3] word has set8, or at reset0. They also make 80 and that layer the
            // defaults for new segments.
            if(e.KeyCode==Keys.A&&(ModifierKeys&Keys.Control)==Keys.Control)
            {
                if(mode!=3) return;
                l=trackmaxadd;
                do
                {
                    if(trackdata[l]==reset0) break;
                    if(trackdata[l+9]==reset0) break;
                    trackdata[l+9+6]=80;//Next width.
                    // Keeps the high byte of the layer word and replaces the low byte with the
                    // layer number.
                    w=trackdata[l+2+9]&0xff00;
                    w+=2;
                    trackdata[l+2+9]=w;
                    nexttrackwidth=80;
                    nexttracklayer=2;
                    l+=9;
                }while((trackdata[l+3]&set8)==0);
                trackinfo();
                redraw();
                return;
            }
            if(e.KeyCode==Keys.D&&(ModifierKeys&Keys.Control)==Keys.Control)
            {
                if(mode!=3) return;
                l=trackmaxadd;
                do
                {
                    if(trackdata[l]==reset0) break;
                    if(trackdata[l+9]==reset0) break;
                    trackdata[l+9+6]=80;//Next width.
                    w=trackdata[l+2+9]&0xff00;
                    w+=1;
                    trackdata[l+2+9]=w;
                    nexttrackwidth=80;
                    nexttracklayer=1;
                    l+=9;
                }while((trackdata[l+3]&set8)==0);
                trackinfo();
                redraw();
                return;
            }

            // Ctrl+F and Ctrl+B call copymaintozero before the corner is inserted.
            if(e.KeyCode==Keys.Z&&(ModifierKeys&Keys.Control)==Keys.Control) {controlzrestore();return;}
            if(e.KeyCode==Keys.Y&&(ModifierKeys&Keys.Control)==Keys.Control) {controlyrestore();return;}
            if(mode==3&&e.KeyCode==Keys.F&&(ModifierKeys&Keys.Control)==Keys.Control) {copymaintozero();turnright();return;}
            if(mode==3&&e.KeyCode==Keys.B&&(ModifierKeys&Keys.Control)==Keys.Control) {copymaintozero();turnback();return;}
            if(e.KeyCode==Keys.C&&(ModifierKeys&Keys.Control)==Keys.Control)
            {
                crosshair^=1;//Toggle.
                return;
            }

            if(e.KeyCode==Keys.F1) f1edittrackclick(sender,e);
            else if(e.KeyCode==Keys.F2) f2newtrackclick(sender,e);
            else if(e.KeyCode==Keys.F5) f3edittextclick(sender,e);
            else if(e.KeyCode==Keys.F6) f4newtextclick(sender,e);
            else if(e.KeyCode==Keys.F7) f5editsymbolclick(sender,e);
            else if(e.KeyCode==Keys.F8) f6newsymbolclick(sender,e);
            else if(e.KeyCode==Keys.F9) blockmodeclick(sender,e);
            else if
            (
                e.KeyCode==Keys.Right||
                e.KeyCode==Keys.Left||
                e.KeyCode==Keys.Up||
                e.KeyCode==Keys.Down
            )
            {
                // Pans by a quarter of the client area, converted to board units by mpyzoom.
                // Example: ClientWidth 800 pans 200 pixels' worth.
                n=middlex;
                d=middley;
                if(e.KeyCode==Keys.Right) n=middlex+mpyzoom(ClientWidth/4);
                if(e.KeyCode==Keys.Left) n=middlex-mpyzoom(ClientWidth/4);
                if(e.KeyCode==Keys.Down) d=middley+mpyzoom(ClientHeight/4);
                if(e.KeyCode==Keys.Up) d=middley-mpyzoom(ClientHeight/4);
                // Clamped to the board limits. At a limit the new centre equals the old one, so
                // the return below skips the redraw.
                if(n>UPPERLIMIT) n=UPPERLIMIT;
                if(n<LOWERLIMIT) n=LOWERLIMIT;
                if(d>UPPERLIMIT) d=UPPERLIMIT;
                if(d<LOWERLIMIT) d=LOWERLIMIT;
                if(middlex==n&&middley==d) return;
                middlex=n;
                middley=d;
                redraw();
            }
            else if(e.KeyCode==Keys.Escape&&mode!=0)
            {
                changefunction0();
                redraw();
            }
            else if(e.KeyCode==Keys.Z&&zoom!=1)
            {
                // Z and U step the zoom within 1 to 9. At either end the key falls through to the
                // mode-specific branches.
                --zoom;
                redraw();
            }
            else if(e.KeyCode==Keys.U&&zoom!=9)
            {
                ++zoom;
                redraw();
            }
            else if(e.KeyCode==Keys.D1)
            {
                zoom=1;//Correct as mu otherwise if went from 9 to 2 wouldn't get to same place.
                redraw();
            }
            else if(e.KeyCode==Keys.D2)
            {
                zoom=2;
                redraw();
            }
            else if(e.KeyCode==Keys.D3)
            {
                zoom=3;
                redraw();
            }
            else if(e.KeyCode==Keys.D4)
            {
                zoom=4;
                redraw();
            }
            else if(e.KeyCode==Keys.D5)
            {
                zoom=5;
                redraw();
            }
            else if(e.KeyCode==Keys.D6)
            {
                zoom=6;
                redraw();
            }
            else if(e.KeyCode==Keys.D7)
            {
                zoom=7;
                redraw();
            }
            else if(e.KeyCode==Keys.D8)
            {
                zoom=8;
                redraw();
            }
            else if(e.KeyCode==Keys.D9)
            {
                zoom=9;
                redraw();
            }
            else if(mode==3&&e.KeyCode==Keys.A) trackwholelayerclick(sender,e);
            else if(mode==3&&e.KeyCode==Keys.B) trackbackclick(sender,e);
            else if(mode==3&&e.KeyCode==Keys.C) trackcurrclick(sender,e);
            else if(mode==3&&(e.KeyCode==Keys.D || e.KeyCode==Keys.Delete)) trackdelclick(sender,e);
            else if(mode==3&&(e.KeyCode==Keys.E || e.KeyCode==Keys.End)) trackendclick(sender,e);
            else if(mode==3&&e.KeyCode==Keys.G) trackroutesegclick(sender,e);
            else if(mode==3&&(e.KeyCode==Keys.H || e.KeyCode==Keys.Home)) trackhomeclick(sender,e);
            else if(mode==3&&e.KeyCode==Keys.I) trackinvertclick(sender,e);
            else if(mode==3&&e.KeyCode==Keys.J) autoroutesegclick(sender,e);
            else if(mode==3&&e.KeyCode==Keys.K) trackkillclick(sender,e);
            else if(mode==3&&e.KeyCode==Keys.L) trackseglayerclick(sender,e);
            else if(mode==3&&e.KeyCode==Keys.N) tracknextclick(sender,e);
            else if(mode==3&&e.KeyCode==Keys.O) trackclrclick(sender,e);
            else if(mode==3&&e.KeyCode==Keys.Q) tracknextrouteclick(sender,e);
            else if(mode==3&&e.KeyCode==Keys.R) trackrepeatclick(sender,e);
            else if(mode==3&&e.KeyCode==Keys.T) trackwidthclick(sender,e);//Next track width.
            else if(mode==3&&e.KeyCode==Keys.W) tracksegwidthclick(sender,e);//Change seg width.
            else if(mode==3&&e.KeyCode==Keys.X) tracknetnameclick(sender,e);
            else if(mode==3&&e.KeyCode==Keys.Y) trackhighlightclick(sender,e);//Sets highlighter cross for extra node.

            else if(mode==5&&e.KeyCode==Keys.A) textattrclick(sender,e);
            else if(mode==5&&e.KeyCode==Keys.C) textcurrclick(sender,e);
            else if(mode==5&&(e.KeyCode==Keys.D || e.KeyCode==Keys.Delete)) textdelclick(sender,e);
            else if(mode==5&&e.KeyCode==Keys.F) textflipclick(sender,e);
            else if(mode==5&&e.KeyCode==Keys.M) textmoveclick(sender,e);
            else if(mode==5&&e.KeyCode==Keys.R) textrepeatclick(sender,e);

            else if(mode==8&&e.KeyCode==Keys.A) blockanticlick(sender,e);
            else if(mode==8&&e.KeyCode==Keys.C) blockcurrclick(sender,e);
            else if(mode==8&&e.KeyCode==Keys.E) blockeraseclick(sender,e);
            else if(mode==8&&e.KeyCode==Keys.Delete) blockeraseclick(sender,e);
            else if(mode==8&&e.KeyCode==Keys.L) blockclockclick(sender,e);
            else if(mode==8&&e.KeyCode==Keys.O) blockorgclick(sender,e);
            else if(mode==8&&e.KeyCode==Keys.P) blockprintclick(sender,e);
            else if(mode==8&&e.KeyCode==Keys.R) blockrepeatclick(sender,e);
            else if(mode==8&&e.KeyCode==Keys.S) blockshiftclick(sender,e);

            else if(mode==mode_editsymbol&&e.KeyCode==Keys.A) symbolangleclick(sender,e);
            else if(mode==mode_editsymbol&&e.KeyCode==Keys.C) symbolcurrclick(sender,e);
            else if(mode==mode_editsymbol&&(e.KeyCode==Keys.D || e.KeyCode==Keys.Delete)) symboldelclick(sender,e);
            else if(mode==mode_editsymbol&&e.KeyCode==Keys.E) symbolmoverefclick(sender,e);//Move reference to pin.
            else if(mode==mode_editsymbol&&e.KeyCode==Keys.F) symbolflipclick(sender,e);
            else if(mode==mode_editsymbol&&e.KeyCode==Keys.M) symbolmoveclick(sender,e);
            else if(mode==mode_editsymbol&&e.KeyCode==Keys.N) symbolrefnumberclick(sender,e);
            else if(mode==mode_editsymbol&&e.KeyCode==Keys.R) symbolrepeatclick(sender,e);
            else if(mode==mode_editsymbol&&e.KeyCode==Keys.S) symbolswap2click(sender,e);
            else if(mode==mode_editsymbol&&e.KeyCode==Keys.T) symbolupdateclick(sender,e);
        }
        /// <summary>
        /// Inserts an L-shaped corner point between the current segment at trackmaxadd and the next
        /// one, then makes the new point the current segment. Does nothing when there is no next
        /// segment, and shows a message when mmu reports no room.
        /// </summary>
        void turnright()
        {
            int ax,bx,cx,dx,ex;
            int ri;

            if(trackdata[trackmaxadd+9]==reset0) return;
            if(mmu(mode_findreference,1)!=1)
            {
                MessageBox.Show("No room to add segment.","Edit Track.");
                statusbar1str="Edit track.";
                sb1update();
                redraw();
                return;
            }

            // Mouse position converted from client pixels to board coordinates around the view
            // centre.
            ax=middlex+mpyzoom(mousemovex-ClientWidth/2);
            bx=middley+mpyzoom(mousemovey-ClientHeight/2);
            cx=trackdata[trackmaxadd];
            dx=trackdata[trackmaxadd+1];
            ri=trackdata[trackmaxadd+9];
            ex=trackdata[trackmaxadd+9+1];

            int temp1,temp2;

            // Picks which of the two L corners to use by whether the mouse x is nearer the current
            // or the next point's x. Example: current (1000,2000), next (3000,5000), mouse x 1200:
            // 200<1800, so the corner is (1000,5000).
            if(abs(ax-cx)<abs(ax-ri))
            {
                temp1=cx;
                temp2=ex;
            }
            else
            {
                temp1=ri;
                temp2=dx;
            }

            // Copies from the top down so no word is overwritten before it is read. This opens a
            // 9-word gap after trackmaxadd, from which everything up to index ri moves up.
            ri=track65535();

            // Move elements of the array up by 9 from the end marker down to trackmaxadd
            for (int i2 = ri, j2 = ri + 9; i2 >= trackmaxadd; i2--, j2--)
            {
                trackdata[j2] = trackdata[i2];
            }

            // The old current record stays at its index; its copy at trackmaxadd+9 is overwritten
            // by the new corner, and the old next record is now 18 words on.
            trackmaxadd+=9;
            ri=trackmaxadd;
            trackdata[ri]=temp1;
            trackdata[ri+1]=temp2;
 
            // New segment takes the current defaults for layer plus resist, width and via sizes.
            // Its [+3] to [+5] words are cleared, so it carries no set8 flag.
            trackdata[ri+2]=nexttracklayer+nexttrackresist;
            trackdata[ri+3]=0;
            trackdata[ri+4]=0;
            trackdata[ri+5]=0;
            trackdata[ri+6]=nexttrackwidth;
            trackdata[ri+7]=nexttrackviainner;
            trackdata[ri+8]=nexttrackviaouter;
            settrackoriginxy();
            redraw();
        }
        /// <summary>
        /// Like turnright, but the corner is tied to the current point. It keeps the current x and
        /// uses the snapped mouse y, or uses the snapped mouse x and keeps the current y.
        /// </summary>
        void turnback()
        {
            int ax,bx,cx,dx,ex;
            int ri;

            if(trackdata[trackmaxadd+9]==reset0) return;
            if(mmu(mode_findreference,1)!=1)
            {
                MessageBox.Show("No room to add segment.","Edit Track.");
                statusbar1str="Edit track.";
                sb1update();
                redraw();
                return;
            }

            ax=middlex+mpyzoom(mousemovex-ClientWidth/2);
            bx=middley+mpyzoom(mousemovey-ClientHeight/2);
            cx=trackdata[trackmaxadd];
            dx=trackdata[trackmaxadd+1];
            ri=trackdata[trackmaxadd+9];
            ex=trackdata[trackmaxadd+9+1];

            int temp1,temp2;

            // Example: current (1000,2000), mouse (1100,4000): 100<2000, so the corner is
            // (1000,snapax(4000)).
            if(abs(ax-cx)<abs(bx-dx))
            {
                temp1=cx;
                temp2=snapax(bx);
            }
            else
            {
                temp1=snapax(ax);
                temp2=dx;
            }

            ri=track65535();

            // Move elements of the array up by 9 from the end marker down to trackmaxadd
            for (int i2 = ri, j2 = ri + 9; i2 >= trackmaxadd; i2--, j2--)
            {
                trackdata[j2] = trackdata[i2];
            }

            trackmaxadd+=9;
            ri=trackmaxadd;
            trackdata[ri]=temp1;
            trackdata[ri+1]=temp2;

            trackdata[ri+2]=nexttracklayer+nexttrackresist;
            trackdata[ri+3]=0;
            trackdata[ri+4]=0;
            trackdata[ri+5]=0;
            trackdata[ri+6]=nexttrackwidth;
            trackdata[ri+7]=nexttrackviainner;
            trackdata[ri+8]=nexttrackviaouter;
            settrackoriginxy();
            redraw();
        }
        /// <summary>
        /// Like turnback, but the corner is tied to the next segment's point instead of the current
        /// one.
        /// </summary>
        void turnforward()
        {
            int ax,bx,cx,dx,ex;
            int ri;

            if(trackdata[trackmaxadd+9]==reset0) return;
            if(mmu(mode_findreference,1)!=1)
            {
                MessageBox.Show("No room to add segment.","Edit Track.");
                statusbar1str="Edit track.";
                sb1update();
                redraw();
                return;
            }

            ax=middlex+mpyzoom(mousemovex-ClientWidth/2);
            bx=middley+mpyzoom(mousemovey-ClientHeight/2);
            cx=trackdata[trackmaxadd];
            dx=trackdata[trackmaxadd+1];
            ri=trackdata[trackmaxadd+9];
            ex=trackdata[trackmaxadd+9+1];

            int temp1,temp2;

            // Keeps the next point's x when the mouse x is closer to it than the mouse y is to its
            // y; otherwise keeps its y.
            if(abs(ax-ri)<abs(bx-ex))
            {
                temp1=ri;
                temp2=snapax(bx);
            }
            else
            {
                temp1=snapax(ax);
                temp2=ex;
            }

            ri=track65535();

            // Move elements of the array up by 9 from the end marker down to trackmaxadd
            for (int i2 = ri, j2 = ri + 9; i2 >= trackmaxadd; i2--, j2--)
            {
                trackdata[j2] = trackdata[i2];
            }

            trackmaxadd+=9;
            ri=trackmaxadd;
            trackdata[ri]=temp1;
            trackdata[ri+1]=temp2;
 
            trackdata[ri+2]=nexttracklayer+nexttrackresist;
            trackdata[ri+3]=0;
            trackdata[ri+4]=0;
            trackdata[ri+5]=0;
            trackdata[ri+6]=nexttrackwidth;
            trackdata[ri+7]=nexttrackviainner;
            trackdata[ri+8]=nexttrackviaouter;
            settrackoriginxy();
            redraw();
        }
        /// <summary>
        /// Draws the rubber-band track in silver at width mpyzoom(5). The first leg may bend at the
        /// point anglefix gives. A second, straight leg is added when rbx3 is nonzero.
        /// </summary>
        void drawrubber(PaintEventArgs e)
        {
            rrbx1=rbx1;
            rrby1=rby1;
            rrbx2=rbx2;
            rrby2=rby2;
            rrbx3=rbx3;
            rrby3=rby3;

            // A 65535 x means that point follows the live rubber position
            // rubbertracksx/rubbertracksy.
            if(rrbx2==65535)
            {
                rrbx2=rubbertracksx;
                rrby2=rubbertracksy;
            }
            if(rrbx3==65535)
            {
                rrbx3=rubbertracksx;
                rrby3=rubbertracksy;
            }

            // rrbx3==0 means there is no second leg.
            if(rrbx3==0)
            {
                setflipcoords(rrbx1,rrby1,rrbx2,rrby2);
                anglefix();
                if(fixx1==0) drawline(rrbx1,rrby1,rrbx2,rrby2,mpyzoom(5),Brushes.Silver,e);
                else
                {
                    drawline(rrbx1,rrby1,fixx1,fixy1,mpyzoom(5),Brushes.Silver,e);
                    drawline(fixx1,fixy1,rrbx2,rrby2,mpyzoom(5),Brushes.Silver,e);

                }
            }
            else
            {
                setflipcoords(rrbx1,rrby1,rrbx2,rrby2);
                anglefix();
                if(fixx1==0) drawline(rrbx1,rrby1,rrbx2,rrby2,mpyzoom(5),Brushes.Silver,e);
                else
                {
                    drawline(rrbx1,rrby1,fixx1,fixy1,mpyzoom(5),Brushes.Silver,e);
                    drawline(fixx1,fixy1,rrbx2,rrby2,mpyzoom(5),Brushes.Silver,e);
                }
                // Second leg is drawn straight, with no angle fix.
                drawline(rrbx2,rrby2,rrbx3,rrby3,mpyzoom(5),Brushes.Silver,e);
            }
        }
        /// <summary>
        /// Loads the flip points in the given order, or swapped when trackflipphase is nonzero.
        /// anglefix then measures the bend from flipipx1/flipipy1.
        /// </summary>
        void setflipcoords(int ax,int bx,int cx,int dx)
        {
            if(trackflipphase==0)
            {
                flipipx1=ax;
                flipipy1=bx;
                flipipx2=cx;
                flipipy2=dx;
            }
            else
            {
                flipipx1=cx;
                flipipy1=dx;
                flipipx2=ax;
                flipipy2=bx;
            }
        }
        /// <summary>
        /// Sets fixx1,fixy1 to a bend point, or leaves both 0 for a straight line. fixangle 1 gives
        /// a square corner, 0 gives a 45-degree leg, and any other value gives no bend. Aligned
        /// points and exact diagonals need no bend.
        /// </summary>
        void anglefix()//This is done to angle track for routed_or_arced, but the odd flipiix1,y1 corner is used as well as fix.  Two set in setflipcoords from round hence flipii.
        {
            int d,dx,dy,adx,ady;

            fixx1=0;
            fixy1=0;
            // Square corner: x taken from point 2, y from point 1.
            if(fixangle!=0)
            {
                if(fixangle!=1) return;
                if(flipipx1==flipipx2) return;
                if(flipipy1==flipipy2) return;
                fixx1=flipipx2;
                fixy1=flipipy1;
                return;
            }

            if(flipipx1==flipipx2) return;
            if(flipipy1==flipipy2) return;

            dx=flipipx2-flipipx1;
            adx=abs(dx);
            dy=flipipy2-flipipy1;
            ady=abs(dy);
            if(ady==adx) return;
            // 45-degree leg over the shorter distance, then straight. Example: (0,0) to (100,300):
            // adx=100<ady=300, so the bend is (100,100) and a vertical run follows to (100,300).
            if(adx<ady)
            {
                d=adx;
                if(dy<0) d=-d;
                d=d+flipipy1;
                fixy1=d;
                fixx1=flipipx1+dx;
                return;
            }
            // Shorter side is y. Example: (0,0) to (300,-100) gives a bend at (100,-100), then a
            // horizontal run.
            d=ady;
            if(dx<0) d=-d;
            d=d+flipipx1;
            fixx1=d;
            fixy1=flipipy1+dy;
            return;
        }
        /// <summary>
        /// Selection-sorts slibrary by entry name into slibrarysort and copies the result back.
        /// Each pass finds the lowest name (ordinal, case ignored), appends that entry and removes
        /// it from slibrary by moving the rest of the 750000-word array down. Passes repeat until
        /// slibrary starts with 65535.
        /// </summary>
        void sortslibrary()
        {
            int n,si,di,where;
            string lowest,compar;
            int li;
            int b;

            // Keeps slibrarysort terminated even when the library is empty.
            slibrarysort[1]=65535;
            si=1;
            do
            {
                lowest="~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~";//Very high letter is 7E.  Digit is 39.
                n=1;
                if(slibrary[n]==65535) break;
                where=1;

                do
                {
                    if(slibrary[n]==65535)break;
                    n+=schdefdatawidth;
                    di=n;
                    compar="";
                    while(slibrary[di]!=255)
                    {
                        compar+=((char)slibrary[di]).ToString();
                        ++di;
                    }

                    // Name is the run of words after the schdefdatawidth-word header up to 255,
                    // each taken as one character.
                    li=string.Compare(compar,lowest,StringComparison.OrdinalIgnoreCase);
                    // Strict less-than, so of equal names the earliest entry is taken first and
                    // equal names keep their order.
                    if(li<0)
                    {
                        lowest=compar;
                        where=n-schdefdatawidth;//Lowest at present.
                    }

                    n-=schdefdatawidth;
                    n=fulldioverschem(n);
                }while(true);

                // Copies the header, the name with its 255, and four more sections each ended by
                // 65535, then writes a fresh end marker after them.
                n=where;
                li=1;
                do
                {
                    slibrarysort[si]=slibrary[n];
                    ++n;
                    ++si;
                    ++li;
                }while(li<=schdefdatawidth);
                do
                {
                    b=slibrary[n];
                    slibrarysort[si]=b;
                    ++n;
                    ++si;
                }while(b!=255);
                do
                {
                    b=slibrary[n];
                    slibrarysort[si]=b;
                    ++n;
                    ++si;
                }while(b!=65535);
                do
                {
                    b=slibrary[n];
                    slibrarysort[si]=b;
                    ++n;
                    ++si;
                }while(b!=65535);
                do
                {
                    b=slibrary[n];
                    slibrarysort[si]=b;
                    ++n;
                    ++si;
                }while(b!=65535);
                do
                {
                    b=slibrary[n];
                    slibrarysort[si]=b;
                    ++n;
                    ++si;
                }while(b!=65535);

                slibrarysort[si]=65535;//Quit marker.

                // Removing the chosen entry moves the 65535 end down too, so slibrary[1] becomes
                // 65535 once every entry has been taken.
                n=fulldioverschem(where);
                di=where;
                do//Mark where was as deleted.  Later symbols will replace these but not earlier.
                {
                    b=slibrary[n];
                    slibrary[di]=b;
                    ++n;
                    ++di;
                }while(n<750000);
            }while(true);
            // Copies back indices 1 to 749999; slibrarysort must hold at least that many words.
            n=1;
            do
            {
                b=slibrarysort[n];
                slibrary[n]=b;
                ++n;
            }while(n!=750000);
        }
        /// <summary>
        /// Walks the 9-word segments from si until one starts with reset0, checking the first one
        /// unconditionally. Returns 1 at the first segment with set8 in [+3] whose pin layer from
        /// getrefpinlayer is neither 128 nor above NO_AUTOROUTELAYERS, and 0 otherwise.
        /// </summary>
        int checkforlayer1_2onetrack(int si)
        {
            int n;
            int r;

            do
            {
                if((trackdata[si+3]&set8)!=0)
                {
                    // Low byte of [+3] is the reference type, [+4] the reference number and [+5]
                    // the pin. They are left in ref2type/ref2number/pin2number for getrefpinlayer
                    // and stay set to the last pin checked.
                    r=trackdata[si+3]&0xff;
                    ref2type=r;
                    r=trackdata[si+4];
                    ref2number=r;
                    r=trackdata[si+5];
                    pin2number=r;
                    n=getrefpinlayer();
                    if(n!=128&&n>NO_AUTOROUTELAYERS) return 1;
                }
                
                si+=9;
            }while(trackdata[si]!=reset0);

            return 0;
        }
    }
}

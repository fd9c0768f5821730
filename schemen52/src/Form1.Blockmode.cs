/*
 * Block-mode editing and net bookkeeping for a schematic held in three flat int arrays, trackdata,
 * textdata and symboldata, each read from index 1 until a word equal to 65535. A track is a
 * 16-word net-name header followed by 9-word points (x, y, then flag and connection fields) and
 * ends with a word equal to reset0. A text is 6 fixed words plus a string stepped over by
 * textdatapast255, and symbol records are stepped over by helper calls. selectitems flags every
 * item whose reference point lies inside the block box, and the rotate, shift and erase handlers
 * act only on flagged items, checking field limits first and then calling lineuptracks and redraw.
 * The remaining methods name nets, split segments at a point, check free space and build
 * status-bar text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
namespace schemen52
{
    public partial class Form1 : Form       
    {
        /// <summary>
        /// Searches every symbol for one touching the net point (netx, nety), loading hit2reftype
        /// and hit2refnumber from words 8 and 7 of each record before asking netonesymbol; returns
        /// 1 on the first hit, else 0.
        /// </summary>
        private int netsymbols(int netx, int nety)
        {
            // Cleared first so that with no symbols at all the hit fields read zero; after a full
            // miss they hold the last symbol's values instead.
            hit2reftype = 0;
            hit2refnumber = 0;
            hit2pinnumber = 0;

            int ebx = 1;
            // lastbx, a field rather than a local, holds the start of the symbol record under test
            // between iterations.
            lastbx = ebx;
        L136:
            ebx = lastbx;
            if (symboldata[ebx] == 65535) goto L137;  // not info
            hit2reftype = symboldata[ebx + 8];
            hit2refnumber = symboldata[ebx + 7];

            // Returning here leaves the hit fields describing the symbol that was hit.
            if(netonesymbol(netx,nety) != 0)
            {
                return(1);
            }

            // fulldioversymbol gives the start of the next symbol record.
            lastbx = fulldioversymbol(lastbx);
            goto L136;

            L137:
            return 0;
        }

        /// <summary>
        /// Returns the index of the 65535 end marker in trackdata, i.e. the first free word.
        /// Example: one track at 1 with points at 17 and 26 ends with its terminator at 35, so the
        /// next check is at 36.
        /// </summary>
        private int track65535()
        {
            int ebx = 1;
        L353:
            if (trackdata[ebx] == 65535) return ebx;
            // Skips the 16-word header and the first point without testing it, so every track must
            // have at least one point.
            ebx = ebx + 16 + 9;
        L355:
            if (trackdata[ebx] != reset0)
            {
                ebx = ebx + 9;
                goto L355;
            }
            ebx = ebx + 1;
            goto L353;

        }

        /// <summary>
        /// Returns 1 if (dx, cx) lies strictly inside a horizontal segment on row cx or a vertical
        /// segment on column dx of any track, else 0. Example: points (10,5) and (30,5) give 1 for
        /// (20,5) but 0 for (10,5), because endpoints never count.
        /// </summary>
        private int dxcxwidenetqq(int dx, int cx)
        {
            int ax, cp, ecx;

            int retflag = 0;


            ecx = 1;

        L372:

            if (trackdata[ecx] == 65535) goto L376;
            ecx = ecx + 16;


        L374:
            if (trackdata[ecx + 9] == reset0) goto L373;
            if (cx != trackdata[ecx + 1]) goto L373;
            if (cx != trackdata[ecx + 1 + 9]) goto L373;
            ax = trackdata[ecx];
            cp = trackdata[ecx + 9];
            // Orders the two x values so ax is the smaller and cp the larger, whichever way the
            // segment was drawn.
            if (ax < cp) goto L363;
            cp = trackdata[ecx];
            ax = trackdata[ecx + 9];

        L363:
            if (dx <= ax) goto L373;
            if (dx >= cp) goto L373;
            retflag = 1;
            goto L380;
        L373:
            ecx = ecx + 9;
            if (trackdata[ecx] != reset0) goto L374;
            ecx = ecx + 1;
            goto L372;


        // Second pass, run only if no horizontal segment matched: the same test for vertical
        // segments, with the roles of x and y swapped.
        L376:


            ecx = 1;

        L377:

            if (trackdata[ecx] == 65535) goto L381;
            ecx = ecx + 16;


        L379:
            if (trackdata[ecx + 9] == reset0) goto L378;
            ax = trackdata[ecx];
            cp = trackdata[ecx + 9];
            if (ax != dx) goto L378;
            if (cp != dx) goto L378;
            ax = trackdata[ecx + 1];
            cp = trackdata[ecx + 9 + 1];
            if (ax < cp) goto L369;
            cp = trackdata[ecx + 1];
            ax = trackdata[ecx + 9 + 1];

        L369:
            if (cx <= ax) goto L378;
            if (cx >= cp) goto L378;
            retflag = 1;
            goto L380;
        L378:
            ecx = ecx + 9;
            if (trackdata[ecx] != reset0) goto L379;
            ecx = ecx + 1;
            goto L377;
        L381:
        L380: return retflag;
        }

        /// <summary>
        /// Builds the first net name of the form prefix-plus-digits that no track header uses and
        /// leaves it in netnamenumber.
        /// </summary>
        private void getnextnetname()
        {
            int ecx, ebx, ecxprec;
            int[] thename = new int[16];
            int[] nullname = new int[16];

            // Three fixed character codes form the prefix; positions 3 to mode_findeditpin are
            // filled with the digit character '0', and the rest of the 16 entries stay 0.
            thename[0] = 0x4e;
            thename[1] = 0x45;
            thename[2] = 0x54;
            ecx = 3;

        L297:
            if (ecx > mode_findeditpin) goto L299;
            thename[ecx] = 0x30;
            ecx++;
            goto L297;

        L299:
        L300:
            ebx = 1;
        // Copies each track's 16 header words into nullname and compares all 16 with the
        // candidate; any match means the name is taken.
        L301:
            if (trackdata[ebx] == 65535) goto L307;
            ecx = 1;
        L302:
            if (ecx > 16) goto L308;
            nullname[ecx - 1] = trackdata[ebx];
            ebx++;
            ecx++;
            goto L302;
        L308:
            ecx = 1;
        L304:
            if (ecx > 16) goto L311;
            if (thename[ecx - 1] != nullname[ecx - 1]) goto L306;
            ecx++;
            goto L304;


        L311:
            goto L309;
        // On a mismatch ebx is already just past the header, so this only steps over points to the
        // terminator and then to the next track.
        L306:
        L305:
            if (trackdata[ebx] != reset0) goto L338;
            ebx++;
            goto L301;
        L338:
            ebx += 9;
            goto L305;

        // No track uses the candidate, so it becomes the new name.
        L307:
            ecx = 1;
        L312:
            if (ecx > 16) goto L325;
            netnamenumber[ecx - 1] = thename[ecx - 1];
            ecx++;
            goto L312;

        // Decimal increment with carry, starting at the last digit position. Example: digits "09"
        // become "0:" because 58 is the code just after '9'; the ':' is reset to '0' and the carry
        // turns the preceding '0' into '1', giving "10".
        L309:
            ecxprec = mode_findeditpin;
        L314:
            thename[ecxprec]++;
            if (thename[ecxprec] != 58) goto L315;
            thename[ecxprec] = 0x30;
            ecxprec--;
            goto L314;

        // Restarts the scan from the first track, since an earlier track may use the new
        // candidate.
        L315:
            goto L300;
        L325:;
        }
        
        /// <summary>
        /// Returns the zero-based position, within its symbol record, of the sub-entry starting at
        /// maxadd. Each sub-entry is 12 words, two strings and one separator word, and a separator
        /// equal to reset0 ends the record. Example: maxadd at a record's start gives 0, and at its
        /// second sub-entry gives 1.
        /// </summary>
        private int whichsubsymbol(int maxadd)
        {
            int esi;
            int ecx;

            esi = 1;

        L139:
            if (symboldata[esi] == 65535) goto L143;
            // The count restarts at every top-level record.
            ecx = 0;

        L141:
            if (esi == maxadd) goto L146;
            esi += 12;

            esi = symboldatapast255(esi);
            esi = symboldatapast255(esi);
            ecx++;
        L142:
            esi++;

            // Looks at the separator just passed: anything but reset0 means another sub-entry
            // follows in the same record.
            if (symboldata[esi - 1] != reset0) goto L141;

            goto L139;
        L146:
            return ecx;
        // Reached only when maxadd is not the start of any sub-entry; this is treated as fatal.
        L143:

            MessageBox.Show("Fatal error whichsubsymbol"); 
            Application.Exit();
            return 0;

        }

        /// <summary>
        /// Finds the segments that dxcxwidenetqq would report for (dx, cx) and splits each one by
        /// inserting a new 9-word point at (dx, cx) between its two ends, first for horizontal
        /// segments, then for vertical ones.
        /// </summary>
        private void dxcxwidenetq(int dx, int cx)
        {
            int ecx;
            int ebx;
            int dp, cp;

            ecx = 1;
        L340:
            if (trackdata[ecx] == 65535) goto L347;
            ecx = ecx + 16;
        L342:
            if (trackdata[ecx + 9] == reset0) goto L341;
            if (cx != trackdata[ecx + 1]) goto L341;
            if (cx != trackdata[ecx + 1 + 9]) goto L341;
            dp = trackdata[ecx];
            cp = trackdata[ecx + 9];
            if (dp < cp) goto L331;
            cp = trackdata[ecx];
            dp = trackdata[ecx + 9];

        L331:
            if (dx <= dp) goto L341;
            if (dx >= cp) goto L341;
        L332:
            if (mmu(27, 1) != 0) goto L2;
            MessageBox.Show("No room for line segment.","");
            Application.Exit();
        L2:
            ebx = ecx + 9;
            // Moves every word from the end marker down to the segment's second point up by 9,
            // opening a gap for the new point.
            dp = track65535();
            cp = dp + 9;
        L333:
            trackdata[cp] = trackdata[dp];
            if (dp == ebx) goto L334;
            dp = dp - 1;
            cp = cp - 1;
            goto L333;
        L334:
            trackdata[ebx] = dx;
            trackdata[ebx + 1] = cx;
            trackdata[ebx + 2] = 0;
            trackdata[ebx + 3] = 0;
            trackdata[ebx + 4] = 0;
            trackdata[ebx + 5] = 0;
            // trackmaxadd is moved up with the data only when it lies above the insertion point,
            // so it still refers to the same point.
            if (ebx >= trackmaxadd) goto L335;
            trackmaxadd += 9;

        L335:
        L340a:
            goto L341;
        // The scan carries on from the split segment's first point; the new point is an endpoint
        // of both halves, so the strict test does not split them again.
        L341:
            ecx = ecx + 9;
            if (trackdata[ecx] != reset0) goto L342;
            ecx = ecx + 1;
            goto L340;
        // Vertical pass over the tracks as they now stand, after any horizontal inserts.
        L347:
            ecx = 1;

        L343:
            if (trackdata[ecx] == 65535) goto L348;
            ecx = ecx + 16;

        L345:
            if (trackdata[ecx + 9] == reset0) goto L344;
            dp = trackdata[ecx];
            cp = trackdata[ecx + 9];
            if (dx != dp) goto L344;
            if (dx != cp) goto L344;
            dp = trackdata[ecx + 1];
            cp = trackdata[ecx + 9 + 1];
            if (dp < cp) goto L337;
            cp = trackdata[ecx + 1];
            dp = trackdata[ecx + 9 + 1];

        L337:
            if (cx <= dp) goto L344;
            if (cx >= cp) goto L344;

            if (mmu(27,1) != 0) goto L3;
            MessageBox.Show("No room for line segment.");
            Application.Exit();

        L3:
            ebx = ecx + 9;
            dp = track65535();
            cp = dp + 9;
        // Unlike the horizontal pass, this copy runs down to ecx, so fields 6 to 8 of the inserted
        // point come from the segment's first point.
        L338:
            trackdata[cp] = trackdata[dp];
            if (dp == ecx) goto L339;
            dp = dp - 1;
            cp = cp - 1;
            goto L338;
        L339:
            trackdata[ebx] = dx;
            trackdata[ebx + 1] = cx;
            trackdata[ebx + 2] = 0;
            trackdata[ebx + 3] = 0;
            trackdata[ebx + 4] = 0;
            trackdata[ebx + 5] = 0;
            if (ebx >= trackmaxadd) goto L344;
            trackmaxadd += 9;
        L344:
            ecx = ecx + 9;
            if (trackdata[ecx] != reset0) goto L345;
            ecx = ecx + 1;
            goto L343;
        L348: ;
        }

        /// <summary>
        /// Renames every track whose header matches oldtname in positions 0 to mode_findeditpin,
        /// writing netnamenumber over those positions, so that two nets end up under one name.
        /// </summary>
        private void combinenets()
        {
            int esi;
            int ecx;
            int edx;

        L364:
            esi = 1;
        L365:
            if (trackdata[esi] == 65535) goto L366;
            edx = esi;
            ecx = 0;
        L390:
            if (ecx > mode_findeditpin) goto L391;
            if (oldtname[ecx] != trackdata[edx]) goto L73;
            edx++;
            ecx++;
            goto L390;

        L391:
            edx = esi;
            ecx = 0;
        L76:
            if (ecx > mode_findeditpin) goto L73;
            trackdata[edx] = netnamenumber[ecx];
            edx++;
            ecx++;
            goto L76;


        // Skips the header and two points before the first terminator test, so each track is
        // expected to hold at least two points.
        L73:
            esi = esi + 16 + 9;
        L47:
            esi = esi + 9;
            if (trackdata[esi] != reset0) goto L47;
            esi = esi + 1;
            goto L365;
        L366: ;
        }

        /// <summary>
        /// Uses the point at trackmaxadd as the origin for later block or rotate steps.
        /// </summary>
        private void settrackoriginxy()
        {
            originx = trackdata[trackmaxadd];
            originy = trackdata[trackmaxadd + 1];
        }

        /// <summary>
        /// Builds statusbar2str from the selected track's net name and, if the point at trackmaxadd
        /// is connected, the symbol type, reference number and pin it connects to.
        /// </summary>
        private void trackinfo()
        {
            string tempstring;
            int ebx, edx;
            // startoftrack gives the first point, so the 16-word name header sits just before it.
            ebx = startoftrack(trackmaxadd) - 16;

            tempstring = "Netname=";

            edx = 1;
        L173:
            if (edx <= 16)
            {
                // Space characters are dropped, so the padded name shows without trailing blanks.
                if ((ushort)trackdata[ebx] != 0x20) tempstring += ((char)trackdata[ebx]).ToString();
                ebx++;
                edx++;
                goto L173;
            }
            
            tempstring += " ";

            // The set8 bit in field 3 marks a connected point; without it only the name is shown.
            if ((trackdata[trackmaxadd + 3] & set8) == 0) goto L172;

        L170:
            tempstring += "Connecting to: ";

            
            // The low 8 bits of field 3 select an 8-entry slot in reftypes, read until 255.
            // Example: low byte 2 starts reading at reftypes[16].
            ebx = trackdata[trackmaxadd + 3] & 255;
            
            ebx = ebx * 8;

            while (reftypes[ebx] != 255)
            {
                tempstring += ((char)(reftypes[ebx])).ToString();
                ebx++;
            }

            // Fields 4 and 5 hold the reference number and the pin number.
            tempstring += System.Convert.ToString(trackdata[trackmaxadd + 4]);

            tempstring += " pin";

            tempstring += System.Convert.ToString(trackdata[trackmaxadd + 5]);

        L172:
        L167:
            statusbar2str = tempstring;
        }
      
        /// <summary>
        /// Returns 1 if the array chosen by rtype has room for room more words within 750000, else
        /// 0. rtype 1 is trackdata, 5 is textdata, 6 is symboldata and 7 is slibrary; any other
        /// value is fatal and returns 2.
        /// </summary>
        private int mmu(int room, int rtype)
        {
            int eax;
            int retflag = 1;
            
            if (rtype != 1) goto L53;
            eax = track65535();
            // For tracks the end marker's index plus 1 plus room must not exceed 750000; the other
            // areas add a margin of 10 instead of 1.
            eax = eax + 1 + room;
            if (eax > 750000) goto L50; // Danger.gtracksize = 750,000
            goto L4;
        L50:
            retflag = 0;
        L4:
            goto L3;
        L53:
            if (rtype != 5) goto L54;
            eax = 1;
        L55:
            if (textdata[eax] == 65535) goto L56;
            eax = eax + 6;
        L57:
            eax = textdatapast255(eax);
            goto L55;
        L56:
            eax = eax + room + 10;
            if (eax > 750000) goto L61;
            goto L62;
        L61:
            retflag = 0;
        L62:
            goto L5;
        L54:
            if (rtype != 7) goto L63;
            eax = 1;
        L64:
            if (slibrary[eax] == 65535) goto L65;
        L66:
            eax = fulldioverschem(eax);
            goto L64;



        L65:

            eax = eax + room + 10;

            if (eax <= 750000) return 1;  //gschemsize = 750,000
            return 0;

        L63:

            if (rtype != 6) goto L69;
            eax = 1;
        L75:
            if (symboldata[eax] == 65535) goto L76;
        L72:
            eax = fulldioversymbol(eax);
            goto L75;

        L76:
            eax = eax + room + 10;

            if (eax <= 750000) return 1;
            return 0; //gsymboltsize=750,000

        L69:
            MessageBox.Show("Fatal error at mmu", "MMU");
            Application.Exit();
            return 2;
        L5:
        L3:
            return retflag;
        }

        /// <summary>
        /// Returns the editor to mode 0 with the origin at (0,0) and both status lines cleared.
        /// </summary>
        private void compgonemakemode0()
        {
            mode = 0;
            originx = 0;
            originy = 0;

            statusbar1str = "";
            statusbar2str = "";

        }

        /// <summary>
        /// Removes the whole track containing the point at ebx by moving every later word down over
        /// it and rewriting the end marker.
        /// </summary>
        private void deletetrack(int ebx)
        {
            while (trackdata[ebx + 2] != reset1) ebx -= 9;
        L264:
            int edx = ebx;
            ebx -= 16;
        // Scans word by word from the first point to the first word equal to reset0, taken as the
        // terminator.
        L265:
            if (trackdata[edx] != reset0)
            {
                edx++;
                goto L265;
            }
            edx++;
        // Copies the following tracks down onto the header start. Example: a header at 1 with its
        // terminator at 35 means the data from 36 is copied to 1.
        L266:
            if (trackdata[edx] != 65535)
            {
                trackdata[ebx] = trackdata[edx];
                ebx++;
                edx++;
                goto L266;
            }
            trackdata[ebx] = 65535;

        }

        /// <summary>
        /// Shifts the field-2 values of the selected track one point toward its end, working
        /// backward from a point found relative to the terminator, and gives the point at
        /// invertstartoftrack the reset1 first-point mark.
        /// </summary>
        private void invertphaseshift()
        {
            int edx;
            int ebx = trackmaxadd;
        L63:
            if (trackdata[ebx] != reset0)
            {
                ebx += 9;
                goto L63;
            }
            // mode_movepinname is subtracted as a plain word offset from the terminator's index.
            ebx -= mode_movepinname;
        L66:
            edx = trackdata[ebx + 2];
            trackdata[ebx + 9 + 2] = edx;
            // Copying from the end backward keeps each value from being overwritten before it is
            // moved on.
            if (ebx == invertstartoftrack) goto L23;
            ebx -= 9;
            goto L66;

        L23:
            ebx = invertstartoftrack;
            trackdata[ebx + 2] = reset1;
        }

        /// <summary>
        /// Mirrors trackmaxadd within its track: point k of segscount points becomes point
        /// segscount-1-k. Example: with 5 points, index 1 becomes index 3, which is 27 words past
        /// the first point.
        /// </summary>
        private void invertmaxadd()
        {
            int eax;

            int ebx = startoftrack(trackmaxadd);
            int ecx = 0;
        L287:
            if (ebx != trackmaxadd)
            {
                ebx += 9;
                ecx++;
                goto L287;
            }

            eax = (segscount - 1 - ecx) * 9;
            ebx = startoftrack(trackmaxadd) + eax;
            trackmaxadd = ebx;

        }

        /// <summary>
        /// Finds the first point of the track holding trackmaxadd (field 2 equal to reset1) and
        /// sets the set13 bit in field 2 of the point after it.
        /// </summary>
        private void hatchtrackmaxadd()
        {
            int edx;

            int ebx = trackmaxadd;
        L283:
            if (trackdata[ebx + 2] != reset1)
            {
                ebx -= 9;
                goto L283;
            }
            edx = trackdata[ebx + 9 + 2];
            edx = edx | set13;
            trackdata[ebx + 9 + 2] = edx;
        }
        
        /// <summary>
        /// Returns 1 when (x, y) lies within the inclusive bounds minxeen2..maxxeen2 and
        /// minyeen2..maxyeen2, else 0.
        /// </summary>
        private int posonscreenq(int x,int y)
        {
            int ret = 1;
            if (x > maxxeen2) ret = 0;
            if (x < minxeen2) ret = 0;
            if (y > maxyeen2) ret = 0;
            if (y < minyeen2) ret = 0;
            return ret;
        }

        /// <summary>
        /// Steps the trailing number of complexnetname up (incdec 0) or down and stores the result
        /// padded with spaces to 16 characters; returns 0, leaving the name unchanged, when the
        /// name has no trailing digit or the result would exceed 16 characters.
        /// </summary>
        private int inccomplexnetname()
        {
            string newpart, tempstring;
            ulong numberold, tempnum;
            int strlength, maxi;

            tempstring = "";

            int i = 0;
            // Reads positions 0 to mode_findeditpin with spaces dropped, so the digits to change
            // are the last non-space characters.
            while(i <= mode_findeditpin)
            {
                if (complexnetname[i] != ' ') tempstring += complexnetname[i].ToString();
                i++;
            }

            i = tempstring.Length - 1;

            if (char0_9(tempstring[i]) == 0) return 0;


            // step one get number. This is part after any spaces in netname

            numberold = 0;
            tempnum = 1;
        L159:
            i = tempstring.Length-1;

            // Scans from the end while characters are digits; each character code masked with
            // mode_findeditpin is weighted by tempnum, which grows by 10 per step.
            while (true)
            {
                if (i < 0) break;
                if (char0_9(tempstring[i]) == 0) break;
                numberold = numberold + (ulong)((int)tempstring[i] & mode_findeditpin) * tempnum;
                i--;
                tempnum = tempnum * 10;
            }


            // step two, get str part
            i = tempstring.Length - 1;
            strlength = 0;
            // Counts the same run of trailing digits so the text before them can be kept as the
            // prefix. Example: for "A12" the run length is 2 and the prefix is "A".
            while (true)
            {
                if (i < 0) break;
                if (char0_9(tempstring[i]) == 0) break;
                strlength++;
                i--;
            }
            newpart = "";

            i = 0;
            // The prefix is rebuilt with no spaces, so any inner spaces of the old name are lost.
            while (i <= tempstring.Length - strlength - 1)
            {
                newpart += tempstring[i].ToString();
                i++;
            }


            if (incdec == 0) numberold = numberold + 1;
            else numberold = numberold - 1;




            if (numberold < 0)
            {
                return 0;   // has to be positive
            }

            string tempstring2 = System.Convert.ToString(numberold);

            // Checked before padding, so a name that grows past 16 characters is refused.
            if (tempstring2.Length + newpart.Length > 16)
            {
                return 0;  // too big
            }
            newpart += tempstring2;

            while (newpart.Length < 16) newpart += " ";

            complexnetname = newpart;

            return 1;
        }

        private void settextoriginxy()
        {
            originx = textdata[textmaxadd + 0];
            originy = textdata[textmaxadd + 1];
        }

        /// <summary>
        /// Loads the attributes of the text at textmaxadd: width from field 5, angle from the low 2
        /// bits of field 4, size from field 3, and the set11 flip bit of field 2.
        /// </summary>
        private void gettextattributes()
        {

            int ebx = textmaxadd;
            nexttextwidth = textdata[ebx + 5];
            nexttextangle = textdata[ebx + 4] & 3;
            nexttextsize = textdata[ebx + 3];
            nexttextflip = textdata[ebx + 2] & set11;
        }

        /// <summary>
        /// Shows the current text attributes in the second status line, with the angle in quarter
        /// turns converted to degrees.
        /// </summary>
        private void textinfo()
        {
            string tempstring = "";

            tempstring = tempstring + " Width=" + System.Convert.ToString(nexttextwidth) + " ";
            int tempa = nexttextangle;

            tempstring = tempstring + "Angle=" + System.Convert.ToString(tempa * 90) + " ";
            tempa = nexttextsize;
            tempstring = tempstring + "Size=" + System.Convert.ToString(tempa) + " ";
            if (nexttextflip != 0) tempstring += " Flipped";

            statusbar2str = tempstring;


        }

        /// <summary>
        /// Rotates the block a quarter turn about the origin with anticlockwiseglobaldxcx: the
        /// block corners, then every selected track point, text and symbol, each rotated point
        /// written back in place.
        /// </summary>
        private void blockanticlick(object sender, EventArgs e)
        {
            // Refuses the whole operation if any corner would leave the field; since the rotated
            // block is still a rectangle, in-range corners keep every point inside it in range.
            int ret = dummyanticlockwise();
            if (ret != 0)
            {
                MessageBox.Show("Function out of range.", "Blockmode.");
                return;
            }

            // Called before any data is changed.
            copymaintozero();
            globaldx = bstartx;
            globalcx = bstarty;
            anticlockwiseglobaldxcx();
            bstartx = globaldx;
            bstarty = globalcx;
            globaldx = bendx;
            globalcx = bendy;
            anticlockwiseglobaldxcx();
            bendx = globaldx;
            bendy = globalcx;

            int ecx = 1;
        L139:
            if (trackdata[ecx] == 65535) goto L140;
            ecx += 16;
        L141:
            if (trackdata[ecx] != reset0)
            {
                // Only points whose field 3 carries the set12 selection bit are moved, so a partly
                // selected track rotates only its selected points.
                if ((trackdata[ecx + 3] & set12) == 0) goto L142;
                globaldx = trackdata[ecx];
                globalcx = trackdata[ecx + 1];
                anticlockwiseglobaldxcx();
                trackdata[ecx] = globaldx;
                trackdata[ecx + 1] = globalcx;
                // The masks 3327 and 62208 cover complementary bits of a 16-bit word: the bits
                // under 3327 are reduced by set10 and wrapped by re-masking, while the bits under
                // 62208 pass through unchanged.
                int eax = trackdata[ecx + 3];
                int ebx = eax;
                eax = eax & 3327;
                eax -= set10;
                eax = eax & 3327;
                ebx = ebx & 62208;
                eax = eax | ebx;
                trackdata[ecx + 3] = eax;
            L142:
                ecx += 9;
                goto L141;
            }
            ecx++;
            goto L139;
        L140:
            ecx = 1;
        L143:
            if (textdata[ecx] == 65535) goto L144;
            if ((textdata[ecx + 2] & set8) == 0) goto L145;
            globaldx = textdata[ecx];
            globalcx = textdata[ecx + 1];
            anticlockwiseglobaldxcx();
            textdata[ecx] = globaldx;
            textdata[ecx + 1] = globalcx;
            // Text angle counts quarter turns modulo 4. Example: angle 0 becomes 3.
            textdata[ecx + 4] = (textdata[ecx + 4] - 1) & 3;
        L145:
            ecx += 6;
            ecx = textdatapast255(ecx);
            goto L143;
        L144:
            ecx = 1;
            while (true)
            {
                
                if (symboldata[ecx] == 65535)
                {
                    goto L1;
                }
                if ((symboldata[ecx + 2] & set8) == 0) goto L149;
                globaldx = symboldata[ecx];
                globalcx = symboldata[ecx + 1];
                anticlockwiseglobaldxcx();
                symboldata[ecx] = globaldx;
                symboldata[ecx + 1] = globalcx;
                int symbolrotate = symboldata[ecx + 2];
                int orient = symbolrotate;
                // Only the low 2 orientation bits change; the other flags are kept by the 65532
                // mask.
                orient = (orient - 1) & 3;
                symbolrotate = symbolrotate & 65532;
                orient += symbolrotate;
                symboldata[ecx + 2] = orient;

            L149:
                ecx = sioversubsymbol(ecx);
                continue; 
                
            }
            L1:
            lineuptracks();
            redraw();
        }

        /// <summary>
        /// Centres the view on the current origin.
        /// </summary>
        private void blockcurrclick(object sender, EventArgs e)
        {
            middlex = originx;
            middley = originy;
            redraw();

        }

        /// <summary>
        /// Erases every selected text, every track with at least one selected point, and every
        /// selected symbol, then tidies up and redraws.
        /// </summary>
        private void blockeraseclick(object sender, EventArgs e)
        {
            copymaintozero();
            statusbar1str = "Erasing, please wait.";
            sb1update();

            int ecx;
            int ebx;
        L257:
            ebx = 1;
        L258:
            if (textdata[ebx] == 65535) goto L259;
            if ((textdata[ebx + 2] & set8) == 0) goto L255;
            // ebx is not advanced after an erase, so the record that ends up at ebx is tested
            // next.
            erasetext(ebx);
            goto L258;
        L255:
        L256:
            ebx = ebx + 6;
            ebx = textdatapast255(ebx);
            goto L258;
        L259:
            ebx = 1;
        L260:
            if (trackdata[ebx] == 65535) goto L261;
            ecx = ebx + 16;
        L271:
            if (trackdata[ecx] != reset0)
            {
                if ((trackdata[ecx + 3] & set12) == 0) goto L272;
                // A single selected point is enough to erase the whole track; the scan then
                // re-tests the same position.
                erasetrack(ebx + 16);
                goto L260;

            L272:
                ecx = ecx + 9;
                goto L271;
            }
            ebx = ebx + 16;
        L262:
            if (trackdata[ebx] != reset0)
            {
                ebx = ebx + 9;
                goto L262;
            }
            ebx = ebx + 1;
            goto L260;
        L261:
            ebx = 1;
        L251:
            if (symboldata[ebx] == 65535) goto L252;

            if ((symboldata[ebx + 2] & set8) == 0) goto L253;
            erasesymbol(ebx);
            goto L251;

        L253:
            ebx = fulldioversymbol(ebx);
            goto L251;

        L252:
            lineuptracks();
            tidyupintlibrary();
            redraw();
            changefunction0();
        }

        /// <summary>
        /// Clockwise counterpart of blockanticlick: same range check, same order of items, with the
        /// turn direction reversed.
        /// </summary>
        private void blockclockclick(object sender, EventArgs e)
        {
            int ret = dummyclockwise();
            if(ret != 0)
            {
                MessageBox.Show("Function out of range.", "Blockmode.");
                return;
            }
            copymaintozero();
            globaldx = bstartx;
            globalcx = bstarty;
            clockwiseglobaldxcx();
            bstartx = globaldx;
            bstarty = globalcx;
            globaldx = bendx;
            globalcx = bendy;
            clockwiseglobaldxcx();
            bendx = globaldx;
            bendy = globalcx;

            int ebx = 1;
            int eax;
        L148:
            if (trackdata[ebx] == 65535) goto L149;
            ebx = ebx + 16;
        L150:
            if (trackdata[ebx] != reset0)
            {
                if ((trackdata[ebx + 3] & set12) == 0) goto L151;
                globaldx = trackdata[ebx];
                globalcx = trackdata[ebx + 1];
                clockwiseglobaldxcx();
                trackdata[ebx] = globaldx;
                trackdata[ebx + 1] = globalcx;
                eax = trackdata[ebx + 3];
                int ebp = eax;
                eax = eax & 3327;
                // Adds set10 instead of subtracting it, wrapping under the same complementary
                // masks.
                eax += set10;
                eax = eax & 3327;
                ebp = ebp & 62208;
                eax = eax | ebp;
                trackdata[ebx + 3] = eax;
            L151:
                ebx = ebx + 9;
                goto L150;
            }
            ebx++;
            goto L148;
        L149:
            ebx = 1;
        L152:
            if (textdata[ebx] == 65535) goto L153;
            if ((textdata[ebx + 2] & set8) == 0) goto L154;
            globaldx =  textdata[ebx];
            globalcx = textdata[ebx + 1];
            clockwiseglobaldxcx();
            textdata[ebx] = globaldx;
            textdata[ebx + 1] = globalcx;
            // Example: angle 3 becomes 0.
            textdata[ebx + 4] = (textdata[ebx + 4] + 1) & 3;
        L154:
            ebx = ebx + 6;
            ebx = textdatapast255(ebx);
            goto L152;
        L153:
            ebx = 1;
        L155:
            if (symboldata[ebx] == 65535) goto L156;

            if ((symboldata[ebx + 2] & set8) == 0) goto L157;
            globaldx = symboldata[ebx];
            globalcx = symboldata[ebx + 1];
            clockwiseglobaldxcx();
            symboldata[ebx] = globaldx;
            symboldata[ebx + 1] = globalcx;
            eax = symboldata[ebx + 2];
            int temp;
            temp = eax;
            temp = (temp + 1) & 3;
            eax = eax & 65532;
            temp += eax;
            symboldata[ebx + 2] = temp;

        L157:
            ebx = sioversubsymbol(ebx);
            goto L155;
        L156:
            lineuptracks();
            redraw();







        }

        /// <summary>
        /// Only sets the mode and prompt; the next left click, in the blockmodeorigin mode, places
        /// the origin.
        /// </summary>
        private void blockorgclick(object sender, EventArgs e)
        {
            statusbar1str = "Move cursor to position for block origin then click left mouse button.";
            mode = mode_blockmodeorigin;
            sb1update();
        }


        /// <summary>
        /// Prints via pd_PrintPage after asking for a printer, a resolution, a paper choice and
        /// orientation.
        /// </summary>
        private void blockprintclick(object sender, EventArgs e)
        {
            MessageBox.Show("Advice: if printing a sheet make block close to it or sheet will be clipped.");

            PrintDocument pd = new PrintDocument();

            PrintDialog printDialog = new PrintDialog();

            string tempstr;


            tempstr = printDialog.ShowDialog().ToString();

            if (tempstr != "OK") return;

            pd.PrinterSettings = printDialog.PrinterSettings;

            Form46 f46 = new Form46();

            // The resolution combo lists the printer's resolutions in order, so its selected index
            // maps straight back into PrinterResolutions.
            PrinterResolution thisreso = pd.PrinterSettings.PrinterResolutions[0];

            for(int i = 0;i < pd.PrinterSettings.PrinterResolutions.Count;i++)
            {
                thisreso = pd.PrinterSettings.PrinterResolutions[i];
                f46.comboBox1.Items.Add(thisreso);
                f46.comboBox1.SelectedIndex = 0;
            }

            // Index 0 means scale to fit A4; indexes 1 to 6 are A1 to A6, and the index is stored
            // as printscaletoa4page.
            f46.comboBox2.Items.Add("Just scale to fit A4 paper");
            f46.comboBox2.Items.Add("A1");
            f46.comboBox2.Items.Add("A2");
            f46.comboBox2.Items.Add("A3");
            f46.comboBox2.Items.Add("A4");
            f46.comboBox2.Items.Add("A5");
            f46.comboBox2.Items.Add("A6");
            f46.comboBox2.SelectedIndex = 0;

            f46.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            
            f46.ShowDialog();

            // The resolution is applied before the dialog result is checked, so it is set even if
            // the dialog is cancelled.
            pd.DefaultPageSettings.PrinterResolution = pd.PrinterSettings.PrinterResolutions[f46.comboBox1.SelectedIndex];
            if (f46.DialogResult != DialogResult.OK) return;




            printscaletoa4page = f46.comboBox2.SelectedIndex;


            printlandscapeq = 0;

            if (f46.checkBox1.Checked == true) printlandscapeq = 1;


            if (printlandscapeq != 0)
                pd.DefaultPageSettings.Landscape = true;
            else
                pd.DefaultPageSettings.Landscape = false;

            // pd_PrintPage does the drawing; Print raises PrintPage for each page.
            pd.PrintPage += new PrintPageEventHandler(pd_PrintPage);



             

            pd.Print();





        }
        /// <summary>
        /// Enters repeat mode; the next left click gives the position to repeat the block at.
        /// </summary>
        private void blockrepeatclick(object sender, EventArgs e)
        {
            mode = mode_blockmoderepeat;
            statusbar1str = "Move cursor to position for repeat then click left mouse button.";
            sb1update();

        }


        /// <summary>
        /// Enters shift mode; the next left click gives the target position for shiftblock.
        /// </summary>
        private void blockshiftclick(object sender, EventArgs e)
        {
            mode = mode_blockmodeshift;
            statusbar1str = "Move cursor to position to block shift to then click left mouse button.";
            sb1update();
        }

        /// <summary>
        /// Returns 0 if all four block corners stay on the field after an anticlockwise turn, else
        /// 1, leaving globaldx and globalcx overwritten.
        /// </summary>
        private int dummyanticlockwise()
        {
            int ret = 1;
            globaldx = bstartx;
            globalcx = bstarty;
            anticlockwiseglobaldxcx();
            if (globaldxcxonfieldq() != 0) goto L1;
            
            goto L0;
        L1:
            globaldx = bstartx;
            globalcx = bendy;
            anticlockwiseglobaldxcx();
            if (globaldxcxonfieldq() != 0) goto L2;
            goto L0;
        L2:
            globaldx = bendx;
            globalcx = bstarty;
            anticlockwiseglobaldxcx();
            if (globaldxcxonfieldq() != 0) goto L3;
            goto L0;
        L3:
            globaldx = bendx;
            globalcx = bendy;
            anticlockwiseglobaldxcx();
            if (globaldxcxonfieldq() != 0) goto L4;
            goto L0;
        L4:
            ret = 0;

        L0:
            return ret;
        }

        /// <summary>
        /// Anticlockwise quarter turn of (globaldx, globalcx) about (originx, originy): new y = -(x
        /// - originx) + originy and new x = (y - originy) + originx. Example: with the origin at
        /// (0,0), (10,0) becomes (0,-10).
        /// </summary>
        private void anticlockwiseglobaldxcx()
        {
            int eax = globaldx;
            eax -= originx;
            eax = -eax;
            eax += originy;
            // The new y is held in ebx because globalcx is still needed to compute the new x.
            int ebx = eax;
            eax = globalcx;
            globalcx = ebx;
            eax -= originy;
            eax += originx;
            globaldx = eax;


        }

        /// <summary>
        /// Clockwise counterpart of dummyanticlockwise.
        /// </summary>
        private int dummyclockwise()
        {
            int ret = 1;
            globaldx = bstartx;
            globalcx = bstarty;
            clockwiseglobaldxcx();
            if (globaldxcxonfieldq() != 0) goto L1;
            
            goto L0;
        L1:
            globaldx = bstartx;
            globalcx = bendy;
            clockwiseglobaldxcx();
            if (globaldxcxonfieldq() != 0) goto L2;
            goto L0;
        L2:
            globaldx = bendx;
            globalcx = bstarty;
            clockwiseglobaldxcx();
            if (globaldxcxonfieldq() != 0) goto L3;
            goto L0;
        L3:
            globaldx = bendx;
            globalcx = bendy;
            clockwiseglobaldxcx();
            if (globaldxcxonfieldq() != 0) goto L4;
            goto L0;
        L4:
            ret = 0;

        L0:
            return ret;
        }

        /// <summary>
        /// Clockwise quarter turn, the inverse of anticlockwiseglobaldxcx: new y = (x - originx) +
        /// originy and new x = -(y - originy) + originx. Example: with the origin at (0,0), (0,-10)
        /// goes back to (10,0).
        /// </summary>
        private void clockwiseglobaldxcx()
        {
            int eax = globaldx;
            eax -= originx;
            eax += originy;
            int ebx = eax;
            eax = globalcx;
            globalcx = ebx;
            eax -= originy;
            eax = -eax;
            eax += originx;
            globaldx = eax;

        }

        /// <summary>
        /// Returns 1 only when both coordinates lie within LOWERLIMIT..UPPERLIMIT inclusive.
        /// </summary>
        private int globaldxcxonfieldq()
        {
            int ret = 0;
            if (globalcx >= LOWERLIMIT)
            {
                if (globalcx <= UPPERLIMIT)
                {
                    if (globaldx >= LOWERLIMIT)
                    {
                        if (globaldx <= UPPERLIMIT)
                        {
                            ret = 1;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Clears all selections, then flags each item whose reference point dxcxinsideboxq
        /// accepts: track points one by one with set12 in field 3, and texts and symbols with set8
        /// in field 2.
        /// </summary>
        private void selectitems()
        {
            deselectitems();

            int ebx = 1;
        L123:
            if (trackdata[ebx] == 65535) goto L124;
            ebx = ebx + 16;
        L125:
            if (trackdata[ebx] != reset0)
            {
                if (dxcxinsideboxq(trackdata[ebx], trackdata[ebx + 1]) == 0) goto L1;
                trackdata[ebx + 3] = trackdata[ebx + 3] | set12;
            L1:
                ebx = ebx + 9;
                goto L125;
            }
            ebx++;
            goto L123;
        L124:
            ebx = 1;
        L151:
            if (textdata[ebx] == 65535) goto L152;
            if (dxcxinsideboxq(textdata[ebx], textdata[ebx + 1]) == 0) goto L153;
            textdata[ebx + 2] = textdata[ebx + 2] | set8;
        L153:
            ebx = ebx + 6;
            ebx = textdatapast255(ebx);
            goto L151;
        L152:
            ebx = 1;
        L155:
            if (symboldata[ebx] == 65535) goto L156;

            if (dxcxinsideboxq(symboldata[ebx], symboldata[ebx + 1]) == 0) goto L157;
            symboldata[ebx + 2] = symboldata[ebx + 2] | set8;

        L157:
            ebx = sioversubsymbol(ebx);
            goto L155;
        L156: ;
        }

        /// <summary>
        /// Clears the selection bits that selectitems sets, using the reset12 and reset8 masks,
        /// across all tracks, texts and symbols.
        /// </summary>
        private void deselectitems()
        {
            // tracks
            int ebx = 1;
        L164:
            if (trackdata[ebx] == 65535) goto L165;
            ebx = ebx + 16;

        L167:
            if (trackdata[ebx] != reset0)
            {
                trackdata[ebx + 3] = trackdata[ebx + 3] & reset12;

                ebx = ebx + 9;
                goto L167;
            }
            ebx++;
            goto L164;
        L165:
        
            // texts
            ebx = 1;
        L179:
            if (textdata[ebx] == 65535) goto L180;

            textdata[ebx + 2] = textdata[ebx + 2] & reset8;
            ebx = ebx + 6;
            ebx = textdatapast255(ebx);
            goto L179;
        L180:
        
            // symbols
            ebx = 1;
        L183:
            if (symboldata[ebx] == 65535) goto L184;

            symboldata[ebx + 2] = symboldata[ebx + 2] & reset8;
            ebx = sioversubsymbol(ebx);
            goto L183;
        L184: ;
        }

        /// <summary>
        /// Moves every selected item, the origin and the block corners by the distance from the
        /// origin to (tracksx, tracksy); returns 1 and changes nothing if dummyshiftok reports out
        /// of range.
        /// </summary>
        private int shiftblock(int tracksx, int tracksy)
        {
            int ebx;
            int ret = 0;

            
            // Example: with the origin at (100,50) and the target at (130,40), the offset is
            // (30,-10).
            blockshiftx = tracksx - originx;
            blockshifty = tracksy - originy;

            if (dummyshiftok() != 0)
            {
                MessageBox.Show("Function out of range.","Blockmode");
                ret = 1;
            }
            else
            {
                // The origin moves too, so it keeps the same position relative to the shifted
                // block.
                originx = originx + blockshiftx;
                originy = originy + blockshifty;
                ebx = 1;
            L125:
                if (trackdata[ebx] == 65535) goto L126;
                ebx = ebx + 16;
            L127:
                if (trackdata[ebx] != reset0)
                {
                    if ((trackdata[ebx + 3] & set12) == 0) goto L1;
                    trackdata[ebx] = trackdata[ebx] + blockshiftx;
                    trackdata[ebx + 1] = trackdata[ebx + 1] + blockshifty;
                L1:
                    ebx = ebx + 9;
                    goto L127;
                }
                ebx++;
                goto L125;
            L126:
                ebx = 1;
            L158:
                if (textdata[ebx] == 65535) goto L159;
                if ((textdata[ebx + 2] & set8) == 0) goto L160;
                textdata[ebx] = textdata[ebx] + blockshiftx;
                textdata[ebx + 1] = textdata[ebx + 1] + blockshifty;
            L160:
                ebx = ebx + 6;
                ebx = textdatapast255(ebx);

                goto L158;

            L159:
                ebx = 1;
            L162:
                if (symboldata[ebx] == 65535) goto L163;

                if ((symboldata[ebx + 2] & set8) == 0) goto L164;
                symboldata[ebx] = symboldata[ebx] + blockshiftx;
                symboldata[ebx + 1] = symboldata[ebx + 1] + blockshifty;

            // This loop steps through symbols with dioversubsymbol, where the other block loops
            // use sioversubsymbol.
            L164:
                ebx = dioversubsymbol(ebx);
                goto L162;
            L163:
                lineuptracks();

                // The block corners move last, after lineuptracks, so the block box stays around
                // the moved items.
                bstartx = bstartx + blockshiftx;
                bendx = bendx + blockshiftx;
                bstarty = bstarty + blockshifty;
                bendy = bendy + blockshifty;
            }




            return ret;
        }
    }
}

/*
 * Works on flat integer arrays of tracks, placed symbols and library shapes. Each track is a
 * 16-character net name followed by 9-int segments ended by reset0, and the whole list ends with
 * 65535. Net contiguity is checked by copying one net's tracks into complextrackdata, merging any
 * two that touch on a common layer until none do, and counting the pieces left. Pad widths are
 * found by following a segment's reference to its symbol, then the footprint name, then the
 * library pin records. Short autorouting keeps picking the closest qualifying pad pair, and swap
 * autoplacement exchanges same-footprint symbols, keeping a swap only when total net length drops.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
namespace britefen
{
	public partial class Form1 : Form
	{

      /// <summary>
      /// Scratch buffer where mergetracks builds the rebuilt track list before copying it back into
      /// complextrackdata; same layout as trackdata, indexed from 1.
      /// </summary>
      private int [] tdata;
		/// <summary>
		/// Working copy of only one net's tracks, filled by addallwiththisnetname and shrunk by
		/// merging; the net is contiguous when one track remains.
		/// </summary>
		private int[]complextrackdata;
		/// <summary>
		/// Drive value read from the second registry subkey in readregistry; left unchanged if that
		/// read throws.
		/// </summary>
		private string demostring;
		/// <summary>
		/// middlex and middley hold x and y of the first segment of the track that netscontiguous
		/// reports as split, set before the view moves there.
		/// </summary>
		private int middlex;
		private int middley;
		/// <summary>
		/// Fallback width that getsizeofpad returns when the matching pin record gives a width of
		/// 0.
		/// </summary>
		private int AUTOROUTEWIDTH;
		/// <summary>
		/// Offset from the start of a library component record in slibrary to its 255-terminated
		/// name.
		/// </summary>
		private int schdefdatawidth;
      /// <summary>
      /// Searches from segment si to the end of its track, in 9-int steps, for another set8 segment
      /// with the same x, y, +4, +5 and low byte of +3 as si. Returns that segment's index, or 0
      /// when the track's reset0 terminator comes first.
      /// </summary>
      private int dupexy(int si)
      {
         int ei = si;
         int res;
         while (true)
         {
            if (trackdata[ei] == reset0)
            {
               res = 0;
               break;
            }
            // The start segment is skipped so that si never matches itself.
            if (ei == si)
            {
            }
            else
            {
              if ((trackdata[si + 3] & set8) != 0)
               {
                  if ((trackdata[ei + 3] & set8) != 0)
                  {
                     if (trackdata[si + 0] == trackdata[ei + 0])
                     {
                        if (trackdata[si + 1] == trackdata[ei + 1])
                        {
                           if (trackdata[si + 4] == trackdata[ei + 4])
                           {
                              if (trackdata[si + 5] == trackdata[ei + 5])
                              {
                                 if ((trackdata[si + 3] & 0xff) == (trackdata[ei + 3] & 0xff))
                                 {
                                    res = ei;
                                    break;
                                 }
                              }
                           }
                        }
                     }
                  }
               }
            }
            ei += 9;    
         }
         return res;
      }
      /// <summary>
      /// Same scan as dupexy, except that the last test compares the low byte of si's +3 word with
      /// the low byte of the candidate's +5 word.
      /// </summary>
      private int OLDdupexy2(int si)
      {
         int ei = si;
         int res;
         while (true)
         {
            if (trackdata[ei] == reset0)
            {
               res = 0;
               break;
            }
            if (ei == si)
            {
            }
            else
            {
               if ((trackdata[si + 3] & set8) != 0)
               {
                  if ((trackdata[ei + 3] & set8) != 0)
                  {
                     if (trackdata[si + 0] == trackdata[ei + 0])
                     {
                        if (trackdata[si + 1] == trackdata[ei + 1])
                        {
                           if (trackdata[si + 4] == trackdata[ei + 4])
                           {
                              if (trackdata[si + 5] == trackdata[ei + 5])
                              {
                                 if ((trackdata[si + 3] & 0xff) == (trackdata[ei + 5] & 0xff))
                                 {
                                    res = ei;
                                    break;
                                 }
                              }
                           }
                        }
                     }
                  }
               }
            }
            ei += 9;    
         }
         return res;
      }
      /// <summary>
      /// Compares si only with the next set8 segment of the same track, not with every later one.
      /// Returns 0 if si lacks set8, if no later set8 segment comes before reset0, or if that one
      /// segment differs in x, y, +4, +5 or the low byte of +3.
      /// </summary>
      private int dupexy2(int si)
      {
         if ((trackdata[si + 3] & set8) == 0) return 0;
         // Because the search starts one segment on, a segment that is the last of its track
         // returns 0 at once.
         int ei = si + 9;
         if (trackdata[ei] == reset0) return 0;
         while (true)
         {
            if ((trackdata[ei + 3] & set8) !=0) break;
            ei += 9;
            if (trackdata[ei] == reset0) return 0;
         }
         if (trackdata[si + 0] == trackdata[ei + 0])
         {
            if (trackdata[si + 1] == trackdata[ei + 1])
            {
               if (trackdata[si + 4] == trackdata[ei + 4])
               {
                  if (trackdata[si + 5] == trackdata[ei + 5])
                  {
                     if ((trackdata[si + 3] & 0xff) == (trackdata[ei + 3] & 0xff))
                     {
                        return ei;
                     }
                  }
               }
            }
         }
         return 0;
      }

      /// <summary>
      /// Finds the pad width where a track segment ends on a pin. The segment's +4 and the low byte
      /// of +3 pick the placed symbol (by its +7 and +8), and the symbol's name picks the library
      /// component. The segment's +5 then picks the pin shape record by its +6 field, and the pin
      /// coordinate record at the same x,y gives the width. Any lookup that reaches a 65535 end
      /// marker returns 0.
      /// </summary>
      private int getsizeofpad(int trackaddress)
      {
         int ti = 0;
         int t = 0;
         int td=0;
         ti = trackdata[trackaddress + 5];
         t = trackdata[trackaddress + 3] & 0xff;
         td = trackdata[trackaddress + 4]; 
         int di = 1;
         while (true)
         {
            if (symboldata[di] == 65535)
            {
               return 0;
            }
           if (symboldata[di + 7] == td)
           {
               if (symboldata[di + 8] == t)
               {
                  break;
               }
           }

            di = fulldioversymbol(di);
         }
         int si, n;
         string footprint = "";
         // The 255-terminated footprint name starts 12 ints into the symbol record.
         di += 12;
         while (true)
         {
            if (symboldata[di] == 255)
            {
               si = di;
               break;
            }
            footprint += (Convert.ToChar( symboldata[di])).ToString();
            di += 1;
         }
         //footprint ok now find in schem
         di = 1;
         while (true)
         {
            if (slibrary[di] == 65535)
            {
               return 0;
            }
            //get name of lib object
            string compname = "";
            si = di;
            // Names are compared exactly, so any difference in case or padding means the component
            // is not found and 0 is returned.
            si = di + schdefdatawidth;
            while (true)
            {
               if (slibrary[si] == 255)
               {
                  break;
               }
                compname += (Convert.ToChar(slibrary[si]).ToString());
                si += 1;
            }
            if (footprint == compname)
            {
               goto foundcomp1;
            }
            di = fulldioverschem(di);
         }

      foundcomp1:
         ;
         si = di;
         si += schdefdatawidth;
         // Steps over the component name to the attribute groups; each group is read in 4-int
         // steps up to a reset0 word, and the groups end at 65535.
         si = slibrarypast255(si);
         //skip attribs
         while (true)
         {
            if (slibrary[si] == 65535)
            {
               goto attribskipped3;
            }
            while (true)
            {
               if (slibrary[si] == reset0)
               {
                  si += 1;
                  break;
               }
               si += 4;
            }
         }
      attribskipped3:
         ;
         si++; //skip end mark
         //skip outer shape
         while (true)
         {
            if (slibrary[si] == 65535)
            {
               break;
            }
				si += 6;
            si = slibrarypast255(si);
         }
         // After the outer shape's end mark, n keeps the start of the pin coordinate array (6 ints
         // per record) so that it can be searched once the pin's shape record is known.
         si++;
         //get to pin array (n)
         n = si;
         while (true)
         {
            if (slibrary[si] == 65535)
            {
               break;
            }
            si += 6;
         }
         // Skips that array's end mark; pin shape records follow, each 10 ints and a
         // 255-terminated name, matched on their +6 pin number.
         si++;
         //now look for pin number in array n
         while (true)
         {
            if (slibrary[si] == 65535)
            {
               return 0;
            }
            if (slibrary[si + 6] == ti) goto foundpin4;
            si += 10;
            si = slibrarypast255(si);
         }

      foundpin4:
         ;
         //si=address of shape record
         //n=address of pin coordinate record
         while (true)
         {
            // The pin coordinate record wanted is the one whose x,y equal the shape record's first
            // two words; if none matches, 0 is returned.
            if (slibrary[n] == 65535)
            {
               return 0;
            }
            if (slibrary[n] == slibrary[si])
            {
               if (slibrary[n + 1] == slibrary[si + 1])
               {
                  goto outof;
               }
            }
            n += 6;
         }
      outof:
         ;
         int gglob=slibrary[n+4];
         int ff=slibrary[n+5];
         // The smaller of the two widths wins, and 0 means the default is used: 30 and 20 give 20,
         // while 0 and 40 give 0 and so AUTOROUTEWIDTH.
         if (gglob>ff) gglob=ff;
         if (gglob==0) gglob=AUTOROUTEWIDTH;
         return gglob;
      }

      /// <summary>
      /// Tries a 45-degree run from (routex, routey) toward (finalx, finaly), stepping x and y
      /// together by one. It stops when either coordinate reaches its target or
      /// zz_POSFREEFOR_RTRACKX reports a cell not free. If at least one step was free, it moves the
      /// route point, adds the segment with ROUTEADDSEG_2 and returns 1; otherwise it returns 0 and
      /// changes nothing.
      /// </summary>
      private int xyroutexy()
      {
         int res;
         int zx = 0;
         int zy = 0;
         int xinc, yinc;
         int linefound = 0;
         xinc = -1;
         if (finalx > routex) xinc = 1;
         yinc = -1;
         if (finaly > routey) yinc = 1;
         zx = routex;
         zy = routey;
         while (true)
         {
            if (zx == finalx) break;
            if (zy == finaly) break;
            zx += xinc;
            zy += yinc;
            // The cell tested is the one just stepped to, so the start cell itself is never
            // tested.
            if (zz_POSFREEFOR_RTRACKX(0, zy, zx) == 0)
            {
               break;
            }
            linefound = 1;

         }
         if (linefound == 1)
         {
            // The end is taken one step back from where the loop stopped: from (10,10) toward
            // (20,4), a free (11,9) and a blocked (12,8) give (11,9). When the loop stops because
            // a coordinate reached its target, the step back lands one cell short of the last free
            // cell.
            routey = zy - yinc;
            routex = zx - xinc;
            ROUTEADDSEG_2();
            return 1;
         }
         res = 0;
         return res;
      }
      /// <summary>
      /// Extends the route horizontally toward finalx on whichever of layers 1 and 2 has the longer
      /// free run from routex, then adds that segment. It does nothing with a single autoroute
      /// layer, or unless startlayer or endlayer is 128, and it returns 0 on every path, including
      /// after adding a segment.
      /// </summary>
      private int xxroutexx()
      {
         int zx = 0;
         int zy = 0;
         int xinc;
         int z1 = 0;
         int z2 = 0;
         if (NO_AUTOROUTELAYERS == 1) return 0;
         if (startlayer != 128)
         {
            if (endlayer == 128)
            {
            }
            else return 0;
         }
         zx = routex;
         zy = routey;
         xinc = -1;
         if (finalx > routex) xinc = 1;
         //way1 on layer 1
         int countfree1 = 0;
         layer = 1;
         while (true)
         {
            if (zx == finalx) break;
            // Unlike in xyroutexy, the starting x is tested first, so a blocked start cell gives a
            // count of 0 on that layer.
            if (zz_POSFREEFOR_RTRACKX(0, zy, zx)==0)
            {
               break;
            }
            countfree1++;
            // z1 is the last free x reached: with routex 5 heading toward 10 and cells 5 to 7
            // free, countfree1 is 3 and z1 is 7.
            z1 = zx;
            zx += xinc;
         }
         int countfree2 = 0;
         // layer is a shared field read by the free test, and it is left at 2 when neither layer
         // has room.
         layer = 2;
         zx = routex;
         while (true)
         {
            if (zx == finalx) break;
            if (zz_POSFREEFOR_RTRACKX(0, zy, zx) == 0)
            {
               break;
            }
            countfree2++;
            z2 = zx;
            zx += xinc;
         }
         if ((countfree1 == 0) && (countfree2 == 0)) return 0;
         // Ties go to layer 2, so counts of 4 and 4 route on layer 2.
         if(countfree1>countfree2) 
         {
            layer = 1;
            routex = z1;
         }
         else
         {
            layer = 2;
            routex = z2;
         }
         ROUTEADDSEG_2();
         return 0;
      }
      /// <summary>
      /// Vertical counterpart of xxroutexx, with the same layer-count and 128 gates. It counts free
      /// cells along y from routey toward finaly at a fixed routex on layers 1 and 2, moves routey
      /// to the end of the longer run with ties going to layer 2, and always returns 0.
      /// </summary>
      private int yyrouteyy()
      {
         int zx = 0;
         int zy = 0;
         int yinc;
         int z1 = 0;
         int z2 = 0;
         if (NO_AUTOROUTELAYERS == 1) return 0;
         if (startlayer != 128)
         {
            if (endlayer == 128)
            {
            }
            else return 0;
         }
         zx = routex;
         zy = routey;
         yinc = -1;
         if (finaly > routey) yinc = 1;
         //way1 on layer 1
         int countfree1 = 0;
         layer = 1;
         while (true)
         {
            if (zy == finaly) break;
            if (zz_POSFREEFOR_RTRACKX(0, zy, zx) == 0)
            {
               break;
            }
            countfree1++;
            z1 = zy;
            zy += yinc;
         }
         int countfree2 = 0;
         layer = 2;
         zy = routey;
         while (true)
         {
            if (zy == finaly) break;
            if (zz_POSFREEFOR_RTRACKX(0, zy, zx) == 0)
            {
               break;
            }
            countfree2++;
            z2 = zy;
            zy += yinc;
         }
         if ((countfree1 == 0) && (countfree2 == 0)) return 0;
         if (countfree1 > countfree2)
         {
            layer = 1;
            routey = z1;
         }
         else
         {
            layer = 2;
            routey = z2;
         }
         ROUTEADDSEG_2();
         return 0;
      }
      /// <summary>
      /// Menu handler for short-connection autorouting. It prepares state, stops with a message
      /// when checkforlayer1_2 returns non-zero, and routes once. When AUTOROUTEPASSES is non-zero
      /// it runs a second pass between a pair of INVERTLOT calls, then redraws and reports
      /// percentrouted.
      /// </summary>
      private void autorouteshortclick(object sender, EventArgs e)
      {
         changefunction0();
         copymaintozero();
         setupresolution();
         // Route state is reset before each pass, the second pass included.
         RESET_ROUTEB3();
         if (checkforlayer1_2() == 0)
         {
         }
         else
         {
            MessageBox.Show("Insufficient autoroute layers. Increase and try again.", "Autoroute");
            return;
         }
         routeboard_2short();
         if (AUTOROUTEPASSES == 0)
         {
         }
         else
         {
            RESET_ROUTEB3();
            INVERTLOT();
            routeboard_2short();
            INVERTLOT();
         }
         adjustzoom();
         redraw();
         this.Text = "";
         MessageBox.Show("Autorouted " + Convert.ToString(percentrouted()) + "%", "Autoroute.");
      }
      /// <summary>
      /// Routes the closest candidate pad pair over and over until find_trackshort returns 0. Each
      /// routeunotrack call therefore has to leave the pair it was given no longer a candidate, or
      /// the loop does not end. The title bar shows progress after each connection.
      /// </summary>
      private void routeboard_2short()
      {
         maplib();
         while (true)
         {
            int x = find_trackshort();
            if (x == 0) return;
            sidrawaddress = x;
            routeunotrack();
            this.Text = "Left to route " + Convert.ToString(trackslefttoroute()) + " Routed " + Convert.ToString(percentrouted()) + "%";
         }
      }
      /// <summary>
      /// Scans every adjacent segment pair (si, si+9) of every track and returns the first segment
      /// of the pair with the smallest doublehypot distance, or 0 when no pair qualifies.
      /// </summary>
      private int find_trackshort()
      {
         int sz, tz;
         int si = 1;
         int besti = 1;
         int bestdiff = 65535;
         while (true)
         {
            if (trackdata[si] == 65535)
            {
               break;
            }
            si += 16;
         l0:
            if (trackdata[si + 9] == reset0)
            {
            }
            else
            {
               // A pair qualifies only if the second segment's layer byte is 0, the first segment
               // lacks set11, both carry set8, and their distance is at most 1000.
               if ((trackdata[si + 9 + 2] & 0xff) != 0)
               {
                  goto l1_2O;
               }

               if ((trackdata[si + 3] & set11) != 0)
               {
                  goto l1_2O;
               }

               if ((trackdata[si + 3] & set8) == 0)
               {
                  goto l1_2O;
               }

               if ((trackdata[si + 9 + 3] & set8) == 0)
               {
                  goto l1_2O;
               }

               sz = trackdata[si] - trackdata[si + 9];
               tz = trackdata[si + 1] - trackdata[si + 9 + 1];
               tz = doublehypot(sz, tz);
               if (tz > 1000) goto l1_2O;
               // Strict less-than keeps the earliest pair when distances are equal.
               if (tz < bestdiff)
               {
                  besti = si;
                  bestdiff = tz;
               }
            }
         l1_2O:
            si += 9;
            if (trackdata[si] != reset0) goto l0;

            // At reset0 one word is skipped to reach the next track's name, and the outer loop
            // then checks that word for the 65535 end.
            si += 1; //reset1; next track
         }
         int qq = besti;
         // If bestdiff still holds its start value, nothing qualified; accepted distances are at
         // most 1000, so a real result cannot be mistaken for it.
         if (bestdiff == 65535) qq = 0;
         return qq;
      }
      /// <summary>
      /// Finds the pad under (trackx, tracky) for a given symbol, first locating the placed symbol
      /// by reference number and type, then its library component by footprint name. Each pin
      /// coordinate record is moved from library space to board space: offset from the component
      /// origin, mirrored if the symbol is flipped, rotated by the symbol angle and shifted to the
      /// symbol's position. On a match it sets globalouterwidth and returns the record's +3 word;
      /// otherwise it returns 0, with a message box when the symbol or component is missing.
      /// </summary>
      private int getsizeofpadinner(int refnumber, int reftype, int pinnumber, int trackx, int tracky)
      {
         int si;
         string footprint = "";
         si = 1;
         while (true)
         {
            if (symboldata[si] == 65535)
            {
               break;
            }
            // These position fields are overwritten for every symbol scanned, so after the loop
            // they hold the matched symbol's values, which the pin transform below uses.
            SYMBOLSTARTX = symboldata[si];
            SYMBOLSTARTY = symboldata[si + 1];
            SYMBOLANGLE = symboldata[si + 10];
            SYMBOLFLIPPEDq = 0;
            // set11 in the +2 word marks a flipped symbol.
            if ((symboldata[si + 2] & set11) != 0) SYMBOLFLIPPEDq = 1;

            if ((symboldata[si + 7] == refnumber))
            {
               if (symboldata[si + 8] == reftype)
               {
                  footprint = "";
                  si += 12;
                  while (true)
                  {
                     if (symboldata[si] == 255)
                     {
                        goto outofut;
                     }
                     footprint += (Convert.ToChar(symboldata[si])).ToString();
                     si += 1;
                  }
               }
            }
            si = fulldioversymbol(si);
         }
         MessageBox.Show("Fatal error at getsizeofpadinner");
         return 0;
      outofut:
         ;
         //footprint ok now find in schem
         si = 1;
         while (true)
         {
            if (slibrary[si] == 65535)
            {
               MessageBox.Show("Fatal error at getsizeofpadinner2");
               return 0;
            }
            // SCHEMSTARTX and SCHEMSTARTy likewise end up holding the matched component's origin.
            SCHEMSTARTX = slibrary[si];
            SCHEMSTARTy = slibrary[si + 1];
            int qi = si;
            qi = si + schdefdatawidth;
            //get name of lib object
            string compname = "";
            while (true)
            {
               if (slibrary[qi] == 255)
               {
                  break;
               }
                compname += (Convert.ToChar(slibrary[qi]).ToString());
                qi += 1;
            }

            if (footprint == compname)
            {
               goto foundcomp1;
            }
            si = fulldioverschem(si);
         }

      foundcomp1:
         ;
         si += schdefdatawidth;
         while (true)
         {
            if (slibrary[si] == 255) break;
            si += 1;
         }
         si += 1;
         //skip attribs

         while (true)
         {
            if (slibrary[si] == 65535)
            {
               goto attribskipped3;
            }
            while (true)
            {
               if (slibrary[si] == reset0)
               {
                  si += 1;
                  break;
               }
               si += 4;
            }
         }
      attribskipped3:
         ;

         //skip outer shape
         si++; //skip end mark

         while (true)
         {
            if (slibrary[si] == 65535)
            {
               break;
            }
				si += 6;
            si = slibrarypast255(si);
         }
         si++;
         while (true)
         {
            if (slibrary[si] == 65535)
            {
               goto nosuchpin;
            }
            // The transformed point must equal the track point exactly; there is no tolerance.
            tx1 = slibrary[si] - SCHEMSTARTX;
            ty1 = slibrary[si + 1] - SCHEMSTARTy;
            tx1 = NEGDXIFSFLIPPED(tx1);
            //rotate
            angle = SYMBOLANGLE;
            orgx = 0;
            orgy = 0;
            textcharrotatetx1ty1(angle);
            tx1 += SYMBOLSTARTX;
            ty1 += SYMBOLSTARTY;
            if ((tx1 == trackx) && (ty1 == tracky))
            {
               goto gotpad5;
            }
            si += 6;
         }
      nosuchpin:
         ;
return 0;

	gotpad5:
         ;
         int pp = slibrary[si + 4];
         int kl = slibrary[si + 5];
         // Values up to 2 in +4 are used as they are, and larger ones are replaced by +5: 1 stays
         // 1, while 5 with +5 equal to 40 gives 40.
         if (pp > 2) pp = kl;
         globalouterwidth = pp;
         return slibrary[si + 3];
      }

      /// <summary>
      /// Menu handler that looks for a net split into pieces. For each track it gathers every track
      /// with that net name into complextrackdata, merges the ones that touch, and counts what is
      /// left. On the first net with more than one piece it warns, selects a track of that net and
      /// redraws in mode 3; otherwise it reports that no split was found.
      /// </summary>
      private void netscontiguous(object sender, EventArgs e)
      {
         int tu = 1;
         complextrackdata[1] = 65535;
         tdata[1] = 65535;
         // Clears the first 1000 words of both scratch buffers, which also overwrites the 65535
         // markers just written; addallwiththisnetname writes a fresh end marker before either
         // buffer is read.
         for (int i = 0; i < 1000; i++)
         {
            tdata[i] = 0;
            complextrackdata[i] = 0;
         }
         while (true)
         {
            if (trackdata[tu] == 65535)
            {
               break;
            }
            string stemp = "";
            for (int i = 0; i < 16; i++)
            {
               stemp += (Convert.ToChar(trackdata[tu])).ToString();
               tu += 1;//skip netname
            }
            // A net with several tracks is rebuilt and checked again for each of them, with the
            // same result each time.
            addallwiththisnetname(stemp);
            shrinkcomplextrackdata();
            int si = 1;
            int count = 0;
            while (true)
            {
               if (complextrackdata[si] == 65535) break;
               count += 1;
               si += 16;
               while (true)
               {
                  if (complextrackdata[si] == reset0) break;
                  si += 9;
               }
               si += 1;
            }
            if (count > 1)
            {
               trackmaxadd = 1;
               stemp = "";
               for (int i = 0; i < 16; i++)
                  stemp += (Convert.ToChar(complextrackdata[1 + i])).ToString();
               tu = 1;
               while (true)
               {
                  if (trackdata[tu] == 65535) break;
                  string stemp2 = "";
                  for (int i = 0; i < 16; i++)
                     stemp2 += (Convert.ToChar(trackdata[tu + i])).ToString();
                  tu += 16;
                  // Overwritten on each match, so the last matching track wins; it starts at 1 in
                  // case nothing matches.
                  if (stemp == stemp2) trackmaxadd = tu;
                  while (true)
                  {
                     if (trackdata[tu] == reset0) break;
                     tu += 9;
                  }
                  tu += 1;
               }
               MessageBox.Show("You are using split nets, this is not recommended.\nThe integrity check shows these as errors\nJust run the track back along itself.\n To recover click on extra functions then forward annotate to realign with schematic.\n Split track discontnuity netname=" + stemp + " Net is split into " + Convert.ToString(count) + " parts");
               middlex = trackdata[trackmaxadd];
               middley = trackdata[trackmaxadd + 1];
               gettrackattributes();
               trackinfo();
               hatchtrackmaxadd();
               settrackoriginxy();
               mode = 3;
               redraw();
               return;
            }
            // No split here, so this track's segments and its reset0 word are skipped to reach the
            // next name.
            while (true)
            {
               if (trackdata[tu] == reset0) break;
               tu += 9;
            }
            tu += 1;
         }
         MessageBox.Show("No split track track discontnuity found");
      }
      /// <summary>
      /// Merges tracks in complextrackdata until no two touch. Every ordered pair (si, di) of
      /// distinct tracks is tested with comparesiditrack, and each merge rewrites the buffer, after
      /// which the scan starts again from the first track. It finishes when si walks past the last
      /// track with no merge pending, leaving one track per connected piece.
      /// </summary>
      private void shrinkcomplextrackdata()
      {
         int rez = 0;
         int si = 1;
         int u = 0;
      loopdd:
         ;
         {
            int di = 1;
            while (true)
            {
               if (complextrackdata[di] == 65535)
               {
                  break;
               }
               // u marks that mergetracks rewrote the buffer, so the old si and di offsets no
               // longer point at track starts, and both go back to 1.
               if (u == 1)
               {
                  di = 1;
                  u = 0;
                  si = 1;
               }
               if (di == si)
               {
               }
               else
               {
                  rez = comparesiditrack(si, di);
                  if (rez == 1)
                  {
                     mergetracks(si, di);
                     u = 1;
                  }
               }
               // di is still advanced over the rewritten buffer before the reset takes effect on
               // the next pass; if that reaches the end, u stays set and the reset happens when
               // loopdd runs again.
               di += 16;
               while (true)
               {
                  if (complextrackdata[di] == reset0) break;
                  di += 9;
               }
               di += 1;
            }
         }
         si += 16;
         while (true)
         {
            if (complextrackdata[si] == reset0) break;
            si += 9;
         }
         si += 1;
         if (complextrackdata[si] != 65535) goto loopdd;
      }
      /// <summary>
      /// Rebuilds complextrackdata from index 1 with a copy of every track in trackdata whose
      /// 16-character name equals netname, each with its reset0 terminator, followed by 65535. With
      /// no match the buffer holds only the end marker.
      /// </summary>
      private void addallwiththisnetname(string netname)
      {
         int i = 1;
         int u = 1;
         complextrackdata[u] = 65535;
         while (true)
         {
            if (trackdata[i] == 65535)
            {
               break;
            }
            string netname1 = "";
            for (int j = 0; j < 16; j++) netname1 += (Convert.ToChar(trackdata[i + j])).ToString();
            if (netname == netname1)
            {
               int j = i;
               for (int k = 0; k < 16; k++)
               {
                  complextrackdata[u] = trackdata[j];
                  j++;
                  u++;
               }

               while (true)
               {
                  if (trackdata[j] == reset0) break;
                  complextrackdata[u] = trackdata[j];
                  j++;
                  u++;
               }
               complextrackdata[u] = trackdata[j];
               j++;
               u++;
               // The end marker is rewritten after each copied track and overwritten by the next
               // one, so it always follows the last copy.
               complextrackdata[u] = 65535;
            }
            i += 16;
            while (true)
            {
               if (trackdata[i] == reset0) break;
               i += 9;
            }
            i += 1;
         }
      }
      /// <summary>
      /// Joins tracks si and di of complextrackdata into one. tdata receives si's name and
      /// segments, then di's segments without its name, one reset0, then every other track
      /// unchanged, and finally 65535. The result is copied back, so the merged track comes first
      /// and the track count drops by one; the method always returns 1.
      /// </summary>
      private int mergetracks(int si, int di)
      {
         int k = si;
         int t = 1;
         // Segments are copied word by word up to the first reset0 word, not in 9-word steps.
         for (int i = 0; i < 16; i++)
         {
            tdata[t] = complextrackdata[k];
            t += 1;
            k += 1;
         }
         while (true)
         {
            if (complextrackdata[k] == reset0) break;
            tdata[t] = complextrackdata[k];
            k += 1;
            t += 1;
         }
         k = di + 16;
         while (true)
         {
            if (complextrackdata[k] == reset0) break;
            tdata[t] = complextrackdata[k];
            k += 1;
            t += 1;
         }
         tdata[t] = reset0;
         t += 1;
         tdata[t] = 65535;
         k = 1;
         while (true)
         {
            if (complextrackdata[k] == 65535)
            {
               break;
            }
            if (k == si)
            {
            }
            else
            {
               if (k == di)
               {
               }
               else
               {
                  int ti = k;
                  for (int i = 0; i < 16; i++)
                  {
                     tdata[t] = complextrackdata[ti];
                     t += 1;
                     ti += 1;
                  }
                  while (true)
                  {
                     if (complextrackdata[ti] == reset0) break;
                     tdata[t] = complextrackdata[ti];
                     ti += 1;
                     t += 1;
                  }
                  tdata[t] = reset0;
                  t += 1;
               }
            }
            k += 16;
            while (true)
            {
               if (complextrackdata[k] == reset0) break;
               k += 9;
            }
            k += 1;
         }
         tdata[t] = 65535;
         // Copying back stops at the first 65535 word, and the marker is then written after the
         // copy.
         si = 1;
         while (true)
         {
            if (tdata[si] == 65535) break;
            complextrackdata[si] = tdata[si];
            si += 1;
         }
         complextrackdata[si] = 65535;
         //calc new endpoints
         si = 1;
         while (true)
         {
            if (complextrackdata[si] == 65535)
            {
               break;
            }
            si += 16;
            while (true)
            {
               if (complextrackdata[si] == reset0) break;

               if (complextrackdata[si + 2] == reset1)
               {
                  int qq = (complextrackdata[si + 9 + 2] & 0xff);
               }
               si += 9;
            }
            si += 1;
         }
         return 1;
      }
      /// <summary>
      /// Returns 1 if any segment of track si and any segment of track di share the same x,y on a
      /// common layer, else 0. Each segment gets two layers, one from the next segment and one from
      /// itself, or both from one of them when its +2 is reset1 or it is the last segment. A set8
      /// segment whose pin reports layer 128 takes 128 for both.
      /// </summary>
      private int comparesiditrack(int si, int di)
      {
         di += 16;
         int layera;
         int six = si;
         int ax, ay, aex, aey;
         int layer1a, layer2a;
         int layer1b, layer2b;
         while (true)
         {
            if (complextrackdata[di] == reset0)
            {
               break;
            }
            si = six + 16;
            while (true)
            {
               if (complextrackdata[si] == reset0)
               {
                  break;
               }
               ax = complextrackdata[si];
               ay = complextrackdata[si + 1];
               aex = complextrackdata[di];
               aey = complextrackdata[di + 1];
               if (complextrackdata[si + 2] == reset1)
               {
                  // reset1 in +2 means the layer comes only from the following segment.
                  layer1a = (complextrackdata[si + 9 + 2] & 0xff);
                  layer2a = layer1a;
               }
               else
               {

                  if (complextrackdata[si + 9] == reset0)
                  {
                     //end
                     layer1a = (complextrackdata[si + 2] & 0xff);
                     layer2a = layer1a;
                  }
                  else
                  {
                     layer1a = (complextrackdata[si + 9 + 2] & 0xff);
                     layer2a = (complextrackdata[si + 2] & 0xff);
                  }
               }
               if ((complextrackdata[si + 3] & set8) == 0)
               {
               }
               else
               {
                  layera = getpinlayeroftrackseg(si);
                  if (layera == 128)
                  {
                     layer1a = 128;
                     layer2a = layer1a;
                  }
               }
               if (complextrackdata[di + 2] == reset1)
               {
                  layer1b = (complextrackdata[di + 9 + 2] & 0xff);
                  layer2b = layer1b;
               }
               else
               {
                  if (complextrackdata[di + 9] == reset0)
                  {
                     //no layer2
                     layer1b = (complextrackdata[di + 2] & 0xff);
                     layer2b = layer1b;
                  }
                  else
                  {
                     layer1b = (complextrackdata[di + 9 + 2] & 0xff);
                     layer2b = (complextrackdata[di + 2] & 0xff);
                  }
               }
               if ((complextrackdata[di + 3] & set8) == 0)
               {
               }
               else
               {
                  layera = getpinlayeroftrackseg(di);
                  if (layera == 128)
                  {
                     layer1b = 128;
                     layer2b = layer1b;
                  }
               }
               // At a shared point the tracks connect when both first layers or both second layers
               // are 128, or when layer1a equals layer1b, layer2a equals layer2b, or layer2a
               // equals layer1b. For example, a with layers 1 and 2 and b with layers 2 and 3
               // connect through layer2a and layer1b.
               if (ax == aex)
               {
                  if (ay == aey)
                  {
                     //A OK now determine cases
                     //casei 38->1A
                     if (layer1a == 128)
                     {
                        if (layer1b == 128)
                        {
                           return 1;
                        }
                     }
                     //case2 1B->2A
                     if (layer2a == 128)
                     {
                        if (layer2b == 128)
                        {
                           return 1;
                        }
                     }
                     //case4 38->2A
                     if ((layer1a != layer1b) && (layer2a != layer2b) && (layer2a != layer1b))
                     {
                     }
                     else
                     {
                        return 1;
                     }
                  }
               }
               si += 9;
            }
            di += 9;
         }
         return 0;
      }
		/// <summary>
		/// Debug aid that shows one message box per track in complextrackdata, giving its name and
		/// segment count.
		/// </summary>
		private void dumpcomplextracks()
		{
         string txxa = "";
         MessageBox.Show("start");
         int si = 1;
         while (true)
         {
            if (complextrackdata[si] == 65535)
            {
               break;
            }
            txxa = "";
            for (int i = 0; i < 16; i++) txxa += (Convert.ToChar(complextrackdata[si + i])).ToString();
            si += 16;
            int count = 0;
            while (true)
            {
               if (complextrackdata[si] == reset0)
               {
                  break;
               }
               si += 9;
               count += 1;
            }
            MessageBox.Show(txxa + " " + Convert.ToString(count));
            si += 1;
         }
      }

      /// <summary>
      /// Debug aid that does the same for tdata, the merge buffer.
      /// </summary>
      private void dumptdatatracks()
      {
         string txxa = "";
         MessageBox.Show("start");
         int si = 1;
         while (true)
         {
            if (tdata[si] == 65535)
            {
               break;
            }
            txxa = "";
            for (int i = 0; i < 16; i++) txxa += (Convert.ToChar(tdata[si + i])).ToString();
            si += 16;
            int count = 0;
            while (true)
            {
               if (tdata[si] == reset0)
               {
                  break;
               }
               si += 9;
               count += 1;
            }
            MessageBox.Show(txxa + " segs=" + Convert.ToString(count));
            si += 1;
         }
      }

      private void dumptdatatracks2()
      {
         string txxa = "";
         string tyy9;
         MessageBox.Show("start");
         int si = 1;
         while (true)
         {
            if (tdata[si] == 65535)
            {
               break;
            }
            txxa = "";
            for (int i = 0; i < 16; i++) txxa += (Convert.ToChar(tdata[si + i])).ToString();
            si += 16;
            int count = 0;
            while (true)
            {
               if (tdata[si] == reset0)
               {
                  break;
               }
               si += 9;
               count += 1;
            }
            tyy9 = "";
            MessageBox.Show(txxa + " segs=" + Convert.ToString(count) + " " + tyy9);
            si += 1;
         }
      }

      /// <summary>
      /// Debug aid that shows the first 300 words of complextrackdata, from index 1, in one message
      /// box.
      /// </summary>
      private void dumpercomplex()
      {
         int i;
         string ta;
         ta = "";
         for (i = 0; i < (300); i++)
         {
            ta += Convert.ToString(Convert.ToString(complextrackdata[1 + i]) + "  ");
         }

         MessageBox.Show(ta);
      }

      /// <summary>
      /// Loads the shared ref2type, ref2number and pin2number fields from a complextrackdata
      /// segment (low byte of +3, then +4 and +5) and returns getrefpinlayer's result; it reads
      /// complextrackdata, not trackdata.
      /// </summary>
      private int getpinlayeroftrackseg(int si)
      {
         ref2type = complextrackdata[si + 3] & 0xff;
         ref2number = complextrackdata[si + 4];
         pin2number = complextrackdata[si + 5];
         return getrefpinlayer();
      }
      /// <summary>
      /// Menu check that some track is named outline or OUTLINE, padded with spaces to the
      /// 16-character name field; mixed case is not accepted.
      /// </summary>
      private void outlinethereq(object sender, EventArgs e)
      {
         int t = 1;
         while (true)
         {
            if (trackdata[t] == 65535) break;
            string tz = "";
            int i;
            for (i = 0; i < 16; i++)
            {
               tz += Convert.ToChar(trackdata[i + t]).ToString();
            }
            if ((tz == "outline         ") || (tz == "OUTLINE         "))
            {
               MessageBox.Show("Outline found OK.");
               return;
            }
            t += 16;
            while (true)
            {
               if (trackdata[t] == reset0) break;
               t += 9;
            }
            t += 1;
         }
         MessageBox.Show("PCB outline missing. Create pcb outline with a track on layer 0 width 10 with netname outline around the pcb");
      }
      /// <summary>
      /// Swap autoplacement. After an initial optimisation it tries exchanging each pair of movable
      /// symbols that share reference type, flip state and footprint. It keeps an exchange only
      /// when getnetlengths is strictly shorter after re-optimising, and otherwise swaps back and
      /// restores the saved tracks with loadfasttracks. Each kept swap is shown with its
      /// improvement and needs confirmation in Form27, and full passes repeat while a pass kept any
      /// swap, until the progress form is cancelled.
      /// </summary>
      private void fastpone(object sender, EventArgs e)
      {
         changefunction0();
         int sio;
         int zsio, zso, xyz;
         string ztxt1;
         Form38 f = new Form38();
         f.Text = "Swap Auto-Placing";
         // The progress form's dr field starts at 1; the loop stops and reports Done once it reads
         // 0.
         f.dr = 1;
         f.Show();
         doevents();
         int si = 1;
         int symcount = 0;
         while (true)
         {
            if (symboldata[si] == 65535) break;
            symcount += 1;
            si = fulldioversymbol(si);
         }
         // Needs between 3 and 10000 symbols; outside that range nothing is changed.
         if ((symcount < 3) || (symcount > 10000))
         {
            MessageBox.Show("Number of symbols out of range.", "Swap autoplace");
            f.Close();
            adjustzoom();
            redraw();
            return;
         }

         rubberbandlot();
         undupelot();
         autooptimise();
         spinner();
         factorialoptnet();
         int netlength;
         netlength = getnetlengths();
         fastporglength = netlength;
         fastnetlen2 = netlength;
         loadfastlen = track65535();
         loadfastlen += 1;
      loop20:
         ;
         si = 1; fastplacesort = 0;
         while (true)
         {
            if (symboldata[si] == 65535)
            {
               break;
            }
            // Symbols with bit 4 of +2 set are never swapped, as either partner.
            if ((symboldata[si + 2] & 4) != 0)
            {
               si = fulldioversymbol(si);
               continue;
            }
            sio = si;
            //now symboldata[si] is an object
            while (true)
            {
               doevents();
               if (f.dr == 0)
               {
                  goto outofut1;
               }
               si = fulldioversymbol(si);

               if (symboldata[si] == 65535)
               {
                  break;
               }
               zso = symboldata[sio + 8];
               if ((symboldata[si + 2] & 4) != 0)
               {
                  continue;
               }
               if ((symboldata[sio + 2] & 4) != 0)
               {
                  continue;
               }
               if (zso != symboldata[si + 8])
               {
                  continue;
               }
               zsio = symboldata[si + 2] & set11;
               zso = symboldata[sio + 2] & set11;
               if (zsio != zso)
               {
                  continue;
               }

               // Footprint names at +12 are compared word by word up to 255: R0805 against R0603
               // differ at the third character, so that pair is skipped.
               zsio = si + 12;
               zso = sio + 12;
               while (true)
               {
                  xyz = symboldata[zsio];
                  if (xyz != symboldata[zso]) break;
                  if (xyz == 255) break;
                  zsio += 1;
                  zso += 1;
               }
               if (xyz != symboldata[zso])
               {
                  continue;
               }
               //same footprint
               fastnetlen1 = getnetlengths();
               savefasttracks();
               // Exchanges x (+0), y (+1), angle (+10) and the word at offset mode_findedittrack2;
               // the other words of each record stay where they are.
               xyz = symboldata[si]; zso = symboldata[sio];
               symboldata[si] = zso; symboldata[sio] = xyz;
               xyz = symboldata[si + 1]; zso = symboldata[sio + 1];
               symboldata[si + 1] = zso; symboldata[sio + 1] = xyz;
               xyz = symboldata[si + 10]; zso = symboldata[sio + 10];
               symboldata[si + 10] = zso; symboldata[sio + 10] = xyz;
               xyz = symboldata[si + mode_findedittrack2]; zso = symboldata[sio + mode_findedittrack2];
               symboldata[si + mode_findedittrack2] = zso; symboldata[sio + mode_findedittrack2] = xyz;
               flineuptracks(si, sio);
               autooptimise();
               spinner();
               factorialoptnet();
               fastnetlen2 = getnetlengths();
               // An equal length counts as no gain, so ties are undone.
               if (fastnetlen2 >= fastnetlen1)
               {
                  fastnetlen2 = fastnetlen1;
                  xyz = symboldata[si]; zso = symboldata[sio];
                  symboldata[si] = zso; symboldata[sio] = xyz;
                  xyz = symboldata[si + 1]; zso = symboldata[sio + 1];
                  symboldata[si + 1] = zso; symboldata[sio + 1] = xyz;
                  xyz = symboldata[si + 10]; zso = symboldata[sio + 10];
                  symboldata[si + 10] = zso; symboldata[sio + 10] = xyz;
                  xyz = symboldata[si + mode_findedittrack2]; zso = symboldata[sio + mode_findedittrack2];
                  symboldata[si + mode_findedittrack2] = zso; symboldata[sio + mode_findedittrack2] = xyz;
                  loadfasttracks();
                  continue;
               }
               ztxt1 = "Swapped ";
               // Reference type prefixes are stored in reftypes at 8 words per type, each ended by
               // 255.
               zso = symboldata[si + 8] * 8;
               while (true)
               {
                  if (reftypes[zso] == 255) break;
                  ztxt1 += (Convert.ToChar(reftypes[zso])).ToString();
                  zso += 1;
               }
               ztxt1 += "-";
               ztxt1 = ztxt1 + Convert.ToString(symboldata[si + 7]) + " ";
               zso = symboldata[sio + 8] * 8;
               while (true)
               {
                  if (reftypes[zso] == 255) break;
                  ztxt1 += (Convert.ToChar(reftypes[zso])).ToString();
                  zso += 1;
               }
               ztxt1 += "-";
               ztxt1 = ztxt1 + Convert.ToString(symboldata[sio + 7]) + " ";
               // The reported gain is measured from fastporglength, the length before any swaps,
               // so it is cumulative.
               toinches(fastporglength - fastnetlen2);
               ztxt1 = ztxt1 + "Improvement " + inchesstring;
               f.textBox1.Text = ztxt1;
               doevents();
               fastplacesort = 1;
               Form27 f1 = new Form27();
               f1.ShowDialog();
               // Declining the dialog keeps the swap just made and exits without adjustzoom or
               // redraw.
               if (f1.DialogResult != DialogResult.OK)
               {
                  f.Close();
                  return;
               }
            }
            si = fulldioversymbol(sio);
         }

         // Another full pass runs whenever the previous pass kept at least one swap.
         if (fastplacesort != 0) goto loop20;
      outofut1:
         MessageBox.Show("Done", "Swap autoplace");
         f.Close();
         adjustzoom();
         redraw();
      }
      /// <summary>
      /// Rotates p about (cx, cy) by angle divided by radians, truncating the centre and the
      /// rotated offsets to int; with c of 0 and s of 1, (10,0) about (0,0) becomes (0,10).
      /// </summary>
      private Point rotate_point(double cx, double cy, double angle, Point p)
      {
         angle /= radians;
         double s = Math.Sin(angle);
         double c = Math.Cos(angle);
         // translate point back to origin:
         p.X -= (int)cx;
         p.Y -= (int)cy;
         // rotate point
         double xnew = p.X * c - p.Y * s;
         double ynew = p.X * s + p.Y * c;
         // translate point back:
         p.X = (int)xnew + (int)cx;
         p.Y = (int)ynew + (int)cy;
         return p;
      }
		/// <summary>
		/// Returns the sine scaled by 255, which lies between -255 and 255; cosdx2 does the same
		/// for the cosine.
		/// </summary>
		private double sindx2(double angle)
		{
			angle /= radians;
			double s = Math.Sin(angle);
			s *= 255;
			return s;
		}
		private double cosdx2(double angle)
		{
			angle /= radians;
			double c = Math.Cos(angle);
			c *= 255;
			return c;
		}
		/// <summary>
		/// Reads the drive value of two HKLM SOFTWARE subkeys into drivestring and demostring,
		/// trying the 64-bit registry view first and the 32-bit view only when the subkey is
		/// missing there. A subkey missing from both views gives an empty string. A missing value
		/// makes GetValue return null and ToString throw, which the catch reports in a message box,
		/// leaving that field unchanged.
		/// </summary>
		private void readregistry()
		{
			try
			{
				string reqq = string.Empty;


				RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);

				key = key.OpenSubKey(@"SOFTWARE\pcbcad52");

				if (key != null)
				{
					reqq = key.GetValue("drive").ToString();

					key.Close();
				}
				else
				{
					reqq = string.Empty;

					key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);

					key = key.OpenSubKey(@"SOFTWARE\pcbcad52");

					if (key != null)
					{
						reqq = key.GetValue("drive").ToString();

						key.Close();
					}
				}
				if (reqq == null)
				{
					MessageBox.Show("Cant read registry.");
				}
				drivestring = reqq;
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(Convert.ToString(ex));
			}

				// Same lookup for the second subkey; its own try block means a failure in the
				// first lookup does not skip it.
				try
			{
				string reqq = string.Empty;


				RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);

				key = key.OpenSubKey(@"SOFTWARE\demo52");

				if (key != null)
				{
					reqq = key.GetValue("drive").ToString();

					key.Close();
				}
				else
				{
					reqq = string.Empty;

					key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);

					key = key.OpenSubKey(@"SOFTWARE\demo52");

					if (key != null)
					{
						reqq = key.GetValue("drive").ToString();

						key.Close();
					}
				}
				if (reqq == null)
				{
					MessageBox.Show("Cant read registry.");
				}
				demostring = reqq;
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(Convert.ToString(ex));
			}
		}

      /// <summary>
      /// Draws clearance for text records through textcharclr, taking layers 1 to 127 in turn and
      /// scanning the whole of textdata for each, so text on layer 0 or above 127 is never drawn.
      /// Each record holds x, y, a layer byte with set11 as flip, size, angle and width, followed
      /// by characters up to 255, and the list ends with 65535.
      /// </summary>
      private void textclr(Form80 form80)
      {
         int di;
         int dii = 0;
         clearancelayer = 1;
      loop17:
         ;
         di = 1;
         while (true)
         {
            if (textdata[di] == 65535)
            {
               clearancelayer += 1;
               if (clearancelayer < 128) goto loop17;
               return;
            }
            // The z* fields and esistart carry the record's position, size, angle and flip to
            // textcharclr.
            esistart = di;
            dii = di;
            int l;
            l = textdata[di + 2] & 0xff;
            if (l != clearancelayer)
            {
               goto kk8dd;
            }
            zthistextflip = 0;
            if ((textdata[di + 2] & set11) != 0) zthistextflip = 1;
            ztangle2 = 0;
            ztextx = textdata[di + 0];
            ztexty = textdata[di + 1];
            zorgtextx = textdata[di + 0];
            zorgtexty = textdata[di + 1];
            ztoriginx1 = textdata[di + 0];
            ztoriginy1 = textdata[di + 1];
            zthistextwidth = textdata[di + 5];
            zthistextsize = textdata[di + 3];
            ztangle1 = textdata[di + 4];
            ztangle2 = 0;

            di += 6;

            while (true)
            {
               if (textdata[di] == 255)
               {
                  break;
               }
               textcharclr(form80, textdata[di], zthistextwidth);
               // Each character advances x by zdivsize(200), while ztangle2 stays 0.
               ztextx += zdivsize(200);
               di += 1;
            }
         kk8dd:
            ;

            // Whether or not the record was drawn, the scan restarts from its start to skip the
            // characters and the 255 terminator.
            di = dii;
            di += 6;
            while (true)
            {
               if (textdata[di] == 255) break;
               di += 1;
            }
            di += 1;
            if (textdata[di] != 65535)
            {
               continue;
            }
            break;
         }
         clearancelayer += 1;
         if (clearancelayer < 128) goto loop17;
      }

	}
}

/*
 * Steps a track end from (routex, routey) toward (finalx, finaly) on a gridless board, and records
 * each move through ROUTEADDSEG_2 once the new point passes clearance checks. zz_INITDIR loads
 * both points from the trackdata record at sidrawaddress. The route drivers then walk one axis at
 * a time, trying in turn runs of unit steps, single steps, a layer change where a via fits on
 * every layer, and a sideways search for a gap; when all of these fail they call RUBBERSEG_2 and
 * MAKESEGLAYER0_2. Every clearance check shares fields: the probe point goes in line1x1/line1y1
 * with radius line1radius and allowed distance COMBINEDCX, each obstacle is loaded into the line2
 * fields, and a nonzero zz_AUTWOLINES result counts as a clash. The obstacles are symbol pads and
 * strokes, found through the five-word cent entries, plus segments and layer changes of other nets
 * in trackdata, all tested on the shared current layer.
 */
using System.Windows.Forms;

namespace britefen
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Moves routex one unit toward finalx if the new point is clear at routey, and records the
        /// move with ROUTEADDSEG_2. Returns 1 only when a step was taken; 0 means routex already
        /// equals finalx or the point is blocked, and routex is then left unchanged. Example:
        /// routex 500 and finalx 480 test x 499, and if that point is clear routex becomes 499.
        /// </summary>
        private int zz_ROUTEDIFFx_2()
        {
            int result;
            if (routex == finalx)
            {
                result = 0;
            }
            else if (routex > finalx)
            {
                int num = routex - 1;
                // The check takes y before x: zz_POSFREEFOR_RTRACKX(ax, cx, dx) tests the point
                // (dx, cx).
                if (zz_POSFREEFOR_RTRACKX(0, routey, num) != 0)
                {
                    routex = num;
                    ROUTEADDSEG_2();
                    result = 1;
                }
                else
                {
                    result = 0;
                }
            }
            else
            {
                int num = routex + 1;
                if (zz_POSFREEFOR_RTRACKX(0, routey, num) != 0)
                {
                    routex = num;
                    ROUTEADDSEG_2();
                    result = 1;
                }
                else
                {
                    result = 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Y counterpart of zz_ROUTEDIFFx_2: moves routey one unit toward finaly at the current
        /// routex only if that point is clear, and returns 1 only when it moved.
        /// </summary>
        private int zz_ROUTEDIFFy_2()
        {
            int result;
            if (routey == finaly)
            {
                result = 0;
            }
            else if (routey > finaly)
            {
                int num = routey - 1;
                if (zz_POSFREEFOR_RTRACKY(0, num, routex) != 0)
                {
                    routey = num;
                    ROUTEADDSEG_2();
                    result = 1;
                }
                else
                {
                    result = 0;
                }
            }
            else
            {
                int num = routey + 1;
                if (zz_POSFREEFOR_RTRACKY(0, num, routex) != 0)
                {
                    routey = num;
                    ROUTEADDSEG_2();
                    result = 1;
                }
                else
                {
                    result = 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Asks, without moving, whether a one-unit y step toward finaly is clear from the point
        /// (dx, cx), where dx is x and cx is y. Only the local copy of cx changes, so routex and
        /// routey stay as they are, though the shared probe fields set by zz_ballox are
        /// overwritten. Returns 0 when cx already equals finaly.
        /// </summary>
        private int zz_DXCXCANIROUTEDIFFY_2(int dx, int cx)
        {
            int result;
            if (cx == finaly)
            {
                result = 0;
            }
            else if (cx > finaly)
            {
                cx--;
                if (zz_POSFREEFOR_RTRACKX(0, cx, dx) != 0)
                {
                    result = 1;
                }
                else
                {
                    result = 0;
                }
            }
            else
            {
                cx++;
                if (zz_POSFREEFOR_RTRACKY(0, cx, dx) != 0)
                {
                    result = 1;
                }
                else
                {
                    result = 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Asks, without moving, whether a one-unit x step toward finalx is clear from (dx, cx).
        /// zz_VOIDSIGNY uses it to judge whether a probe point lets the blocked x move go on.
        /// Returns 0 when dx already equals finalx.
        /// </summary>
        private int zz_DXCXCANIROUTEDIFFX_2(int dx, int cx)
        {
            int result;
            if (dx == finalx)
            {
                result = 0;
            }
            else if (dx > finalx)
            {
                dx--;
                if (zz_POSFREEFOR_RTRACKX(0, cx, dx) != 0)
                {
                    result = 1;
                }
                else
                {
                    result = 0;
                }
            }
            else
            {
                dx++;
                if (zz_POSFREEFOR_RTRACKX(0, cx, dx) != 0)
                {
                    result = 1;
                }
                else
                {
                    result = 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Tests the point x = dx, y = cx through zz_ballox.
        /// </summary>
        private int zz_POSFREEFOR_RTRACKX(int ax, int cx, int dx)
        {
            return zz_ballox(cx, dx);
        }

        /// <summary>
        /// Forwards to zz_ballox in the same way as zz_POSFREEFOR_RTRACKX, so both names give the
        /// same result for the same point.
        /// </summary>
        private int zz_POSFREEFOR_RTRACKY(int ax, int cx, int dx)
        {
            return zz_ballox(cx, dx);
        }

        /// <summary>
        /// Clearance test for a track point at x = dx, y = cx on the current layer. IGNOREENDSq = 1
        /// makes the pad and stroke checks pass over obstacles lying on the MISS_X1/MISS_Y1 or
        /// MISS_X2/MISS_Y2 points. COMBINEDCX is the clearance plus half the track width plus 2:
        /// with getwidth 25 and allclearance 10 it is 10 + 12 + 2 = 24, because integer division
        /// drops the half. The four checks run in order, and &amp;&amp; stops at the first failure,
        /// so 1 means pads, tracks, vias and strokes all passed.
        /// </summary>
        private int zz_ballox(int cx, int dx)
        {
            IGNOREENDSq = 1;
            line1x1 = dx;
            line1y1 = cx;
            int num = getwidth / 2;
            line1radius = num;
            int num2 = allclearance;
            COMBINEDCX = num2 + line1radius + 2;
            int result;
            if (zz_AUTOSPADCLEAR() != 0 && zz_AUTOTRACKCLEAR() != 0 && zz_AUTOVIACLEAR() != 0 && zz_AUTOstrkCLEAR() != 0)
            {
                result = 1;
            }
            else
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Runs the same four checks for a via at (dx, cx) on the current layer, but with
        /// IGNOREENDSq = 0, so pads and strokes at the MISS points are tested too, and with no +2
        /// margin in COMBINEDCX. The radius still comes from getwidth. zz_DXCXVIAMATRIXPOSFREE
        /// calls this once per layer.
        /// </summary>
        private int zz_VIAPOSFREEFOR_RTRACK(int dx, int cx)
        {
            IGNOREENDSq = 0;
            line1x1 = dx;
            line1y1 = cx;
            int num = getwidth / 2;
            line1radius = num;
            COMBINEDCX = allclearance + line1radius;
            int result;
            if (zz_AUTOSPADCLEAR() != 0)
            {
                // COMBINEDCX is assigned again before each later check, so every check starts from
                // this same value.
                COMBINEDCX = allclearance + line1radius;
                if (zz_AUTOTRACKCLEAR() != 0)
                {
                    COMBINEDCX = allclearance + line1radius;
                    if (zz_AUTOVIACLEAR() != 0)
                    {
                        COMBINEDCX = allclearance + line1radius;
                        if (zz_AUTOstrkCLEAR() != 0)
                        {
                            result = 1;
                        }
                        else
                        {
                            result = 0;
                        }
                    }
                    else
                    {
                        result = 0;
                    }
                }
                else
                {
                    result = 0;
                }
            }
            else
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Returns 1 when end skipping is on and either end of the line2 segment lies exactly on
        /// either MISS point; all four pairings are tested. zz_DWCLEARONESYMBOL uses it so that a
        /// stroke touching one of those points is not counted as a clash. With IGNOREENDSq 0 it
        /// always returns 0.
        /// </summary>
        private int zz_IGNOREENDS()
        {
            int result;
            if (IGNOREENDSq == 0)
            {
                result = 0;
            }
            else if (line2x1 == MISS_X1 && line2y1 == MISS_Y1)
            {
                result = 1;
            }
            else if (line2x2 == MISS_X2 && line2y2 == MISS_Y2)
            {
                result = 1;
            }
            else if (line2x2 == MISS_X1 && line2y2 == MISS_Y1)
            {
                result = 1;
            }
            else if (line2x1 == MISS_X2 && line2y1 == MISS_Y2)
            {
                result = 1;
            }
            else
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Y-first route with an early x phase. While at least 300 units of y remain it works in y,
        /// then it clears all of x, then it finishes y. In each phase the loop restarts on any
        /// success, trying a run of unit steps, then one unit step, and in the first phase also
        /// zz_DCleginLAYER and zz_VOIDSIGNX. If every move fails, RUBBERSEG_2 and MAKESEGLAYER0_2
        /// are called and 0 is returned. Returns 1 only when the end point is reached on a layer
        /// that suits endlayer.
        /// </summary>
        private int zz_DCROUTE1_2_150()
        {
            while (zz_cxleft() >= 300)
            {
                if (zz_FASTy() != 0) continue;
                if (zz_ROUTEDIFFy_2() != 0) continue;
                if (zz_DCleginLAYER() != 0) continue;
                if (zz_VOIDSIGNX() != 0) continue;
                RUBBERSEG_2();
                MAKESEGLAYER0_2();
                return 0;
            }
            // The x phase also tries y moves, so a blocked x step can still make progress in y;
            // the phase is left only when no x distance remains.
            while (zz_dxleft() != 0)
            {
                if (zz_FASTx() != 0) continue;
                if (zz_ROUTEDIFFx_2() != 0) continue;
                if (zz_FASTy() != 0) continue;
                if (zz_ROUTEDIFFy_2() != 0) continue;
                RUBBERSEG_2();
                MAKESEGLAYER0_2();
                return 0;
            }
            // zz_SORTendlayer runs before each remaining y step, so the layer can switch to
            // endlayer while the point is still at least 100 units from both route ends.
            while (true)
            {
                zz_SORTendlayer();
                if (zz_cxleft() == 0) break;
                if (zz_FASTy() != 0) continue;
                if (zz_ROUTEDIFFy_2() != 0) continue;
                RUBBERSEG_2();
                MAKESEGLAYER0_2();
                return 0;
            }
            // With endlayer 128 any arrival layer is accepted. Layer and width are written into
            // the end-point record at routemaxadd, set by zz_INITDIR, at offsets 2 and 6.
            if (endlayer == 128)
            {
                trackdata[routemaxadd + 2] = layer;
                trackdata[routemaxadd + 6] = getwidth;
                return 1;
            }
            if (endlayer == layer)
            {
                trackdata[routemaxadd + 2] = layer;
                trackdata[routemaxadd + 6] = getwidth;
                return 1;
            }
            // The end was reached on a layer other than endlayer, so the route counts as failed.
            RUBBERSEG_2();
            MAKESEGLAYER0_2();
            return 0;
        }

        /// <summary>
        /// Tells whether a via can sit at (dx, cx). The point must be at least 100 units, by
        /// doublehypot, from both routestart and ROUTEEND, and clear on each of layers 1 to 127 in
        /// turn. The caller's layer is saved first and restored on every return path, so the loop's
        /// changes to layer do not leak out. Returns 0 at the first layer that fails.
        /// </summary>
        private int zz_DXCXVIAMATRIXPOSFREE(int dx, int cx)
        {
            int num = layer;
            int num2 = dx - routestartx;
            int num3 = cx - routestarty;
            num3 = doublehypot(num2, num3);
            int result;
            if (num3 < 100)
            {
                result = 0;
            }
            else
            {
                num2 = dx - ROUTEENDX;
                num3 = cx - ROUTEENDY;
                num3 = doublehypot(num2, num3);
                if (num3 < 100)
                {
                    result = 0;
                }
                else
                {
                    for (int i = 1; i <= 127; i++)
                    {
                        layer = i;
                        if (zz_VIAPOSFREEFOR_RTRACK(dx, cx) == 0)
                        {
                            result = 0;
                            layer = num;
                            return result;
                        }
                    }
                    result = 1;
                }
            }
            layer = num;
            return result;
        }

        /// <summary>
        /// Tries to go on in x on another layer. Nothing is tried when MINIMISEVIASq is set or when
        /// the point is closer than 100 units to either route end. If a via fits here, the layers
        /// given by GET_AUTONEXTLAYER are visited until the cycle comes back to the starting layer,
        /// and the first one on which a unit x step succeeds stays in layer, with 1 returned. If
        /// none succeeds, the loop has returned to YORGLAYER, so layer is unchanged when 0 is
        /// returned.
        /// </summary>
        private int zz_leginLAYER()
        {
            int result;
            if (MINIMISEVIASq != 0)
            {
                result = 0;
            }
            else
            {
                int num = routex;
                int num2 = routey;
                int num3 = num - routestartx;
                int num4 = num2 - routestarty;
                num4 = doublehypot(num3, num4);
                if (num4 < 100)
                {
                    result = 0;
                }
                else
                {
                    num3 = num - ROUTEENDX;
                    num4 = num2 - ROUTEENDY;
                    num4 = doublehypot(num3, num4);
                    if (num4 < 100)
                    {
                        result = 0;
                    }
                    else
                    {
                        if (zz_DXCXVIAMATRIXPOSFREE(routex, routey) != 0)
                        {
                            YORGLAYER = layer;
                            // The loop ends only when GET_AUTONEXTLAYER comes back to YORGLAYER or
                            // a step succeeds.
                            while (true)
                            {
                                layer = GET_AUTONEXTLAYER();
                                if (layer == YORGLAYER)
                                {
                                    break;
                                }
                                if (zz_ROUTEDIFFx_2() != 0)
                                {
                                    result = 1;
                                    return result;
                                }
                            }
                            result = 0;
                        }
                        else
                        {
                            result = 0;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same as zz_leginLAYER, but the move tried on each other layer is a unit y step; the
        /// y-first drivers use this version.
        /// </summary>
        private int zz_DCleginLAYER()
        {
            int result;
            if (MINIMISEVIASq != 0)
            {
                result = 0;
            }
            else
            {
                int num = routex;
                int num2 = routey;
                int num3 = num - routestartx;
                int num4 = num2 - routestarty;
                num4 = doublehypot(num3, num4);
                if (num4 < 100)
                {
                    result = 0;
                }
                else
                {
                    num3 = num - ROUTEENDX;
                    num4 = num2 - ROUTEENDY;
                    num4 = doublehypot(num3, num4);
                    if (num4 < 100)
                    {
                        result = 0;
                    }
                    else
                    {
                        if (zz_DXCXVIAMATRIXPOSFREE(routex, routey) != 0)
                        {
                            YORGLAYER = layer;
                            while (true)
                            {
                                layer = GET_AUTONEXTLAYER();
                                if (layer == YORGLAYER)
                                {
                                    break;
                                }
                                if (zz_ROUTEDIFFy_2() != 0)
                                {
                                    result = 1;
                                    return result;
                                }
                            }
                            result = 0;
                        }
                        else
                        {
                            result = 0;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Moves routex 10 units toward finalx and records it, with no clearance test of its own.
        /// oldzz_FASTx checks the point 5 units out first and calls this only when at least 11
        /// units remain, so the move cannot pass finalx.
        /// </summary>
        private void zz_BIGROUTEDIFFX_3()
        {
            if (routex >= finalx)
            {
                routex -= 10;
                ROUTEADDSEG_2();
            }
            else
            {
                routex += 10;
                ROUTEADDSEG_2();
            }
        }

        /// <summary>
        /// Moves routey 10 units toward finaly with no test of its own; oldzz_FASTy checks first
        /// and needs at least 11 units left.
        /// </summary>
        private void zz_BIGROUTEDIFFY_3()
        {
            if (routey > finaly)
            {
                routey -= 10;
                ROUTEADDSEG_2();
            }
            else
            {
                routey += 10;
                ROUTEADDSEG_2();
            }
        }

        /// <summary>
        /// Walks the cent table from index 1 in five-word entries until the 65535 end mark; the
        /// first word of each entry is the symbol's index into symboldata. MAPLIBPTR is a shared
        /// field because zz_aUTOSPADCLEAR2 reads the rest of the current entry through it, so it
        /// must point at that entry before the call. Returns 0 at the first symbol with a pad
        /// clash, and 1 if none clash, including when the table is empty.
        /// </summary>
        private int zz_AUTOSPADCLEAR()
        {
            MAPLIBPTR = 1;
            int result;
            while (true)
            {
                int num = cent[MAPLIBPTR];
                if (num == 65535)
                {
                    break;
                }
                if (zz_aUTOSPADCLEAR2(num) == 0)
                {
                    result = 0;
                    return result;
                }
                MAPLIBPTR += 5;
            }
            result = 1;
            return result;
        }

        /// <summary>
        /// Checks every pad of one placed symbol against the probe in the line1 fields. Placement
        /// comes from symboldata at di: origin at +0/+1, angle at +10, a flip flag in bit 2048 of
        /// +2, and a layer override at +9. Pad records are six words long, from cent[MAPLIBPTR + 3]
        /// up to a 65535 mark: x, y, flags, a word that when nonzero keeps the pad on every layer,
        /// width and height. Each pad position is taken relative to the library origin at
        /// cent[MAPLIBPTR + 1], negated in x by NEGDXIFSFLIPPED, passed through
        /// textcharrotatetx1ty1 about 0,0, then moved to the symbol origin.
        /// </summary>
        private int zz_aUTOSPADCLEAR2(int di)
        {
            int num = di;
            SYMBOLSTARTX = symboldata[di];
            SYMBOLSTARTY = symboldata[di + 1];
            SYMBOLANGLE = symboldata[di + 10];
            SYMBOLFLIPPEDq = 0;
            if ((symboldata[di + 2] & 2048) != 0)
            {
                SYMBOLFLIPPEDq = 1;
            }
            di = cent[MAPLIBPTR + 1];
            SCHEMSTARTX = slibrary[di];
            SCHEMSTARTy = slibrary[di + 1];
            di = cent[MAPLIBPTR + 3];
            for (; slibrary[di] != 65535; di += 6)
            {
                tx1 = slibrary[di] - SCHEMSTARTX;
                ty1 = slibrary[di + 1] - SCHEMSTARTy;
                tx1 = NEGDXIFSFLIPPED(tx1);
                angle = SYMBOLANGLE;
                orgx = 0;
                orgy = 0;
                textcharrotatetx1ty1(angle);
                tx1 += SYMBOLSTARTX;
                ty1 += SYMBOLSTARTY;
                int num2 = slibrary[di + 3];
                int num3 = slibrary[di + 2] & 255;
                // Low byte 128 means the pad is tested on every layer. Any other layer is replaced
                // by a nonzero symbol override, and the pad is skipped when that layer is not the
                // current one and word +3 is zero.
                if (num3 != 128)
                {
                    if (symboldata[num + 9] != 0)
                    {
                        num3 = symboldata[num + 9];
                    }
                    if (num3 != layer && num2 == 0)
                    {
                        continue;
                    }
                }
                // While IGNOREENDSq is set, a pad whose centre lies exactly on a MISS point is not
                // tested.
                if (IGNOREENDSq != 0)
                {
                    if (tx1 == MISS_X1 && MISS_Y1 == ty1)
                    {
                        continue;
                    }
                    if (MISS_X2 == tx1 && MISS_Y2 == ty1)
                    {
                        continue;
                    }
                }
                line2x1 = tx1;
                line2y1 = ty1;
                line2x2 = tx1;
                line2y2 = ty1;
                int num4 = slibrary[di + 4];
                int num5 = slibrary[di + 5];
                // The pad becomes a segment with a radius: the radius is half the smaller side,
                // and the segment runs along the longer side, shortened by the smaller side so its
                // rounded ends reach the pad edge. Example: a 60 by 20 pad at (1000, 500) gives
                // radius 10 and a segment from x 980 to 1020 before rotation. A square pad gives a
                // zero-length segment.
                if (num4 >= num5)
                {
                    line2radius = num5 / 2;
                }
                else
                {
                    line2radius = num4 / 2;
                }
                // Bit 4096 only chooses line2shape, 1 when set and 0 otherwise; both branches
                // build the same geometry. The segment ends are turned by the symbol angle about
                // the pad centre held in orgx and orgy.
                if ((slibrary[di + 2] & 4096) != 0)
                {
                    line2shape = 1;
                    if (num4 >= num5)
                    {
                        ttx1 = line2x1 - num4 / 2 + num5 / 2;
                        tty1 = ty1;
                        ttx2 = line2x1 + num4 / 2 - num5 / 2;
                        tty2 = line2y1;
                        orgx = tx1;
                        orgy = ty1;
                        textcharrotatettx1tty1(angle);
                        textcharrotatettx2tty2(angle);
                        line2x1 = ttx1;
                        line2y1 = tty1;
                        line2x2 = ttx2;
                        line2y2 = tty2;
                    }
                    else
                    {
                        ttx1 = line2x1;
                        tty1 = line2y1 - num5 / 2 + num4 / 2;
                        ttx2 = line2x1;
                        tty2 = line2y1 + num5 / 2 - num4 / 2;
                        orgx = tx1;
                        orgy = ty1;
                        textcharrotatettx1tty1(angle);
                        textcharrotatettx2tty2(angle);
                        line2x1 = ttx1;
                        line2y1 = tty1;
                        line2x2 = ttx2;
                        line2y2 = tty2;
                    }
                }
                if ((slibrary[di + 2] & 4096) == 0)
                {
                    line2shape = 0;
                    if (num4 >= num5)
                    {
                        ttx1 = line2x1 - num4 / 2 + num5 / 2;
                        tty1 = ty1;
                        ttx2 = line2x1 + num4 / 2 - num5 / 2;
                        tty2 = line2y1;
                        orgx = tx1;
                        orgy = ty1;
                        textcharrotatettx1tty1(angle);
                        textcharrotatettx2tty2(angle);
                        line2x1 = ttx1;
                        line2y1 = tty1;
                        line2x2 = ttx2;
                        line2y2 = tty2;
                    }
                    else
                    {
                        ttx1 = line2x1;
                        tty1 = line2y1 - num5 / 2 + num4 / 2;
                        ttx2 = line2x1;
                        tty2 = line2y1 + num5 / 2 - num4 / 2;
                        orgx = tx1;
                        orgy = ty1;
                        textcharrotatettx1tty1(angle);
                        textcharrotatettx2tty2(angle);
                        line2x1 = ttx1;
                        line2y1 = tty1;
                        line2x2 = ttx2;
                        line2y2 = tty2;
                    }
                }
                // A nonzero zz_AUTWOLINES result counts as a clash and ends the check for this
                // symbol with 0.
                if (zz_AUTWOLINES() != 0)
                {
                    return 0;
                }
            }
            return 1;
        }

        /// <summary>
        /// Same cent walk as zz_AUTOSPADCLEAR, but it checks each symbol's strokes rather than its
        /// pads; MAPLIBPTR again tells zz_DWCLEARONESYMBOL which entry is current.
        /// </summary>
        private int zz_AUTOstrkCLEAR()
        {
            MAPLIBPTR = 1;
            int result;
            while (true)
            {
                int num = cent[MAPLIBPTR];
                if (num == 65535)
                {
                    break;
                }
                if (zz_DWCLEARONESYMBOL(num) == 0)
                {
                    result = 0;
                    return result;
                }
                MAPLIBPTR += 5;
            }
            result = 1;
            return result;
        }

        /// <summary>
        /// Checks the stroke polylines of one symbol, listed from cent[MAPLIBPTR + 2]. Each
        /// polyline is a run of four-word vertices (x, y, flags whose low byte is the layer, width)
        /// closed by 65534, and the list ends with 65535. Every vertex after the first forms a
        /// segment with the one before it, and that segment is tested only when the later vertex is
        /// on the current layer, with half that vertex's width as the radius. Vertices are placed
        /// as pads are, but no symbol layer override applies.
        /// </summary>
        private int zz_DWCLEARONESYMBOL(int di)
        {
            SYMBOLSTARTX = symboldata[di];
            SYMBOLSTARTY = symboldata[di + 1];
            SYMBOLANGLE = symboldata[di + 10];
            SYMBOLFLIPPEDq = 0;
            if ((symboldata[di + 2] & 2048) != 0)
            {
                SYMBOLFLIPPEDq = 1;
            }
            di = cent[MAPLIBPTR + 1];
            SCHEMSTARTX = slibrary[di];
            SCHEMSTARTy = slibrary[di + 1];
            di = cent[MAPLIBPTR + 2];
            int result;
            while (slibrary[di] != 65535)
            {
                // Moves to the second vertex; the first serves only as the start of the first
                // segment.
                di += 4;
                do
                {
                    int num = slibrary[di + 2] & 255;
                    if (num == layer)
                    {
                        int num2 = di - 4;
                        tx1 = slibrary[num2] - SCHEMSTARTX;
                        ty1 = slibrary[num2 + 1] - SCHEMSTARTy;
                        tx1 = NEGDXIFSFLIPPED(tx1);
                        angle = SYMBOLANGLE;
                        orgx = 0;
                        orgy = 0;
                        textcharrotatetx1ty1(angle);
                        tx1 += SYMBOLSTARTX;
                        ty1 += SYMBOLSTARTY;
                        line2x1 = tx1;
                        line2y1 = ty1;
                        tx1 = slibrary[di] - SCHEMSTARTX;
                        ty1 = slibrary[di + 1] - SCHEMSTARTy;
                        tx1 = NEGDXIFSFLIPPED(tx1);
                        angle = SYMBOLANGLE;
                        orgx = 0;
                        orgy = 0;
                        textcharrotatetx1ty1(angle);
                        tx1 += SYMBOLSTARTX;
                        ty1 += SYMBOLSTARTY;
                        line2x2 = tx1;
                        line2y2 = ty1;
                        num = slibrary[di + 3];
                        line2radius = num / 2;
                        // While IGNOREENDSq is set, segments with an end on a MISS point are
                        // passed over; any other zz_AUTWOLINES hit fails the whole symbol.
                        if (zz_IGNOREENDS() == 0 && zz_AUTWOLINES() != 0)
                        {
                            result = 0;
                            return result;
                        }
                    }
                    di += 4;
                }
                while (slibrary[di] != 65534);
                // Steps past the 65534 mark to the next polyline or to the 65535 end mark.
                di++;
            }
            result = 1;
            return result;
        }

        /// <summary>
        /// Routes the trackdata segment whose start record is at si and whose end record is 9 words
        /// later. The width is the smaller of the pad sizes at the two ends, for example 20 for
        /// pads of 30 and 20, unless AUTOROUTEWIDTH is nonzero, in which case that value is used. A
        /// first attempt runs with gridlessvia 0. If badrouteq is still set, MAKETRACKMINLENGTH_2
        /// runs and a second attempt is made with gridlessvia 1. A segment that fails both attempts
        /// gets bit 2048 set in word 3 of its start record.
        /// </summary>
        private void zz_ESIROUTE_ONE_SEGMENT(int si)
        {
            sidrawaddress = si;
            getwidth = getsizeofpad(sidrawaddress);
            getwidth2 = getsizeofpad(sidrawaddress + 9);
            if (AUTOROUTEWIDTH != 0)
            {
                getwidth = AUTOROUTEWIDTH;
                getwidth2 = AUTOROUTEWIDTH;
            }
            if (getwidth2 < getwidth)
            {
                getwidth = getwidth2;
            }
            gridlessvia = 0;
            zz_ROUTEONESEGMENT_2();
            if (badrouteq != 0)
            {
                MAKETRACKMINLENGTH_2();
                gridlessvia = 1;
                zz_ROUTEONESEGMENT_2();
            }
            if (badrouteq != 0)
            {
                trackdata[si + 3] |= 2048;
            }
            MAKETRACKMINLENGTH_2();
        }

        /// <summary>
        /// Tests the probe against every track segment of other nets on the current layer.
        /// trackdata is read from index 1 as net records: a 16-word name, then nine-word points (x
        /// at +0, y at +1, layer in the low byte of +2, width at +6), then a 65534 mark, with a
        /// 65535 mark after the last record. A record whose name matches atctname word for word is
        /// skipped. Each pair of consecutive points forms a segment whose layer and width come from
        /// the later point.
        /// </summary>
        private int zz_AUTOTRACKCLEAR()
        {
            int i = 1;
            while (trackdata[i] != 65535)
            {
                int num = i;
                bool sameNet = true;
                for (int j = 0; j <= 15; j++)
                {
                    if (atctname[j] != trackdata[num])
                    {
                        sameNet = false;
                        break;
                    }
                    num++;
                }
                if (sameNet)
                {
                    // The first terminator test comes two points into the record, so this skip
                    // relies on each record holding at least two points.
                    i = i + 16 + 9;
                    do
                    {
                        i += 9;
                    }
                    while (trackdata[i] != 65534);
                    i++;
                    continue;
                }
                for (i += 16; trackdata[i + 9] != 65534; i += 9)
                {
                    int num2 = trackdata[i + 9 + 2] & 255;
                    if (num2 == layer)
                    {
                        line2x1 = trackdata[i];
                        line2y1 = trackdata[i + 1];
                        line2x2 = trackdata[i + 9];
                        line2y2 = trackdata[i + 1 + 9];
                        num2 = trackdata[i + 9 + 6];
                        line2radius = num2 / 2;
                        if (zz_AUTWOLINES() != 0)
                        {
                            return 0;
                        }
                    }
                }
                // After the loop i is on the last point; +9 lands on the 65534 mark and +1 on the
                // next record.
                i = i + 9 + 1;
            }
            return 1;
        }

        /// <summary>
        /// Tests the probe against vias of other nets. A via is taken at a point whose layer
        /// differs from that of the next point, and its radius is half of word 8 of that point.
        /// Records are walked as in zz_AUTOTRACKCLEAR.
        /// </summary>
        private int zz_AUTOVIACLEAR()
        {
            int i = 1;
            while (trackdata[i] != 65535)
            {
                int num = i;
                bool sameNet = true;
                for (int j = 1; j <= 16; j++)
                {
                    if (trackdata[num] != atctname[j - 1])
                    {
                        sameNet = false;
                        break;
                    }
                    num++;
                }
                // Both branches first move past the 16-word name and one nine-word point, and the
                // pairs compared start from the point reached here.
                i = i + 16 + 9;
                if (sameNet)
                {
                    do
                    {
                        i += 9;
                    }
                    while (trackdata[i] != 65534);
                    i++;
                    continue;
                }
                while (trackdata[i + 9] != 65534)
                {
                    int num2 = trackdata[i + 2] & 255;
                    int num3 = trackdata[i + 2 + 9] & 255;
                    if (num3 != num2)
                    {
                        // The via is a zero-length segment at the point, so only its radius sets
                        // its size.
                        num3 = trackdata[i];
                        line2x1 = num3;
                        line2x2 = num3;
                        num3 = trackdata[i + 1];
                        line2y1 = num3;
                        line2y2 = num3;
                        line2radius = trackdata[i + 8] / 2;
                        if (zz_AUTWOLINES() != 0)
                        {
                            return 0;
                        }
                    }
                    i += 9;
                }
                i = i + 9 + 1;
            }
            return 1;
        }

        /// <summary>
        /// Switches layer to endlayer ahead of arrival when endlayer is neither 128 nor the current
        /// layer, the point is at least 100 units from the route start, and zz_DXCXVIAMATRIXPOSFREE
        /// finds room for a via on every layer, which also needs 100 units from the end. It changes
        /// only layer and records no segment.
        /// </summary>
        private void zz_SORTendlayer()
        {
            if (endlayer == 128) return;
            if (endlayer == layer) return;
            int num = routex;
            int num2 = routey;
            int num3 = num - routestartx;
            int num4 = num2 - routestarty;
            num4 = doublehypot(num3, num4);
            if (num4 < 100) return;
            if (zz_DXCXVIAMATRIXPOSFREE(routex, routey) != 0)
            {
                layer = endlayer;
            }
        }

        /// <summary>
        /// Moves 100 units toward finalx with no check of its own; zz_VERYFASTX calls it only when
        /// at least 101 units remain, so finalx is not overshot.
        /// </summary>
        private void zz_VERYBIGROUTEDIFFX_3()
        {
            if (routex <= finalx)
            {
                routex += 100;
                ROUTEADDSEG_2();
            }
            else
            {
                routex -= 100;
                ROUTEADDSEG_2();
            }
        }

        /// <summary>
        /// Moves 100 units toward finaly with no check of its own; zz_VERYFASTY calls it only when
        /// at least 101 units remain.
        /// </summary>
        private void zz_VERYBIGROUTEDIFFY_3()
        {
            if (routey >= finaly)
            {
                routey -= 100;
                ROUTEADDSEG_2();
            }
            else
            {
                routey += 100;
                ROUTEADDSEG_2();
            }
        }

        /// <summary>
        /// With at least 101 units of x left, tests the point 50 units toward finalx at the current
        /// y and, if that point is clear, jumps 100 units through zz_VERYBIGROUTEDIFFX_3. Returns 1
        /// only after a jump.
        /// </summary>
        private int zz_VERYFASTX()
        {
            int result;
            if (zz_dxleft() >= 101)
            {
                if (routex < finalx)
                {
                    if (zz_POSFREEFOR_RTRACKX(51, routey, routex + 50) != 0)
                    {
                        zz_VERYBIGROUTEDIFFX_3();
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                }
                else if (zz_POSFREEFOR_RTRACKX(51, routey, routex - 50) != 0)
                {
                    zz_VERYBIGROUTEDIFFX_3();
                    result = 1;
                }
                else
                {
                    result = 0;
                }
            }
            else
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Y counterpart: with at least 101 units of y left, tests the point 50 units toward finaly
        /// and, if it is clear, jumps 100 units.
        /// </summary>
        private int zz_VERYFASTY()
        {
            int result;
            if (zz_cxleft() >= 101)
            {
                if (routey < finaly)
                {
                    if (zz_POSFREEFOR_RTRACKY(51, routey + 50, routex) != 0)
                    {
                        zz_VERYBIGROUTEDIFFY_3();
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                }
                else if (zz_POSFREEFOR_RTRACKY(51, routey - 50, routex) != 0)
                {
                    zz_VERYBIGROUTEDIFFY_3();
                    result = 1;
                }
                else
                {
                    result = 0;
                }
            }
            else
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Takes a run of unit x steps once 11 or more units remain. The bound is read again from
        /// zz_dxleft on every pass, so the run stops near half the distance: with 20 left, steps go
        /// on while the count is below the remaining distance minus 1, giving 10 steps and leaving
        /// 10. Returns 1 when the whole run succeeded, and 0 when a blocked step ends it, though
        /// steps already taken stay recorded.
        /// </summary>
        private int zz_FASTx()
        {
            if (zz_dxleft() >= 11)
            {
                for (int i = 0; i < zz_dxleft() - 1; i++)
                {
                    if (zz_ROUTEDIFFx_2() == 0)
                    {
                        return 0;
                    }
                }
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Y counterpart of zz_FASTx, with the same halving run over zz_cxleft.
        /// </summary>
        private int zz_FASTy()
        {
            if (zz_cxleft() >= 11)
            {
                for (int i = 0; i < zz_cxleft() - 1; i++)
                {
                    if (zz_ROUTEDIFFy_2() == 0)
                    {
                        return 0;
                    }
                }
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Tests the point 5 units toward finalx and, if it is clear, moves 10 units through
        /// zz_BIGROUTEDIFFX_3; needs at least 11 units of x left.
        /// </summary>
        private int oldzz_FASTx()
        {
            int result;
            if (zz_dxleft() >= 11)
            {
                if (routex < finalx)
                {
                    if (zz_POSFREEFOR_RTRACKX(6, routey, routex + 5) != 0)
                    {
                        zz_BIGROUTEDIFFX_3();
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                }
                else if (zz_POSFREEFOR_RTRACKX(6, routey, routex - 5) != 0)
                {
                    zz_BIGROUTEDIFFX_3();
                    result = 1;
                }
                else
                {
                    result = 0;
                }
            }
            else
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Tests the point 5 units toward finaly and, if it is clear, moves 10 units through
        /// zz_BIGROUTEDIFFY_3; needs at least 11 units of y left.
        /// </summary>
        private int oldzz_FASTy()
        {
            int result;
            if (zz_cxleft() >= 11)
            {
                if (routey < finaly)
                {
                    if (zz_POSFREEFOR_RTRACKY(6, routey + 5, routex) != 0)
                    {
                        zz_BIGROUTEDIFFY_3();
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                }
                else if (zz_POSFREEFOR_RTRACKY(6, routey - 5, routex) != 0)
                {
                    zz_BIGROUTEDIFFY_3();
                    result = 1;
                }
                else
                {
                    result = 0;
                }
            }
            else
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// X-first route: all of x, then all of y, then the end-layer test. Within 300 units of x,
        /// zz_SORTendlayer is tried on every pass, so the switch to endlayer can happen before
        /// arrival. In the x phase a blocked step falls back through a run, a unit step,
        /// zz_leginLAYER and then zz_VOIDSIGNY; the y phase has only runs and unit steps. It ends
        /// as zz_DCROUTE1_2_150 does: 1 when the arrival layer suits endlayer, otherwise
        /// RUBBERSEG_2, MAKESEGLAYER0_2 and 0.
        /// </summary>
        private int zz_ROUTE1_2_0()
        {
            int dx;
            int num;
            while ((dx = zz_dxleft()) != 0)
            {
                if (dx < 300)
                {
                    zz_SORTendlayer();
                }
                if (zz_FASTx() != 0) continue;
                if (zz_ROUTEDIFFx_2() != 0) continue;
                if (zz_leginLAYER() != 0) continue;
                if (zz_VOIDSIGNY() != 0) continue;
                RUBBERSEG_2();
                MAKESEGLAYER0_2();
                return 0;
            }
            while (true)
            {
                zz_SORTendlayer();
                if (zz_cxleft() == 0) break;
                if (zz_FASTy() != 0) continue;
                if (zz_ROUTEDIFFy_2() != 0) continue;
                RUBBERSEG_2();
                MAKESEGLAYER0_2();
                return 0;
            }
            if (endlayer == 128)
            {
                num = routemaxadd;
                trackdata[num + 2] = layer;
                trackdata[num + 6] = getwidth;
                return 1;
            }
            if (endlayer == layer)
            {
                num = routemaxadd;
                trackdata[num + 2] = layer;
                trackdata[num + 6] = getwidth;
                return 1;
            }
            RUBBERSEG_2();
            MAKESEGLAYER0_2();
            return 0;
        }

        /// <summary>
        /// Mirror of zz_ROUTE1_2_0 with y first: a y phase that can fall back on zz_DCleginLAYER
        /// and zz_VOIDSIGNX, then an x phase of runs and unit steps, then the same end-layer test.
        /// </summary>
        private int zz_DCROUTE1_2_0()
        {
            while (zz_cxleft() != 0)
            {
                if (zz_cxleft() < 300)
                {
                    zz_SORTendlayer();
                }
                if (zz_FASTy() != 0) continue;
                if (zz_ROUTEDIFFy_2() != 0) continue;
                if (zz_DCleginLAYER() != 0) continue;
                if (zz_VOIDSIGNX() != 0) continue;
                RUBBERSEG_2();
                MAKESEGLAYER0_2();
                return 0;
            }
            while (true)
            {
                zz_SORTendlayer();
                if (zz_dxleft() == 0) break;
                if (zz_FASTx() != 0) continue;
                if (zz_ROUTEDIFFx_2() != 0) continue;
                RUBBERSEG_2();
                MAKESEGLAYER0_2();
                return 0;
            }
            if (endlayer == 128)
            {
                trackdata[routemaxadd + 2] = layer;
                trackdata[routemaxadd + 6] = getwidth;
                return 1;
            }
            if (endlayer == layer)
            {
                trackdata[routemaxadd + 2] = layer;
                trackdata[routemaxadd + 6] = getwidth;
                return 1;
            }
            RUBBERSEG_2();
            MAKESEGLAYER0_2();
            return 0;
        }

        /// <summary>
        /// Tries x-first routing of the segment at sidrawaddress with PAL_LAYER counting down from
        /// NO_AUTOROUTELAYERS to 1. Before each attempt SETSTARTLAYERPAL and zz_INITDIR run again,
        /// so routex and routey restart from the segment start. An attempt counts only if the
        /// driver returns 1 and zz_CAN_I_DO_LAST returns 0. When startlayer is not 128, only one
        /// PAL_LAYER value is tried.
        /// </summary>
        private int zz_XAUTOROUTE_2()
        {
            PAL_LAYER = NO_AUTOROUTELAYERS;
            while (true)
            {
                int si = sidrawaddress;
                SETSTARTLAYERPAL();
                zz_INITDIR();
                route1si = si;
                if (zz_ROUTE1_2_150() != 0 && zz_CAN_I_DO_LAST() == 0)
                {
                    return 1;
                }
                si = sidrawaddress;
                SETSTARTLAYERPAL();
                zz_INITDIR();
                route1si = si;
                if (zz_ROUTE1_2_0() != 0 && zz_CAN_I_DO_LAST() == 0)
                {
                    return 1;
                }
                if (startlayer != 128)
                {
                    return 0;
                }
                // Example: with NO_AUTOROUTELAYERS 4, the values tried are 4, 3, 2 and 1 before 0
                // is returned.
                PAL_LAYER--;
                if (PAL_LAYER == 0)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Y-first counterpart using the DC drivers, with PAL_LAYER counting up from 1 to
        /// NO_AUTOROUTELAYERS.
        /// </summary>
        private int zz_YAUTOROUTE_2()
        {
            PAL_LAYER = 1;
            while (true)
            {
                int si = sidrawaddress;
                SETSTARTLAYERPAL();
                zz_INITDIR();
                route1si = si;
                if (zz_DCROUTE1_2_150() != 0 && zz_CAN_I_DO_LAST() == 0)
                {
                    return 1;
                }
                si = sidrawaddress;
                SETSTARTLAYERPAL();
                zz_INITDIR();
                route1si = si;
                if (zz_DCROUTE1_2_0() != 0 && zz_CAN_I_DO_LAST() == 0)
                {
                    return 1;
                }
                if (startlayer != 128)
                {
                    return 0;
                }
                PAL_LAYER++;
                if (PAL_LAYER > NO_AUTOROUTELAYERS)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Loads the route from the trackdata record at sidrawaddress: start x and y at +0/+1,
        /// target at +9/+10, and routemaxadd set to the target record, where the drivers later
        /// write the final layer and width. It must run before any driver, since every move
        /// compares against finalx and finaly.
        /// </summary>
        private void zz_INITDIR()
        {
            int num = sidrawaddress;
            routemaxadd = num + 9;
            routex = trackdata[num];
            routey = trackdata[num + 1];
            finalx = trackdata[num + 9];
            finaly = trackdata[num + 1 + 9];
        }

        /// <summary>
        /// Remaining distance in y; throughout this code cx names y and dx names x.
        /// </summary>
        private int zz_cxleft()
        {
            return abs(routey - finaly);
        }

        private int zz_dxleft()
        {
            return abs(routex - finalx);
        }

        /// <summary>
        /// Looks for a y position from which the blocked x step can go on. NEWPOS1y walks up from
        /// routey and NEWPOS2y walks down, one unit per pass, and each walk covers only clear
        /// points. In VOIDFLAGS, bit 1 or 2 marks the up or down walk as blocked, and bit 4 or 8
        /// marks it as having found a point where zz_DXCXCANIROUTEDIFFX_2 allows an x step; a walk
        /// stops once it has a bit. On success routey jumps to the found point as one recorded
        /// segment and 1 is returned; 0 is returned when both walks are blocked.
        /// </summary>
        private int zz_VOIDSIGNY()
        {
            int result = 0;
            VOIDFLAGS = 0;
            NEWPOS1y = routey;
            NEWPOS2y = routey;
            VOIDFLAGS = 0;
            while (true)
            {
                if ((VOIDFLAGS & 1) == 0)
                {
                    int dx = routex;
                    int num = NEWPOS1y;
                    if (zz_POSFREEFOR_RTRACKY(0, num, dx) != 0)
                    {
                        if (zz_DXCXCANIROUTEDIFFX_2(dx, num) != 0)
                        {
                            VOIDFLAGS |= 4;
                        }
                        else
                        {
                            NEWPOS1y++;
                        }
                    }
                    else
                    {
                        VOIDFLAGS |= 1;
                    }
                }
                if ((VOIDFLAGS & 2) == 0)
                {
                    int dx = routex;
                    int num = NEWPOS2y;
                    if (zz_POSFREEFOR_RTRACKY(0, num, dx) != 0)
                    {
                        if (zz_DXCXCANIROUTEDIFFX_2(dx, num) != 0)
                        {
                            VOIDFLAGS |= 8;
                        }
                        else
                        {
                            NEWPOS2y--;
                        }
                    }
                    else
                    {
                        VOIDFLAGS |= 2;
                    }
                }
                // Each walk sets at most one of its two bits, so only 0, 1, 2, 3, 4, 6, 8, 9 and
                // 12 can arise: 0 to 2 keep searching and 3 gives up.
                int num2 = VOIDFLAGS & 15;
                if (num2 == 0 || num2 == 1 || num2 == 2)
                {
                    continue;
                }
                if (num2 == 3)
                {
                    return result;
                }
                // The upward point is found while the downward walk is still open. zz_decidey
                // fills decidesi and decidedi, and the downward walk goes on while decidesi >=
                // decidedi; otherwise the upward point is taken.
                if (num2 == 4)
                {
                    zz_decidey();
                    if (decidesi >= decidedi)
                    {
                        continue;
                    }
                    routey = NEWPOS1y;
                    ROUTEADDSEG_2();
                    result = 1;
                    return result;
                }
                if (num2 == 6)
                {
                    routey = NEWPOS1y;
                    ROUTEADDSEG_2();
                    result = 1;
                    return result;
                }
                // Mirror case, but with a strict >, so a tie takes the downward point.
                if (num2 == 8)
                {
                    zz_decidey();
                    if (decidesi > decidedi)
                    {
                        continue;
                    }
                    routey = NEWPOS2y;
                    ROUTEADDSEG_2();
                    result = 1;
                    return result;
                }
                if (num2 == 9)
                {
                    routey = NEWPOS2y;
                    ROUTEADDSEG_2();
                    result = 1;
                    return result;
                }
                // Both points are found: the upward one wins only when decidesi < decidedi, so a
                // tie takes the downward point.
                if (num2 == 12)
                {
                    zz_decidey();
                    if (decidesi < decidedi)
                    {
                        routey = NEWPOS1y;
                        ROUTEADDSEG_2();
                        result = 1;
                        return result;
                    }
                    routey = NEWPOS2y;
                    ROUTEADDSEG_2();
                    result = 1;
                    return result;
                }
                // Any other flag value is reported in a message box.
                MessageBox.Show("Fatal error at voids");
                while (true)
                {
                }
            }
        }
    }
}

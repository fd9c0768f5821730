using System;
using System.IO;
using System.Windows.Forms;

namespace britefen
{
    public partial class Form1 : Form
    {
        // procedure array1(segsi:integer);
void array1(int segsi)
{
    // var e,m,n,l,k:integer;o,p,q,r,s,t,u,v:integer;w,x,y,z,aa,ab,ac,ad:integer;
    int e, m, n, l, k;
    // Reorders the points of the track at segsi so that each point follows a near neighbour.
    // Points are 9-int records from segsi+16 up to a reset0 marker. Only fields 0 and 1 enter the
    // distances, but all 9 fields move together. dualarray is an m by m matrix, row-major and
    // symmetric. It holds MAXINTEGER on the diagonal and for every pair that may no longer be
    // joined. Tracks of 1000 points or more return unchanged, so the matrix never needs more than
    // 999 * 999 = 998001 entries.
    int o, p, q, r, s, t, u, v;
    // The chain is built in dualnewtrack from index 1 and closed by 65535. It starts with one
    // pair: each row's nearest neighbour is found, and the row whose nearest neighbour is farthest
    // away is kept. Each pass then takes the closest unused point to either end of the chain. aa 0
    // means the first entry, aa 1 the last. Ties go to the lower p and, for the same p, to the
    // first entry. A front insert shifts every entry and the 65535 up one place, so 3,5,65535
    // becomes 7,3,5,65535. The first-to-last pair is then blanked so the chain cannot close into a
    // loop, and the rows and columns of all inner points are blanked so they are never picked
    // again. The loop ends once no finite distance reaches either end. The result is rebuilt in
    // newtrackdata2 from index 1 and copied back. Only the new first point gets reset1 in field 2.
    // The copy back tests reset0 only at the start of each 9-int record, so a point's first field
    // must never equal reset0.
    int w, x, y, z, aa, ab, ac, ad;
    
    // begin
    // m:=0;
    m = 0;
    // e:=segsi+16;
    e = segsi + 16;
    // n:=e;
    n = e;
    // while not(trackdata[e]=reset0)do begin
    while (trackdata[e] != reset0)
    {
        // e:=e+9;
        e += 9;
        // m:=m+1;
        m++;
        // end;
    }
    // if m>=1000 then exit;
    if (m >= 1000) return;
    // for p:=0 to m-1 do begin
    for (p = 0; p <= m - 1; p++)
    {
        // for o:=0 to m-1 do begin
        for (o = 0; o <= m - 1; o++)
        {
            // q:=trackdata[n+(o*9)];
            q = trackdata[n + (o * 9)];
            // r:=trackdata[n+(p*9)];
            r = trackdata[n + (p * 9)];
            // s:=trackdata[n+(o*9)+1];
            s = trackdata[n + (o * 9) + 1];
            // t:=trackdata[n+(p*9)+1];
            t = trackdata[n + (p * 9) + 1];
            // q:=abs(q-r);
            q = abs(q - r);
            // r:=abs(s-t);
            r = abs(s - t);
            // dualarray[(p*m)+o]:=doublehypot(q,r);
            dualarray[(p * m) + o] = doublehypot(q, r);
            // if o=p then dualarray[(p*m)+o]:=maxinteger;
            if (o == p) dualarray[(p * m) + o] = MAXINTEGER;
            // end;
        }
        // end;
    }

    // u:=0;
    u = 0;
    // v:=0;
    v = 0;
    // ad:=0;
    ad = 0;
    // aa:=0;
    aa = 0;
    // z:=0;
    z = 0;
    // ac:=0;
    ac = 0;
    // for p:=0 to m-1 do begin
    for (p = 0; p <= m - 1; p++)
    {
        // ab:=maxinteger;
        ab = MAXINTEGER;
        // for o:=0 to m-1 do begin
        for (o = 0; o <= m - 1; o++)
        {
            // if dualarray[(p*m)+o]<ab then begin
            if (dualarray[(p * m) + o] < ab)
            {
                // ab:=dualarray[(p*m)+o];
                ab = dualarray[(p * m) + o];
                // u:=o;
                u = o;
                // v:=p;
                v = p;
                // end;
            }
            // end;
        }

        // if ab>ac then begin
        if (ab > ac)
        {
            // z:=u;
            z = u;
            // ad:=v;
            ad = v;
            // ac:=ab;
            ac = ab;
            // end;
        }
        // end;
    }

    // u:=z;
    u = z;
    // v:=ad;
    v = ad;

    // dualnewtrack[1]:=u;
    dualnewtrack[1] = u;
    // dualnewtrack[2]:=v;
    dualnewtrack[2] = v;
    // dualnewtrack[3]:=65535;
    dualnewtrack[3] = 65535;
    // dualarray[u+(v*m)]:=maxinteger;
    dualarray[u + (v * m)] = MAXINTEGER;
    // dualarray[v+(u*m)]:=maxinteger;
    dualarray[v + (u * m)] = MAXINTEGER;

    // x:=0;
    x = 0;
    // repeat
    while (true)
    {
        // u:=dualnewtrack[1];
        u = dualnewtrack[1];
        // e:=1;
        e = 1;
        // while not(dualnewtrack[e]=65535) do e:=e+1;
        while (dualnewtrack[e] != 65535) e++;
        // e:=e-1;
        e--;
        // z:=dualnewtrack[e];
        z = dualnewtrack[e];
        
        // aa:=0;
        aa = 0;
        // w:=maxinteger;
        w = MAXINTEGER;
        // for p:=0 to m-1 do begin
        for (p = 0; p <= m - 1; p++)
        {
            // if dualarray[(p*m)+u]<w then begin
            if (dualarray[(p * m) + u] < w)
            {
                // w:=dualarray[(p*m)+u];
                w = dualarray[(p * m) + u];
                // x:=p;
                x = p;
                // aa:=0;
                aa = 0;
                // end;
            }
            // if dualarray[(p*m)+z]<w then begin
            if (dualarray[(p * m) + z] < w)
            {
                // w:=dualarray[(p*m)+z];
                w = dualarray[(p * m) + z];
                // x:=p;
                x = p;
                // aa:=1;
                aa = 1;
                // end;
            }
            // end;
        }

        // if w=maxinteger then begin
        if (w == MAXINTEGER)
        {
            // break;
            break;
            // end;
        }
        // if aa=0 then begin
        if (aa == 0)
        {
            // e:=1;
            e = 1;
            // while not(dualnewtrack[e]=65535) do e:=e+1;
            while (dualnewtrack[e] != 65535) e++;
            // while e<>0 do begin
            while (e != 0)
            {
                // dualnewtrack[e+1]:=dualnewtrack[e];
                dualnewtrack[e + 1] = dualnewtrack[e];
                // e:=e-1;
                e--;
                // end;
            }
            // dualnewtrack[1]:=x;
            dualnewtrack[1] = x;
            // end else
        }
        else if (aa == 1)
        {
            // if aa=1 then begin
            // e:=1;
            e = 1;
            // while not(dualnewtrack[e]=65535) do e:=e+1;
            while (dualnewtrack[e] != 65535) e++;
            // dualnewtrack[e]:=x;
            dualnewtrack[e] = x;
            // dualnewtrack[e+1]:=65535;
            dualnewtrack[e + 1] = 65535;
            // end else
        }
        else MessageBox.Show("Error comp2");

        // q:=dualnewtrack[1];
        q = dualnewtrack[1];
        // e:=1;
        e = 1;
        // while not(dualnewtrack[e]=65535) do e:=e+1;
        while (dualnewtrack[e] != 65535) e++;
        // e:=e-1;
        e--;
        // r:=dualnewtrack[e];
        r = dualnewtrack[e];
        // dualarray[q+(r*m)]:=maxinteger;
        dualarray[q + (r * m)] = MAXINTEGER;
        // dualarray[r+(q*m)]:=maxinteger;
        dualarray[r + (q * m)] = MAXINTEGER;
        // e:=2;
        e = 2;
        // while not(dualnewtrack[e+1]=65535) do begin
        while (dualnewtrack[e + 1] != 65535)
        {
            // q:=dualnewtrack[e];
            q = dualnewtrack[e];
            // for p:=0 to m-1 do dualarray[(p*m)+q]:=maxinteger;
            for (p = 0; p <= m - 1; p++) dualarray[(p * m) + q] = MAXINTEGER;
            // for o:=0 to m-1 do dualarray[o+(q*m)]:=maxinteger;
            for (o = 0; o <= m - 1; o++) dualarray[o + (q * m)] = MAXINTEGER;
            // e:=e+1;
            e++;
            // end;
        }


        // until (1=0);
    }

    // e:=1;
    e = 1;
    // k:=1;
    k = 1;
    // while not(dualnewtrack[e]=65535) do begin
    while (dualnewtrack[e] != 65535)
    {
        // y:=dualnewtrack[e];
        y = dualnewtrack[e];
        // y:=y*9+n;
        y = y * 9 + n;
        // for l:=1 to 9 do begin
        for (l = 1; l <= 9; l++)
        {
            // newtrackdata2[k]:=trackdata[y];
            newtrackdata2[k] = trackdata[y];
            // k:=k+1;
            k++;
            // y:=y+1;
            y++;
            // newtrackdata2[k]:=reset0;
            newtrackdata2[k] = reset0;
            // end;
        }
        // e:=e+1;
        e++;
        // end;
    }

    // k:=n;
    k = n;
    // e:=1;
    e = 1;
    // while not(newtrackdata2[e]=reset0) do begin
    while (newtrackdata2[e] != reset0)
    {
        // for l:=1 to 9 do begin
        for (l = 1; l <= 9; l++)
        {
            // trackdata[k]:=newtrackdata2[e];
            trackdata[k] = newtrackdata2[e];
            // e:=e+1;
            e++;
            // k:=k+1;
            k++;
            // end;
        }
        // end;
    }

    // e:=n;
    e = n;
    // trackdata[e+2]:=reset1;
    trackdata[e + 2] = reset1;
    // e:=e+9;
    e += 9;
    // while not(trackdata[e]=reset0) do begin
    while (trackdata[e] != reset0)
    {
        // trackdata[e+2]:=0;
        trackdata[e + 2] = 0;
        // e:=e+9;
        e += 9;
        // end;
    }
    // end;
}
		
	// procedure shellsorttrack(startaddress:integer);
	void shellsorttrack(int startaddress)
{
    // var e,l,m,n,o,p,q,k:integer;
    int e, l, m, n, o, p, q, k;
    // r counts the 9-int point records from startaddress+16 to the reset0 marker.
    int r = 0;
    bool improved;
    
    // begin
    // q:=startaddress+16;
    q = startaddress + 16;
    // while not(trackdata[q]=reset0) do begin
    while (trackdata[q] != reset0)
    {
        r++;
        // q:=q+9;
        q += 9;
        // end;
    }
    // fewer than three segments are left in their order
    if (r >= 3)
    {
        // A swap is kept only if it shortens the track. For l from the last point down to 1 and k
        // from 0 to l-1, points k and l trade all 9 fields. A swap that gives a shorter
        // gettracklength is kept and the scan restarts; any other swap is undone. gettracklength
        // returns an integer sum that drops on every restart and cannot go below 0, so the outer
        // loop ends. Each try measures the whole track twice. For r = 100 one full scan is 4950
        // tries and 9900 sums of 99 segments. With two points a swap only reverses the track and
        // leaves the length the same.
        do
        {
            // k starts at 0, so the first point can move too. That is why reset1 is rewritten
            // after sorting on whichever point is first.
            improved = false;
            // cordhy:
            // l:=n-1;
            l = r - 1;
            // repeat
            do
            {
                // k:=0;
                k = 0;
                // cord:
                do
                {
                    // m:=gettracklength(startaddress);
                    m = gettracklength(startaddress);

                    // for e:=0 to 8 do begin
                    for (e = 0; e <= 8; e++)
                    {
                        // o:=trackdata[e+startaddress+16+(k*9)];
                        o = trackdata[e + startaddress + 16 + (k * 9)];
                        // p:=trackdata[e+startaddress+16+(l*9)];
                        p = trackdata[e + startaddress + 16 + (l * 9)];
                        // trackdata[e+startaddress+16+(k*9)]:=p;
                        trackdata[e + startaddress + 16 + (k * 9)] = p;
                        // trackdata[e+startaddress+16+(l*9)]:=o;
                        trackdata[e + startaddress + 16 + (l * 9)] = o;
                        // end;
                    }

                    // n:=gettracklength(startaddress);
                    n = gettracklength(startaddress);
                    // if n<m then goto cordhy;
                    if (n < m)
                    {
                        // The shorter order stays and is not undone. The scan starts again from l
                        // = r - 1.
                        improved = true;
                        break;
                    }
                    // for e:=0 to 8 do begin
                    for (e = 0; e <= 8; e++)
                    {
                        // o:=trackdata[e+startaddress+16+(k*9)];
                        o = trackdata[e + startaddress + 16 + (k * 9)];
                        // p:=trackdata[e+startaddress+16+(l*9)];
                        p = trackdata[e + startaddress + 16 + (l * 9)];
                        // trackdata[e+startaddress+16+(k*9)]:=p;
                        trackdata[e + startaddress + 16 + (k * 9)] = p;
                        // trackdata[e+startaddress+16+(l*9)]:=o;
                        trackdata[e + startaddress + 16 + (l * 9)] = o;
                        // end;
                    }

                    // k:=k+1;
                    k++;
                    // if not(k=l) then goto cord;
                } while (k != l);
                // Passes the restart outward. Without it l would keep counting down after an
                // accepted swap.
                if (improved) break;
                // l:=l-1;
                l--;
                // until (l=0);
            } while (l != 0);
        } while (improved);
    }

    // q:=startaddress+16;
    q = startaddress + 16;
    // trackdata[q+2]:=reset1;
    trackdata[q + 2] = reset1;
    // q:=q+9;
    q += 9;
    // while not(trackdata[q]=reset0) do begin
    while (trackdata[q] != reset0)
    {
        // trackdata[q+2]:=0;
        trackdata[q + 2] = 0;
        // q:=q+9;
        q += 9;
        // end;
    }
    // end;
}	

	// function findaddress(index:integer):integer;
int findaddress(int index)
{
    // var e,k,l:integer;
    int e = 0;
    // Records start at offset 1 of symboldata, so index 0 gives 1. Each step moves over the 12
    // fixed ints of a record and then over what twicesymboldatapast255 skips.
    int k = 1;
    // The loop's only exit is index matching the count. index must be 0 or more and below the
    // number of records, or the walk runs on past them.
    int l;
    
    // begin
    // e:=0;
    // k:=1;
    while (true)
    {
        // repeat
        // if index=e then begin
        if (index == e)
        {
            // findaddress:=k+0;
            l = k + 0;
            // exit;
            break;
            // end;
        }

        // k:=k+12;
        k += 12;
        // k:=twicesymboldatapast255(k+0);
        k = twicesymboldatapast255(k + 0);
        // e:=e+1;
        e++;
        // until (1=0);
    }

    // end;
    return l;
}
		
	// procedure getbounds(lastbx:integer);
	void getbounds(int lastbx)
{
    // var ebx,e,l:integer;
    // begin
    // ebx:=lastbx;
    int ebx = lastbx;
    // SYMBOLSTARTX:=symboldata[ebx+0];
    SYMBOLSTARTX = symboldata[ebx + 0];
    // SYMBOLSTARTY:=symboldata[ebx+1];
    SYMBOLSTARTY = symboldata[ebx + 1];
    // SYMBOLANGLE:=symboldata[ebx+10];
    SYMBOLANGLE = symboldata[ebx + 10];
    // SYMBOLFLIPPEDq:=0;
    SYMBOLFLIPPEDq = 0;
    // if (symboldata[ebx+2] and set11)<>0 then SYMBOLFLIPPEDq:=1;
    if ((symboldata[ebx + 2] & set11) != 0) SYMBOLFLIPPEDq = 1;
    // ebx:=ebx+12;
    ebx += 12;
    // schemnamebuff:='';
    schemnamebuff = "";
    // while not(symboldata[ebx+0]=255) do begin
    while (symboldata[ebx + 0] != 255)
    {
        // schemnamebuff:=schemnamebuff+char(symboldata[ebx+0]);
        schemnamebuff += ((char)symboldata[ebx + 0]).ToString();
        // ebx:=ebx+1;
        ebx += 1;
        // end;
    }

    // if schem_name_existq()=0 then begin
    if (schem_name_existq() == 0)
    {
        // messageboxFORMA('Fatal error reading internal library');
        MessageBox.Show("Fatal error reading internal library", "getbounds");
        // windowapplicationterminate;
        Application.Exit();
        // end;
    }

    // ebx:=lastschemdi;
    ebx = lastschemdi;
    // SCHEMSTARTX:=slibrary[ebx+0];
    SCHEMSTARTX = slibrary[ebx + 0];
    // SCHEMSTARTY:=slibrary[ebx+1];
    SCHEMSTARTy = slibrary[ebx + 1];
    // ebx:=ebx+(4*2);
    ebx += (4 * 2);
    // ebx:=slibrarypast255(ebx);
    ebx = slibrarypast255(ebx);

    // g1minx:=65535;
    g1minx = 65535;
    // g1maxx:=0;
    g1maxx = 0;
    // g1miny:=65535;
    g1miny = 65535;
    // g1maxy:=0;
    g1maxy = 0;

    // The g1 bounds start inverted, with min 65535 and max 0, so the first point sets both. With
    // no points here they stay inverted. This list holds groups of 4-int points; each group is
    // closed by reset0 and the list by 65535. Each point is moved by the library origin, mirrored
    // when flipped, rotated about 0,0 by the symbol angle and moved to the symbol position. orgx
    // and orgy are reset to 0 for every point because the rotation reads them as its centre and
    // other methods, such as clearonesymbol, move them. The do-while takes the first point of a
    // group untested, so a group must hold at least one point, and ebx + 1 steps over the reset0.
    // Two lists are then skipped. The first has 6 ints plus what slibrarypast255 skips per entry,
    // the second plain 6-int entries. The last list, 10 ints per entry plus what slibrarypast255
    // skips, feeds the same bounds.
    while (true)
    {
        // if slibrary[ebx]=65535 then break;
        if (slibrary[ebx] == 65535) break;
        // repeat
        do
        {
            // tx1:=slibrary[ebx+0]-SCHEMSTARTX;
            tx1 = slibrary[ebx + 0] - SCHEMSTARTX;
            // ty1:=slibrary[ebx+1]-SCHEMSTARTY;
            ty1 = slibrary[ebx + 1] - SCHEMSTARTy;
            // tx1:=NEGDXIFSFLIPPED(tx1);
            tx1 = NEGDXIFSFLIPPED(tx1);
            // orgx:=0;
            orgx = 0;
            // orgy:=0;
            orgy = 0;
            // angle:=SYMBOLANGLE;
            angle = SYMBOLANGLE;
            // textcharrotatetx1ty1(angle);
            textcharrotatetx1ty1(angle);
            // tx1:=tx1+SYMBOLSTARTX;
            tx1 = tx1 + SYMBOLSTARTX;
            // ty1:=ty1+SYMBOLSTARTY;
            ty1 = ty1 + SYMBOLSTARTY;
            // if tx1<g1minx then g1minx:=tx1;
            if (tx1 < g1minx) g1minx = tx1;
            // if tx1>g1maxx then g1maxx:=tx1;
            if (tx1 > g1maxx) g1maxx = tx1;
            // if ty1<g1miny then g1miny:=ty1;
            if (ty1 < g1miny) g1miny = ty1;
            // if ty1>g1maxy then g1maxy:=ty1;
            if (ty1 > g1maxy) g1maxy = ty1;
            // ebx:=ebx+(4*1);
            ebx += (4 * 1);
            // until slibrary[ebx+0]=reset0;
        } while (slibrary[ebx + 0] != reset0);
        // ebx:=ebx+1;
        ebx = ebx + 1;
    }

    // ebx:=ebx+1;
    ebx = ebx + 1;
    // while not(slibrary[ebx+0]=65535) do begin
    while (slibrary[ebx + 0] != 65535)
    {
        // ebx:=ebx+(2*3);
        ebx = ebx + (2 * 3);
        // ebx:=slibrarypast255(ebx);
        ebx = slibrarypast255(ebx);
        // end;
    }

    // ebx:=ebx+1;
    ebx = ebx + 1;
    // while not(slibrary[ebx+0]=65535) do ebx:=ebx+(2*3);
    while (slibrary[ebx + 0] != 65535) ebx = ebx + (2 * 3);
    // ebx:=ebx+1;
    ebx = ebx + 1;
    // while not(slibrary[ebx+0]=65535) do begin
    while (slibrary[ebx + 0] != 65535)
    {
        // tx1:=slibrary[ebx+0]-SCHEMSTARTX;
        tx1 = slibrary[ebx + 0] - SCHEMSTARTX;
        // ty1:=slibrary[ebx+1]-SCHEMSTARTY;
        ty1 = slibrary[ebx + 1] - SCHEMSTARTy;
        // tx1:=NEGDXIFSFLIPPED(tx1);
        tx1 = NEGDXIFSFLIPPED(tx1);
        // orgx:=0;
        orgx = 0;
        // orgy:=0;
        orgy = 0;
        // angle:=SYMBOLANGLE;
        angle = SYMBOLANGLE;
        // textcharrotatetx1ty1(angle);
        textcharrotatetx1ty1(angle);
        // tx1:=tx1+SYMBOLSTARTX;
        tx1 = tx1 + SYMBOLSTARTX;
        // ty1:=ty1+SYMBOLSTARTY;
        ty1 = ty1 + SYMBOLSTARTY;
        // if tx1<g1minx then g1minx:=tx1;
        if (tx1 < g1minx) g1minx = tx1;
        // if tx1>g1maxx then g1maxx:=tx1;
        if (tx1 > g1maxx) g1maxx = tx1;
        // if ty1<g1miny then g1miny:=ty1;
        if (ty1 < g1miny) g1miny = ty1;
        // if ty1>g1maxy then g1maxy:=ty1;
        if (ty1 > g1maxy) g1maxy = ty1;
        // ebx:=ebx+(2*5);
        ebx = ebx + (2 * 5);
        // ebx:=slibrarypast255(ebx);
        ebx = slibrarypast255(ebx);
        // end;
    }

    // end;
}

// function gettracklength(startaddress:integer):integer;
int gettracklength(int startaddress)
{
    // var e:integer;ex,ey,totallength:integer;
    int ex, ey, totallength;

    // begin
    // e:=startaddress+16;
    int e = startaddress + 16;
    // totallength:=0;
    totallength = 0;
    // while not(trackdata[e+9]=reset0) do begin
    while (trackdata[e + 9] != reset0)
    {
        // ex:=trackdata[e+0];
        // ex:=ex-trackdata[e+9];
        ex = trackdata[e] - trackdata[e + 9];
        // ey:=trackdata[e+1];
        // ey:=ey-trackdata[e+9+1];
        ey = trackdata[e + 1] - trackdata[e + 9 + 1];
        // totallength:=totallength+trunc(doublehypot(ex,ey));
        totallength += doublehypot(ex, ey);
        // e:=e+9;
        e += 9;
        // end;
    }

    // gettracklength:=totallength;
    return totallength;
    // end;
}

// procedure focusclick(sender:tobject;e:eventargs);
void focusclick(object sender, EventArgs e)
{
    // begin
    // form1.adjustzoom();
    adjustzoom();
    // form1.redraw();
    redraw();
    // end;
}

// function textdatapast255(ebx:integer):integer;
int textdatapast255(int ebx)
{
    // begin
    // while not(textdata[ebx]=255) do ebx:=ebx+1;
    while (textdata[ebx] != 255) ebx += 1;
    // ebx:=ebx+1;
    ebx += 1;
    // textdatapast255:=ebx;
    return ebx;
    // end;
}

		//procedure OnFormClosing(sender:System.Object;e:System.ComponentModel.CancelEventArgs);
		void OnFormClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			//var k:integer;
			int k;
			//begin
			changefunction0();
			// Runs before the prompt, whatever the user then chooses.
			savekpreviousfiles();
			// Only a systemempty result of 0 brings up the question; any other value closes
			// without asking.
			if (systemempty() == 0)
			{
				// Convert.ToString of a DialogResult yields the enum name, so the tests compare
				// with "Yes" and "Cancel". "No" matches neither and lets the form close unsaved.
				var m = Convert.ToString(MessageBox.Show("Save PCB ?", "Exit", MessageBoxButtons.YesNoCancel));
				if (m == "Yes") {
					// A nonzero commonsave result leaves the handler at once. The later saves and
					// the name file are skipped, and because e.Cancel stays false the form still
					// closes.
					if (commonsave() != 0) return;
					savedeflt();
					savepp();
					savenetnamesonq();
					savegerbernets();
					// The file opened next is named from drivestring and previousfname after this
					// call has run, so it must stay ahead of the StreamWriter.
					ChangeFileExt(".pcb");
					// A StreamWriter on a path creates the file or truncates an existing one. Only
					// the characters of schematicfname go in, with no line end.
					StreamWriter o = new StreamWriter(drivestring + previousfname);
					//for k:=0 to length(schematicfname)-1 do o.write(schematicfname[k]);
					for (k = 0; k < schematicfname.Length; k++)
					{
						o.Write(schematicfname[k]);
					}
                    
                    // Close flushes the buffered characters; until then the file may be empty on
                    // disk.
                    o.Close();
					//end;
				}
				// Cancel keeps the form open. After a "Yes" whose commonsave returned 0, the close
				// goes ahead.
				if (m == "Cancel") e.Cancel = true;
			}
			//end;
		}	
		//procedure setupcol();
		void setupcol()
		{
			//var e,k:integer;begin
			//col[0]:=255;col[1]:=255;col[2]:=255;
			col[0] = 255;col[1] = 255;col[2] = 255;
			// col holds 3 bytes per colour, and colour 0 is 255,255,255. Each pass adds five
			// colours of strength s = 255 - k: (s,0,0), (0,s,0), (0,0,s), (0,s,s) and (s,0,s). It
			// then moves e on by 15.
			int e;
			// k starts at 3 and rises by 3 per pass. Over the 52 passes k goes up to 156, so s
			// runs from 252 down to 99.
			int k;
			//e:=3;k:=3;repeat
			e = 3;k = 3;
			// The do-while tests after writing, so the last pass starts at e = 768 and writes up
			// to col[782]. col must hold at least 783 bytes, which is 261 colours.
			do
			{
				//col[e+0]:=255-k;
				col[e + 0] = (byte)(255 - k);
				//col[e+1]:=000-0;
				col[e + 1] = (byte)(000 - 0);
				//col[e+2]:=000-0;
				col[e + 2] = (byte)(000 - 0);
				//e:=e+3;
				e = e + 3;
				//col[e]:=000-0;
				col[e] = (byte)(000 - 0);
				//col[e+1]:=255-k;
				col[e + 1] = (byte)(255 - k);
				//col[e+2]:=000-0;
				col[e + 2] = (byte)(000 - 0);
				//e:=e+3;
				e = e + 3;
				//col[e]:=000-0;
				col[e] = (byte)(000 - 0);
				//col[e+1]:=000-0;
				col[e + 1] = (byte)(000 - 0);
				//col[e+2]:=255-k;
				col[e + 2] = (byte)(255 - k);
				//e:=e+3;
				e = e + 3;
				//col[e]:=000-0;
				col[e] = (byte)(000 - 0);
				//col[e+1]:=255-k;
				col[e + 1] = (byte)(255 - k);
				//col[e+2]:=255-k;
				col[e + 2] = (byte)(255 - k);
				//e:=e+3;
				e = e + 3;
				//col[e]:=255-k;
				col[e] = (byte)(255 - k);
				//col[e+1]:=000-0;
				col[e + 1] = (byte)(000 - 0);
				//col[e+2]:=255-k;
				col[e + 2] = (byte)(255 - k);
				//e:=e+3;
				e = e + 3;
				//k:=k+3;
				k = k + 3;
				//if k>255 then k:=3;
				if (k > 255) k = 3;
				//until (e>771);
			} while (e <= 771);
			//end;
		}
	// procedure textcharrotatetx1ty1(angle:double);
	void textcharrotatetx1ty1(double angle)
	{
		// Rotates (tx1,ty1) about (orgx,orgy) by angle degrees and writes the truncated result
		// back into tx1 and ty1. Angle 0 returns at once and leaves the point untouched, while 360
		// goes through the whole calculation. Example: about (0,0) with angle 90, (10,0) becomes
		// (0,10), because the bearing from +y toward +x drops by angle. The (int) casts cut toward
		// zero, so a coordinate that comes out as 9.9999999 becomes 9.
		double hyp;
		// begin
		// if angle=0 then exit;
		if (angle == 0) return;
		// angle:=360-angle;
		angle = 360 - angle;
		// a3 and c6 keep the signs of the offset and only choose the quadrant. da and d9 carry its
		// size for the atan.
		double a3;
		// a3:=tx1-orgx;
		a3 = tx1 - orgx;
		double c6;
		// c6:=ty1-orgy;
		c6 = ty1 - orgy;
		double da;
		// da:=abs(tx1-orgx);
		da = abs(tx1 - orgx);
		// A d9 of zero is replaced by 1e-17 below. A point straight along x then gets about 90
		// degrees. A point on the centre gives 0/1e-17 = 0 rather than 0/0 = NaN, and ends at
		// (orgx, orgy) because hyp is 0.
		double d9;
		// d9:=abs(ty1-orgy);
		d9 = abs(ty1 - orgy);
		// hyp:=system.math.sqrt((a3*a3)+(c6*c6));
		hyp = Math.Sqrt((a3 * a3) + (c6 * c6));
		// if d9=0 then d9:=1e-17;
		if (d9 == 0) d9 = 1e-17;
		// Here t = atan(da/d9) in degrees, and everything is modulo 360. After the quadrant steps
		// below, db + 180 equals the point's bearing. Adding 360 - angle + 180 and taking sin for
		// x and cos for y therefore turns the point. Example for a3 < 0, c6 >= 0: db = 360 - (t +
		// 180) = 180 - t, and 180 - t + 180 = 360 - t, the bearing of a point with a negative x
		// offset. db*radians gives degrees, the unit of the 180 and 360 steps, and is divided back
		// before Sin and Cos.
		double db;
		// db:=system.math.atan(da/d9);
		db = Math.Atan(da / d9);
		// if db<0 then db:=-db;
		if (db < 0) db = -db;
		// db:=db*radians;
		db = db * radians;
		// db:=db+(360/2);
		db = db + (360 / 2);
		// if (a3>=0) and (c6<0) then db:=360/2-db;
		if ((a3 >= 0) && (c6 < 0)) db = 360 / 2 - db;
		// if (a3<0) and (c6<0) then db:=360/2+db;
		if ((a3 < 0) && (c6 < 0)) db = 360 / 2 + db;
		// if (a3<0) and (c6>=0) then db:=360-db;
		if ((a3 < 0) && (c6 >= 0)) db = 360 - db;
		// db:=db+angle+(360/2);
		db = db + angle + (360 / 2);
		// db:=db/radians;
		db = db / radians;
		// tx1:=trunc(orgx+system.math.sin(db)*hyp);
		tx1 = (int)(orgx + Math.Sin(db) * hyp);
		// ty1:=trunc(orgy+system.math.cos(db)*hyp);
		ty1 = (int)(orgy + Math.Cos(db) * hyp);
		// end;
	}
	
	// procedure textcharrotatetx2ty2(angle:double);
	void textcharrotatetx2ty2(double angle)
	{
		// Same rotation as textcharrotatetx1ty1, applied to tx2 and ty2 only. The two ends of a
		// stroke can then be turned one after the other about the same orgx, orgy.
		double hyp;
		// begin
		// if angle=0 then exit;
		if (angle == 0) return;
		// angle:=360-angle;
		angle = 360 - angle;
		double a3;
		// a3:=tx2-orgx;
		a3 = tx2 - orgx;
		double c6;
		// c6:=ty2-orgy;
		c6 = ty2 - orgy;
		double da;
		// da:=abs(tx2-orgx);
		da = abs(tx2 - orgx);
		double d9;
		// d9:=abs(ty2-orgy);
		d9 = abs(ty2 - orgy);
		// hyp:=system.math.sqrt((a3*a3)+(c6*c6));
		hyp = Math.Sqrt((a3 * a3) + (c6 * c6));
		// if d9=0 then d9:=1e-17;
		if (d9 == 0) d9 = 1e-17;
		double db;
		// db:=system.math.atan(da/d9);
		db = Math.Atan(da / d9);
		// if db<0 then db:=-db;
		if (db < 0) db = -db;
		// db:=db*radians;
		db = db * radians;
		// db:=db+(360/2);
		db = db + (360 / 2);
		// if (a3>=0) and (c6<0) then db:=360/2-db;
		if ((a3 >= 0) && (c6 < 0)) db = 360 / 2 - db;
		// if (a3<0) and (c6<0) then db:=360/2+db;
		if ((a3 < 0) && (c6 < 0)) db = 360 / 2 + db;
		// if (a3<0) and (c6>=0) then db:=360-db;
		if ((a3 < 0) && (c6 >= 0)) db = 360 - db;
		// db:=db+angle+(360/2);
		db = db + angle + (360 / 2);
		// db:=db/radians;
		db = db / radians;
		// tx2:=trunc(orgx+system.math.sin(db)*hyp);
		tx2 = (int)(orgx + Math.Sin(db) * hyp);
		// ty2:=trunc(orgy+system.math.cos(db)*hyp);
		ty2 = (int)(orgy + Math.Cos(db) * hyp);
		// end;
	}
	// procedure textchar(inputchar:integer;e:system.windows.forms.paintEventArgs);
	void textchar(int inputchar, PaintEventArgs e)
	{
		// var l,k,m,n,o,p:integer;
		int p, k, l, m, n, o;
		// begin
		// inputchar:=inputchar-32;
		inputchar = inputchar - 32;
		// if inputchar>96 then exit;
		if (inputchar < 0 || inputchar > 96) return;
		// l:=inputchar*16*2;
		l = inputchar * 16 * 2;
		// p:=150;
		p = 150;
		// p:=divsize(p);
		p = divsize(p);
		// p:=trunc(p/2);
		p = (int)(p / 2);
		// o:=200;
		o = 200;
		// o:=divsize(o);
		o = divsize(o);
		// o:=trunc(o/2);
		o = (int)(o / 2);

		// Each glyph owns 32 ints of textdata2 starting at (code - 32) * 32. They are read as
		// pairs giving the two ends of one stroke. An entry holds x in its low byte, and y is the
		// entry divided by set8, negated before texty is added. Strokes end at an entry whose low
		// byte is 255, with no count limit, so every glyph needs that marker inside its own 32
		// ints. Codes below 32 or above 128 return before this. Both ends are shifted by half of
		// divsize(150) in x and half of divsize(200) in y. They are mirrored about orgtextx when
		// thistextflip is set, then rotated by tangle1 about toriginx1, toriginy1.
		do
		{
			// k:=textdata2[l+0]{and $FF};
			k = textdata2[l + 0] & 0xFF;
			// if k=255 then exit;
			if (k == 255) return;
			// tx1:=divsize(k);
			tx1 = divsize(k);
			// tx1:=tx1+textx;
			tx1 = tx1 + textx;
			// tx1:=tx1-p;
			tx1 = tx1 - p;
			// orgx:=toriginx1;
			orgx = toriginx1;
			// orgy:=toriginy1;
			orgy = toriginy1;
			// angle:=trunc(tangle1);
			angle = (int)(tangle1);
			// ty1:=textdata2[l+0];
			// ty1:=ty1 div set8;
			// ty1:=0-divsize(ty1);
			ty1 = -divsize(textdata2[l] / set8);
			// ty1:=ty1+texty;
			ty1 = ty1 + texty;
			// ty1:=ty1+o;
			ty1 = ty1 + o;
			// k:=textdata2[l+1]{and $FF};
			k = textdata2[l + 1] & 0xFF;
			// k:=divsize(k);
			k = divsize(k);
			// k:=k+textx;
			k = k + textx;
			// k:=k-p;
			k = k - p;
			// m:=k;
			m = k;
			// k:=textdata2[l+1];
			k = textdata2[l + 1];
			// k:=k div set8;
			k = k / set8;
			// k:=0-divsize(k);
			k = -divsize(k);
			// k:=k+texty;
			k = k + texty;
			// k:=k+o;
			k = k + o;
			// n:=k;
			n = k;
			// tx2:=m;
			tx2 = m;
			// ty2:=n;
			ty2 = n;
			// if thistextflip<>0 then begin
			if (thistextflip != 0)
			{
				// tx1:=tx1-orgtextx;
				tx1 = tx1 - orgtextx;
				// tx1:=0-tx1;
				tx1 = -tx1;
				// tx1:=tx1+orgtextx;
				tx1 = tx1 + orgtextx;
				// tx2:=tx2-orgtextx;
				tx2 = tx2 - orgtextx;
				// tx2:=0-tx2;
				tx2 = -tx2;
				// tx2:=tx2+orgtextx;
				tx2 = tx2 + orgtextx;
				// end;
			}
			// textcharrotatetx1ty1(tangle1);
			textcharrotatetx1ty1(tangle1);
			// textcharrotatetx2ty2(tangle1);
			textcharrotatetx2ty2(tangle1);
			// drawline(tx1,ty1,tx2,ty2,thistextwidth,thistextcolor,e);
			drawline(tx1, ty1, tx2, ty2, thistextwidth, thistextcolor, e);
			// l:=l+2;
			l = l + 2;

			// until (1=0);
		} while (true);
		// end;
	}
	
	// procedure textcharrotatettx1tty1(angle:double);
	void textcharrotatettx1tty1(double angle)
	{
		// Same rotation as textcharrotatetx1ty1, applied to ttx1 and tty1 only.
		double hyp;
		// begin
		// if angle=0 then exit;
		if (angle == 0) return;
		// angle:=360-angle;
		angle = 360 - angle;
		double a3;
		// a3:=ttx1-orgx;
		a3 = ttx1 - orgx;
		double c6;
		// c6:=tty1-orgy;
		c6 = tty1 - orgy;
		double da;
		// da:=abs(ttx1-orgx);
		da = abs(ttx1 - orgx);
		double d9;
		// d9:=abs(tty1-orgy);
		d9 = abs(tty1 - orgy);
		// hyp:=system.math.sqrt((a3*a3)+(c6*c6));
		hyp = Math.Sqrt((a3 * a3) + (c6 * c6));
		// if d9=0 then d9:=1e-17;
		if (d9 == 0) d9 = 1e-17;
		double db;
		// db:=system.math.atan(da/d9);
		db = Math.Atan(da / d9);
		// if db<0 then db:=-db;
		if (db < 0) db = -db;
		// db:=db*radians;
		db = db * radians;
		// db:=db+(360/2);
		db = db + (360 / 2);
		// if (a3>=0) and (c6<0) then db:=360/2-db;
		if ((a3 >= 0) && (c6 < 0)) db = 360 / 2 - db;
		// if (a3<0) and (c6<0) then db:=360/2+db;
		if ((a3 < 0) && (c6 < 0)) db = 360 / 2 + db;
		// if (a3<0) and (c6>=0) then db:=360-db;
		if ((a3 < 0) && (c6 >= 0)) db = 360 - db;
		// db:=db+angle+(360/2);
		db = db + angle + (360 / 2);
		// db:=db/radians;
		db = db / radians;
		// ttx1:=trunc(orgx+system.math.sin(db)*hyp);
		ttx1 = (int)(orgx + Math.Sin(db) * hyp);
		// tty1:=trunc(orgy+system.math.cos(db)*hyp);
		tty1 = (int)(orgy + Math.Cos(db) * hyp);
		// end;
	}
	
	// procedure textcharrotatettx2tty2(angle:double);
	void textcharrotatettx2tty2(double angle)
	{
		// Same rotation as textcharrotatetx1ty1, applied to ttx2 and tty2 only.
		double hyp;
		// begin
		// if angle=0 then exit;
		if (angle == 0) return;
		// angle:=360-angle;
		angle = 360 - angle;
		double a3;
		// a3:=ttx2-orgx;
		a3 = ttx2 - orgx;
		double c6;
		// c6:=tty2-orgy;
		c6 = tty2 - orgy;
		double da;
		// da:=abs(ttx2-orgx);
		da = abs(ttx2 - orgx);
		double d9;
		// d9:=abs(tty2-orgy);
		d9 = abs(tty2 - orgy);
		// hyp:=system.math.sqrt((a3*a3)+(c6*c6));
		hyp = Math.Sqrt((a3 * a3) + (c6 * c6));
		// if d9=0 then d9:=1e-17;
		if (d9 == 0) d9 = 1e-17;
		double db;
		// db:=system.math.atan(da/d9);
		db = Math.Atan(da / d9);
		// if db<0 then db:=-db;
		if (db < 0) db = -db;
		// db:=db*radians;
		db = db * radians;
		// db:=db+(360/2);
		db = db + (360 / 2);
		// if (a3>=0) and (c6<0) then db:=360/2-db;
		if ((a3 >= 0) && (c6 < 0)) db = 360 / 2 - db;
		// if (a3<0) and (c6<0) then db:=360/2+db;
		if ((a3 < 0) && (c6 < 0)) db = 360 / 2 + db;
		// if (a3<0) and (c6>=0) then db:=360-db;
		if ((a3 < 0) && (c6 >= 0)) db = 360 - db;
		// db:=db+angle+(360/2);
		db = db + angle + (360 / 2);
		// db:=db/radians;
		db = db / radians;
		// ttx2:=trunc(orgx+system.math.sin(db)*hyp);
		ttx2 = (int)(orgx + Math.Sin(db) * hyp);
		// tty2:=trunc(orgy+system.math.cos(db)*hyp);
		tty2 = (int)(orgy + Math.Cos(db) * hyp);
		// end;
	}
		
	// procedure clearonesymbol(di:integer);
	void clearonesymbol(int di)
	{
		// var ebx,e:integer;
		int e;
		// Runs twolines for each pad of the symbol at symboldata[di]. The symbol gives x and y at
		// +0 and +1, the flip bit set11 in +2, a value at +9 passed to choosepinpadlayer and the
		// angle at +10. Pads come from slibrary at cent[MAPLIBPTR + 3], 6 ints each, ended by
		// 65535. Pads for which cleardxcxhittrackq returns nonzero are skipped. A pad becomes a
		// segment plus a radius. The shorter side gives the radius, and the segment lies along the
		// longer side, shortened by that radius at each end and rotated with the symbol about the
		// pad centre. Example: ha 60 and hb 20 give radius 10 and a segment from x - 20 to x + 20,
		// and 20 + 10 reaches the half width 30. The two set12 branches differ only in line2shape.
		// A hit marks set10 at symboldata[edistart + 2] and trackdata[esistart + 2] and sets
		// clrerrsq.
		int ebx;
		// begin
		// ebx:=di;
		ebx = di;
		// SYMBOLSTARTX:=symboldata[ebx+0];
		SYMBOLSTARTX = symboldata[ebx + 0];
		// SYMBOLSTARTY:=symboldata[ebx+1];
		SYMBOLSTARTY = symboldata[ebx + 1];
		// SYMBOLANGLE:=symboldata[ebx+10];
		SYMBOLANGLE = symboldata[ebx + 10];
		// symbolpinpadlayer:=symboldata[ebx+9];
		symbolpinpadlayer = symboldata[ebx + 9];
		// SYMBOLFLIPPEDq:=0;
		SYMBOLFLIPPEDq = 0;
		// if (symboldata[ebx+2] and set11)<>0 then SYMBOLFLIPPEDq:=1;
		if ((symboldata[ebx + 2] & set11) != 0) SYMBOLFLIPPEDq = 1;

		// ebx:=cent[MAPLIBPTR+1];
		ebx = cent[MAPLIBPTR + 1];
		// SCHEMSTARTX:=slibrary[ebx+0];
		SCHEMSTARTX = slibrary[ebx + 0];
		// SCHEMSTARTY:=slibrary[ebx+1];
		SCHEMSTARTy = slibrary[ebx + 1];
		// ebx:=cent[MAPLIBPTR+3];
		ebx = cent[MAPLIBPTR + 3];
		// repeat
		while (true)
		{
			// if slibrary[ebx+0]=65535 then exit;
			if (slibrary[ebx + 0] == 65535) return;
			// tx1:=slibrary[ebx+0]-SCHEMSTARTX;
			tx1 = slibrary[ebx + 0] - SCHEMSTARTX;
			// ty1:=slibrary[ebx+1]-SCHEMSTARTY;
			ty1 = slibrary[ebx + 1] - SCHEMSTARTy;

			// tx1:=NEGDXIFSFLIPPED(tx1);
			tx1 = NEGDXIFSFLIPPED(tx1);

			// angle:=SYMBOLANGLE;
			angle = SYMBOLANGLE;
			// orgx:=0;
			orgx = 0;
			// orgy:=0;
			orgy = 0;
			// textcharrotatetx1ty1(angle);
			textcharrotatetx1ty1(angle);

			// tx1:=tx1+SYMBOLSTARTX;
			tx1 = tx1 + SYMBOLSTARTX;
			// ty1:=ty1+SYMBOLSTARTY;
			ty1 = ty1 + SYMBOLSTARTY;
			// if cleardxcxhittrackq(tx1,ty1)<>0 then begin
			if (cleardxcxhittrackq(tx1, ty1) != 0)
			{
				// end else
			}
			else
			{
				// line2x1:=tx1;
				line2x1 = tx1;
				// line2x2:=tx1;
				line2x2 = tx1;
				// line2y1:=ty1;
				line2y1 = ty1;
				// line2y2:=ty1;
				line2y2 = ty1;

				// e:=slibrary[ebx+2];
				e = slibrary[ebx + 2];
				// e:=e and 255;
				e = e & 255;
				// e:=choosepinpadlayer(e,symbolpinpadlayer);
				e = choosepinpadlayer(e, symbolpinpadlayer);
				// only pads on all layers or on the clearance layer are checked
				if (e == 128 || e == clearancelayer)
				{
					// line2x1:=tx1;
					line2x1 = tx1;
					// line2y1:=ty1;
					line2y1 = ty1;
					// line2x2:=tx1;
					line2x2 = tx1;
					// line2y2:=ty1;
					line2y2 = ty1;
					// ha:=slibrary[ebx+4];
					int ha = slibrary[ebx + 4];
					// hb:=slibrary[ebx+5];
					int hb = slibrary[ebx + 5];
					// if (slibrary[ebx+2]and set12)<>0 then begin
					if ((slibrary[ebx + 2] & set12) != 0)
					{
						// line2shape:=1;
						line2shape = 1;
						// if ha<hb then line2radius:=trunc(ha/2) else line2radius:=trunc(hb/2);
						if (ha < hb) line2radius = (int)(ha / 2); else line2radius = (int)(hb / 2);
						// if ha>=hb then begin
						if (ha >= hb)
						{
							// ttx1:=line2x1-(ha div 2)+(hb div 2);
							ttx1 = line2x1 - (ha / 2) + (hb / 2);
							// tty1:=ty1;
							tty1 = ty1;
							// ttx2:=line2x1+(ha div 2)-(hb div 2);
							ttx2 = line2x1 + (ha / 2) - (hb / 2);
							// tty2:=line2y1;
							tty2 = line2y1;
							// orgx:=tx1;
							orgx = tx1;
							// orgy:=ty1;
							orgy = ty1;
							// textcharrotatettx1tty1(angle);
							textcharrotatettx1tty1(angle);
							// textcharrotatettx2tty2(angle);
							textcharrotatettx2tty2(angle);
							// line2x1:=ttx1;
							line2x1 = ttx1;
							// line2y1:=tty1;
							line2y1 = tty1;
							// line2x2:=ttx2;
							line2x2 = ttx2;
							// line2y2:=tty2;
							line2y2 = tty2;
							// end else
						}
						else
						{
							// ttx1:=line2x1;
							ttx1 = line2x1;
							// tty1:=line2y1-(hb div 2)+(ha div 2);
							tty1 = line2y1 - (hb / 2) + (ha / 2);
							// ttx2:=line2x1;
							ttx2 = line2x1;
							// tty2:=line2y1+(hb div 2)-(ha div 2);
							tty2 = line2y1 + (hb / 2) - (ha / 2);
							// orgx:=tx1;
							orgx = tx1;
							// orgy:=ty1;
							orgy = ty1;
							// textcharrotatettx1tty1(angle);
							textcharrotatettx1tty1(angle);
							// textcharrotatettx2tty2(angle);
							textcharrotatettx2tty2(angle);
							// line2x1:=ttx1;
							line2x1 = ttx1;
							// line2y1:=tty1;
							line2y1 = tty1;
							// line2x2:=ttx2;
							line2x2 = ttx2;
							// line2y2:=tty2;
							line2y2 = tty2;
							// end;
						}
						// end;
					}
					// if (slibrary[ebx+2]and set12)=0 then begin
					if ((slibrary[ebx + 2] & set12) == 0)
					{
						// line2shape:=0;
						line2shape = 0;
						// if ha<hb then line2radius:=trunc(ha/2) else line2radius:=trunc(hb/2);
						if (ha < hb) line2radius = (int)(ha / 2); else line2radius = (int)(hb / 2);
						// if ha>=hb then begin
						if (ha >= hb)
						{
							// ttx1:=line2x1-(ha div 2)+(hb div 2);
							ttx1 = line2x1 - (ha / 2) + (hb / 2);
							// tty1:=ty1;
							tty1 = ty1;
							// ttx2:=line2x1+(ha div 2)-(hb div 2);
							ttx2 = line2x1 + (ha / 2) - (hb / 2);
							// tty2:=line2y1;
							tty2 = line2y1;
							// orgx:=tx1;
							orgx = tx1;
							// orgy:=ty1;
							orgy = ty1;
							// textcharrotatettx1tty1(angle);
							textcharrotatettx1tty1(angle);
							// textcharrotatettx2tty2(angle);
							textcharrotatettx2tty2(angle);
							// line2x1:=ttx1;
							line2x1 = ttx1;
							// line2y1:=tty1;
							line2y1 = tty1;
							// line2x2:=ttx2;
							line2x2 = ttx2;
							// line2y2:=tty2;
							line2y2 = tty2;
							// end else
						}
						else
						{
							// ttx1:=line2x1;
							ttx1 = line2x1;
							// tty1:=line2y1-(hb div 2)+(ha div 2);
							tty1 = line2y1 - (hb / 2) + (ha / 2);
							// ttx2:=line2x1;
							ttx2 = line2x1;
							// tty2:=line2y1+(hb div 2)-(ha div 2);
							tty2 = line2y1 + (hb / 2) - (ha / 2);
							// orgx:=tx1;
							orgx = tx1;
							// orgy:=ty1;
							orgy = ty1;
							// textcharrotatettx1tty1(angle);
							textcharrotatettx1tty1(angle);
							// textcharrotatettx2tty2(angle);
							textcharrotatettx2tty2(angle);
							// line2x1:=ttx1;
							line2x1 = ttx1;
							// line2y1:=tty1;
							line2y1 = tty1;
							// line2x2:=ttx2;
							line2x2 = ttx2;
							// line2y2:=tty2;
							line2y2 = tty2;
							// end;
						}
						// end;
					}
					// twolines();
					twolines();
					// if segerrorq=0 then goto xhyh;
					if (segerrorq == 0)
					{
						// end else
					}
					else
					{
						// begin
						// clrerrsq:=1;
						clrerrsq = 1;
						// symboldata[edistart+2]:=symboldata[edistart+2]or set10;
						symboldata[edistart + 2] = symboldata[edistart + 2] | set10;
						// trackdata[esistart+2]:=trackdata[esistart+2]or set10;
						trackdata[esistart + 2] = trackdata[esistart + 2] | set10;
						// end;
					}
				}
			}
			// ebx:=ebx+(2*3);
			ebx = ebx + (2 * 3);
			// until (1=0);
		}
		// end;
	}
	
	// procedure eclearonesymbol(e:tform80;di:integer);
	void eclearonesymbol(Form80 form80, int di)
	{
		// var ebx,e:integer;
		int e;
		// For each pad of the symbol at di on layer 128 or clearancelayer, fills line1 and runs
		// spad_spad, spad_strk and spad_via. The symbol's placement lives in the e-prefixed fields
		// and the walk position in a local. tx1, ty1, angle, orgx and orgy are rebuilt for every
		// pad, so the checks may overwrite them. compclearance is reloaded from allclearance
		// before each check, so a change made by one check does not reach the next. sicount keeps
		// counting across calls. The text box and doevents run only when sicount has no bit in
		// common with alllayerkm1. di goes into spadspadaddress, which hclearonesymbol uses to
		// skip this symbol.
		int ebx;
		// begin
		// ebx:=di;
		ebx = di;
		// spadspadaddress:=di;
		spadspadaddress = di;
		// eSYMBOLSTARTX:=symboldata[ebx+0];
		eSYMBOLSTARTX = symboldata[ebx + 0];
		// eSYMBOLSTARTY:=symboldata[ebx+1];
		eSYMBOLSTARTY = symboldata[ebx + 1];
		// eSYMBOLANGLE:=symboldata[ebx+10];
		eSYMBOLANGLE = symboldata[ebx + 10];
		// esymbolpinpadlayer:=symboldata[ebx+9];
		esymbolpinpadlayer = symboldata[ebx + 9];
		// eSYMBOLFLIPPEDq:=0;
		eSYMBOLFLIPPEDq = 0;
		// if (symboldata[ebx+2] and set11)<>0 then eSYMBOLFLIPPEDq:=1;
		if ((symboldata[ebx + 2] & set11) != 0) eSYMBOLFLIPPEDq = 1;

		// ebx:=cent[MAPLIBPTR2+1];
		ebx = cent[MAPLIBPTR2 + 1];
		// eSCHEMSTARTX:=slibrary[ebx+0];
		eSCHEMSTARTX = slibrary[ebx + 0];
		// eSCHEMSTARTY:=slibrary[ebx+1];
		eSCHEMSTARTy = slibrary[ebx + 1];
		// ebx:=cent[MAPLIBPTR2+3];
		ebx = cent[MAPLIBPTR2 + 3];
		// repeat
		while (true)
		{
			// if slibrary[ebx+0]=65535 then exit;
			if (slibrary[ebx + 0] == 65535) return;
			// tx1:=slibrary[ebx+0]-eSCHEMSTARTX;
			tx1 = slibrary[ebx + 0] - eSCHEMSTARTX;
			// ty1:=slibrary[ebx+1]-eSCHEMSTARTY;
			ty1 = slibrary[ebx + 1] - eSCHEMSTARTy;

			// tx1:=eNEGDXIFSFLIPPED(tx1);
			tx1 = eNEGDXIFSFLIPPED(tx1);

			// angle:=eSYMBOLANGLE;
			angle = eSYMBOLANGLE;
			// orgx:=0;
			orgx = 0;
			// orgy:=0;
			orgy = 0;
			// textcharrotatetx1ty1(angle);
			textcharrotatetx1ty1(angle);

			// tx1:=tx1+eSYMBOLSTARTX;
			tx1 = tx1 + eSYMBOLSTARTX;
			// ty1:=ty1+eSYMBOLSTARTY;
			ty1 = ty1 + eSYMBOLSTARTY;
			// line1x1:=tx1;
			line1x1 = tx1;
			// line1x2:=tx1;
			line1x2 = tx1;
			// line1y1:=ty1;
			line1y1 = ty1;
			// line1y2:=ty1;
			line1y2 = ty1;

			// e:=slibrary[ebx+2];
			e = slibrary[ebx + 2];
			// e:=e and 255;
			e = e & 255;
			// e:=choosepinpadlayer(e,esymbolpinpadlayer);
			e = choosepinpadlayer(e, esymbolpinpadlayer);
			// only pads on all layers or on the clearance layer are checked
			if (e == 128 || e == clearancelayer)
			{
				// ha:=slibrary[ebx+4];
				int ha = slibrary[ebx + 4];
				// hb:=slibrary[ebx+5];
				int hb = slibrary[ebx + 5];
				// if ha<hb then line1radius:=trunc(ha/2) else line1radius:=trunc(hb/2);
				if (ha < hb) line1radius = (int)(ha / 2); else line1radius = (int)(hb / 2);
				// if (slibrary[ebx+2]and set12)<>0 then begin
				if ((slibrary[ebx + 2] & set12) != 0)
				{
					// line1shape:=1;
					line1shape = 1;
					// if ha>=hb then begin
					if (ha >= hb)
					{
						// ttx1:=line1x1-(ha div 2)+(hb div 2);
						ttx1 = line1x1 - (ha / 2) + (hb / 2);
						// tty1:=ty1;
						tty1 = ty1;
						// ttx2:=line1x1+(ha div 2)-(hb div 2);
						ttx2 = line1x1 + (ha / 2) - (hb / 2);
						// tty2:=ty1;
						tty2 = ty1;
						// orgx:=tx1;
						orgx = tx1;
						// orgy:=ty1;
						orgy = ty1;
						// textcharrotatettx1tty1(angle);
						textcharrotatettx1tty1(angle);
						// textcharrotatettx2tty2(angle);
						textcharrotatettx2tty2(angle);
						// line1x1:=ttx1;
						line1x1 = ttx1;
						// line1y1:=tty1;
						line1y1 = tty1;
						// line1x2:=ttx2;
						line1x2 = ttx2;
						// line1y2:=tty2;
						line1y2 = tty2;
						// end else
					}
					else
					{
						// ttx1:=line1x1;
						ttx1 = line1x1;
						// tty1:=line1y1-(hb div 2)+(ha div 2);
						tty1 = line1y1 - (hb / 2) + (ha / 2);
						// ttx2:=line1x1;
						ttx2 = line1x1;
						// tty2:=line1y1+(hb div 2)-(ha div 2);
						tty2 = line1y1 + (hb / 2) - (ha / 2);
						// orgx:=tx1;
						orgx = tx1;
						// orgy:=ty1;
						orgy = ty1;
						// textcharrotatettx1tty1(angle);
						textcharrotatettx1tty1(angle);
						// textcharrotatettx2tty2(angle);
						textcharrotatettx2tty2(angle);
						// line1x1:=ttx1;
						line1x1 = ttx1;
						// line1y1:=tty1;
						line1y1 = tty1;
						// line1x2:=ttx2;
						line1x2 = ttx2;
						// line1y2:=tty2;
						line1y2 = tty2;
						// end;
					}
					// end;
				}
				// if (slibrary[ebx+2]and set12)=0 then begin
				if ((slibrary[ebx + 2] & set12) == 0)
				{
					// line1shape:=0;
					line1shape = 0;
					// if ha>=hb then begin
					if (ha >= hb)
					{
						// orgx:=tx1;
						orgx = tx1;
						// orgy:=ty1;
						orgy = ty1;
						// ttx1:=tx1-(ha div 2)+(hb div 2);
						ttx1 = tx1 - (ha / 2) + (hb / 2);
						// tty1:=ty1;
						tty1 = ty1;
						// ttx2:=tx1+(ha div 2)-(hb div 2);
						ttx2 = tx1 + (ha / 2) - (hb / 2);
						// tty2:=ty1;
						tty2 = ty1;
						// textcharrotatettx1tty1(angle);
						textcharrotatettx1tty1(angle);
						// textcharrotatettx2tty2(angle);
						textcharrotatettx2tty2(angle);
						// line1x1:=ttx1;
						line1x1 = ttx1;
						// line1y1:=tty1;
						line1y1 = tty1;
						// line1x2:=ttx2;
						line1x2 = ttx2;
						// line1y2:=tty2;
						line1y2 = tty2;
						// end else
					}
					else
					{
						// orgx:=tx1;
						orgx = tx1;
						// orgy:=ty1;
						orgy = ty1;
						// ttx1:=tx1;
						ttx1 = tx1;
						// tty1:=ty1-(hb div 2)+(ha div 2);
						tty1 = ty1 - (hb / 2) + (ha / 2);
						// ttx2:=tx1;
						ttx2 = tx1;
						// tty2:=ty1+(hb div 2)-(ha div 2);
						tty2 = ty1 + (hb / 2) - (ha / 2);
						// textcharrotatettx1tty1(angle);
						textcharrotatettx1tty1(angle);
						// textcharrotatettx2tty2(angle);
						textcharrotatettx2tty2(angle);
						// line1x1:=ttx1;
						line1x1 = ttx1;
						// line1y1:=tty1;
						line1y1 = tty1;
						// line1x2:=ttx2;
						line1x2 = ttx2;
						// line1y2:=tty2;
						line1y2 = tty2;
						// end;
					}
					// end;
				}

				// if (sicount and alllayerkm1)=0 then begin
				if ((sicount & alllayerkm1) == 0)
				{
					// form80.textBox1.text:='Symbol Pad '+inttostr(sicount)+' Layer '+inttostr(clearancelayer);
					form80.textBox1.Text = "Symbol Pad " + Convert.ToString(sicount) + " Layer " + Convert.ToString(clearancelayer);
					// application.doevents();
					doevents();
					// end;
				}
				// e:=allclearance;
				e = allclearance;
				// compclearance:=e;
				compclearance = e;
				// spad_spad();
				spad_spad();
				// e:=allclearance;
				e = allclearance;
				// compclearance:=e;
				compclearance = e;
				// spad_strk();
				spad_strk();
				// e:=allclearance;
				e = allclearance;
				// compclearance:=e;
				compclearance = e;
				// spad_via();
				spad_via();
				// sicount:=sicount+1;
				sicount = sicount + 1;
			}
			// ebx:=ebx+(2*3);
			ebx = ebx + (2 * 3);
			// until (1=0);
		}
		// end;
	}
	
	// procedure fclearonesymbol(di:integer);
	void fclearonesymbol(int di)
	{
		// var ebx,e,k:integer;
		int e, k;
		// Checks the symbol's own tracks. The list at cent[MAPLIBPTR2 + 2] holds polylines of
		// 4-int points, each ended by reset0, with 65535 after the last. Each pair of neighbouring
		// points on clearancelayer becomes line1 and goes to strk_strk and strk_via. Its radius is
		// half the width at +3 of the second point. The title text and doevents run for every such
		// segment, with no throttle.
		int ebx;
		// begin
		// ebx:=di;
		ebx = di;
		// strkstrkaddress:=di;
		strkstrkaddress = di;
		// eSYMBOLSTARTX:=symboldata[ebx+0];
		eSYMBOLSTARTX = symboldata[ebx + 0];
		// eSYMBOLSTARTY:=symboldata[ebx+1];
		eSYMBOLSTARTY = symboldata[ebx + 1];
		// eSYMBOLANGLE:=symboldata[ebx+10];
		eSYMBOLANGLE = symboldata[ebx + 10];
		// eSYMBOLFLIPPEDq:=0;
		eSYMBOLFLIPPEDq = 0;
		// if (symboldata[ebx+2] and set11)<>0 then eSYMBOLFLIPPEDq:=1;
		if ((symboldata[ebx + 2] & set11) != 0) eSYMBOLFLIPPEDq = 1;

		// ebx:=cent[MAPLIBPTR2+1];
		ebx = cent[MAPLIBPTR2 + 1];
		// eSCHEMSTARTX:=slibrary[ebx+0];
		eSCHEMSTARTX = slibrary[ebx + 0];
		// eSCHEMSTARTY:=slibrary[ebx+1];
		eSCHEMSTARTy = slibrary[ebx + 1];
		// ebx:=cent[MAPLIBPTR2+2];
		ebx = cent[MAPLIBPTR2 + 2];
		// repeat
		while (true)
		{
			// if slibrary[ebx+0]=65535 then exit;
			if (slibrary[ebx + 0] == 65535) return;
			// ebx:=ebx+(1*1)*4;
			ebx = ebx + (1 * 1) * 4;
			// ebx points at the second point of each pair and k at the first, and layer and width
			// come from the second point. The reset0 test follows the segment, so each polyline
			// must hold at least two points. The ebx + 1 after the loop steps over the reset0.
			while (true)
			{
				// e:=slibrary[ebx+2];
				e = slibrary[ebx + 2];
				// e:=e and 255;
				e = e & 255;
				// only tracks on the clearance layer are checked
				if (e == clearancelayer)
				{
					// k:=ebx-(1*1)*4;
					k = ebx - (1 * 1) * 4;
					// tx1:=slibrary[k+0]-eSCHEMSTARTX;
					tx1 = slibrary[k + 0] - eSCHEMSTARTX;
					// ty1:=slibrary[k+1]-eSCHEMSTARTY;
					ty1 = slibrary[k + 1] - eSCHEMSTARTy;
					// tx1:=eNEGDXIFSFLIPPED(tx1);
					tx1 = eNEGDXIFSFLIPPED(tx1);

					// angle:=eSYMBOLANGLE;
					angle = eSYMBOLANGLE;
					// orgx:=0;
					orgx = 0;
					// orgy:=0;
					orgy = 0;
					// textcharrotatetx1ty1(angle);
					textcharrotatetx1ty1(angle);

					// tx1:=tx1+eSYMBOLSTARTX;
					tx1 = tx1 + eSYMBOLSTARTX;
					// ty1:=ty1+eSYMBOLSTARTY;
					ty1 = ty1 + eSYMBOLSTARTY;

					// line1x1:=tx1;
					line1x1 = tx1;
					// line1y1:=ty1;
					line1y1 = ty1;

					// tx1:=slibrary[ebx+0]-eSCHEMSTARTX;
					tx1 = slibrary[ebx + 0] - eSCHEMSTARTX;
					// ty1:=slibrary[ebx+1]-eSCHEMSTARTY;
					ty1 = slibrary[ebx + 1] - eSCHEMSTARTy;
					// tx1:=eNEGDXIFSFLIPPED(tx1);
					tx1 = eNEGDXIFSFLIPPED(tx1);

					// angle:=eSYMBOLANGLE;
					angle = eSYMBOLANGLE;
					// orgx:=0;
					orgx = 0;
					// orgy:=0;
					orgy = 0;
					// textcharrotatetx1ty1(angle);
					textcharrotatetx1ty1(angle);

					// tx1:=tx1+eSYMBOLSTARTX;
					tx1 = tx1 + eSYMBOLSTARTX;
					// ty1:=ty1+eSYMBOLSTARTY;
					ty1 = ty1 + eSYMBOLSTARTY;

					// line1x2:=tx1;
					line1x2 = tx1;
					// line1y2:=ty1;
					line1y2 = ty1;

					// e:=slibrary[ebx+3];
					e = slibrary[ebx + 3];
					// line1radius:=trunc(e/2);
					line1radius = (int)(e / 2);
					// line1shape:=0;
					line1shape = 0;
					// text:='Symbol Track '+inttostr(sicount)+' Layer '+inttostr(clearancelayer);
					this.Text = "Symbol Track " + Convert.ToString(sicount) + " Layer " + Convert.ToString(clearancelayer);
					// application.doevents();
					doevents();

					// e:=allclearance;
					e = allclearance;
					// compclearance:=e;
					compclearance = e;
					// strk_strk();
					strk_strk();

					// e:=allclearance;
					e = allclearance;
					// compclearance:=e;
					compclearance = e;
					// strk_via();
					strk_via();

					// sicount:=sicount+1;
					sicount = sicount + 1;
					// end;
				}
				// ebx:=ebx+(1*1)*4;
				ebx = ebx + (1 * 1) * 4;
				// if slibrary[ebx+0]=reset0 then break;
				if (slibrary[ebx + 0] == reset0) break;
				// end;
			}

			// ebx:=ebx+1;
			ebx = ebx + 1;
			// until (1=0);
		}
		// end;
	}

	// procedure hclearonesymbol(di:integer);
	void hclearonesymbol(int di)
	{
		// var ebx,e:integer;
		int e;
		// Fills line2 from each pad of the symbol at di on layer 128 or clearancelayer and runs
		// twolines2. A hit marks set10 at symboldata[edistart + 2] and symboldata[esistart + 2].
		// It returns at once for the address eclearonesymbol stored in spadspadaddress. It writes
		// SYMBOLSTARTX, SYMBOLANGLE, tx1, ty1, angle, orgx and orgy, but none of the e-prefixed
		// fields eclearonesymbol keeps its state in. line2shape and line2radius are set again
		// after the set12 branches, so their values inside them do not count.
		int ebx = di;
		// begin
		// if ebx=spadspadaddress then exit;
		if (ebx == spadspadaddress) return;
		// SYMBOLSTARTX:=symboldata[ebx+0];
		SYMBOLSTARTX = symboldata[ebx + 0];
		// SYMBOLSTARTY:=symboldata[ebx+1];
		SYMBOLSTARTY = symboldata[ebx + 1];
		// SYMBOLANGLE:=symboldata[ebx+10];
		SYMBOLANGLE = symboldata[ebx + 10];
		// symbolpinpadlayer:=symboldata[ebx+9];
		symbolpinpadlayer = symboldata[ebx + 9];
		// SYMBOLFLIPPEDq:=0;
		SYMBOLFLIPPEDq = 0;
		// if (symboldata[ebx+2] and set11)<>0 then SYMBOLFLIPPEDq:=1;
		if ((symboldata[ebx + 2] & set11) != 0) SYMBOLFLIPPEDq = 1;
		// ebx:=cent[MAPLIBPTR+1];
		ebx = cent[MAPLIBPTR + 1];
		// SCHEMSTARTX:=slibrary[ebx+0];
		SCHEMSTARTX = slibrary[ebx + 0];
		// SCHEMSTARTY:=slibrary[ebx+1];
		SCHEMSTARTy = slibrary[ebx + 1];
		// ebx:=cent[MAPLIBPTR+3];
		ebx = cent[MAPLIBPTR + 3];
		// repeat
		while (true)
		{
			// if slibrary[ebx+0]=65535 then break;
			if (slibrary[ebx + 0] == 65535) break;
			// tx1:=slibrary[ebx+0]-SCHEMSTARTX;
			tx1 = slibrary[ebx + 0] - SCHEMSTARTX;
			// ty1:=slibrary[ebx+1]-SCHEMSTARTY;
			ty1 = slibrary[ebx + 1] - SCHEMSTARTy;

			// tx1:=NEGDXIFSFLIPPED(tx1);
			tx1 = NEGDXIFSFLIPPED(tx1);

			// angle:=SYMBOLANGLE;
			angle = SYMBOLANGLE;
			// orgx:=0;
			orgx = 0;
			// orgy:=0;
			orgy = 0;
			// textcharrotatetx1ty1(angle);
			textcharrotatetx1ty1(angle);

			// tx1:=tx1+SYMBOLSTARTX;
			tx1 = tx1 + SYMBOLSTARTX;
			// ty1:=ty1+SYMBOLSTARTY;
			ty1 = ty1 + SYMBOLSTARTY;

			// line2x1:=tx1;
			line2x1 = tx1;
			// line2x2:=tx1;
			line2x2 = tx1;
			// line2y1:=ty1;
			line2y1 = ty1;
			// line2y2:=ty1;
			line2y2 = ty1;

			// e:=slibrary[ebx+2];
			e = slibrary[ebx + 2];
			// e:=e and 255;
			e = e & 255;
			// e:=choosepinpadlayer(e,symbolpinpadlayer);
			e = choosepinpadlayer(e, symbolpinpadlayer);
			// only pads on all layers or on the clearance layer are checked
            if (e == 128 || e == clearancelayer)
            {
                // ha:=slibrary[ebx+4];
                int ha = slibrary[ebx + 4];
                // hb:=slibrary[ebx+5];
                int hb = slibrary[ebx + 5];
                // if (slibrary[ebx+2]and set12)<>0 then begin
                if ((slibrary[ebx + 2] & set12) != 0)
                {
                    // line2shape:=1;
                    line2shape = 1;
                    // if ha>=hb then begin
                    if (ha >= hb)
                    {
                        // ttx1:=line2x1-(ha div 2)+(hb div 2);
                        ttx1 = line2x1 - (ha / 2) + (hb / 2);
                        // tty1:=ty1;
                        tty1 = ty1;
                        // ttx2:=line2x1+(ha div 2)-(hb div 2);
                        ttx2 = line2x1 + (ha / 2) - (hb / 2);
                        // tty2:=line2y1;
                        tty2 = line2y1;
                        // orgx:=tx1;
                        orgx = tx1;
                        // orgy:=ty1;
                        orgy = ty1;
                        // textcharrotatettx1tty1(angle);
                        textcharrotatettx1tty1(angle);
                        // textcharrotatettx2tty2(angle);
                        textcharrotatettx2tty2(angle);
                        // line2x1:=ttx1;
                        line2x1 = ttx1;
                        // line2y1:=tty1;
                        line2y1 = tty1;
                        // line2x2:=ttx2;
                        line2x2 = ttx2;
                        // line2y2:=tty2;
                        line2y2 = tty2;
                        // end else
                    }
                    else
                    {
                        // ttx1:=line2x1;
                        ttx1 = line2x1;
                        // tty1:=line2y1-(hb div 2)+(ha div 2);
                        tty1 = line2y1 - (hb / 2) + (ha / 2);
                        // ttx2:=line2x1;
                        ttx2 = line2x1;
                        // tty2:=line2y1+(hb div 2)-(ha div 2);
                        tty2 = line2y1 + (hb / 2) - (ha / 2);
                        // orgx:=tx1;
                        orgx = tx1;
                        // orgy:=ty1;
                        orgy = ty1;
                        // textcharrotatettx1tty1(angle);
                        textcharrotatettx1tty1(angle);
                        // textcharrotatettx2tty2(angle);
                        textcharrotatettx2tty2(angle);
                        // line2x1:=ttx1;
                        line2x1 = ttx1;
                        // line2y1:=tty1;
                        line2y1 = tty1;
                        // line2x2:=ttx2;
                        line2x2 = ttx2;
                        // line2y2:=tty2;
                        line2y2 = tty2;
                        // end;
                    }
                    // end;
                }
                // if (slibrary[ebx+2]and set12)=0 then begin
                if ((slibrary[ebx + 2] & set12) == 0)
                {
                    // if ha>=hb then begin
                    if (ha >= hb)
                    {
                        // ttx1:=line2x1-(ha div 2)+(hb div 2);
                        ttx1 = line2x1 - (ha / 2) + (hb / 2);
                        // tty1:=ty1;
                        tty1 = ty1;
                        // ttx2:=line2x1+(ha div 2)-(hb div 2);
                        ttx2 = line2x1 + (ha / 2) - (hb / 2);
                        // tty2:=line2y1;
                        tty2 = line2y1;
                        // orgx:=line2x1;
                        orgx = line2x1;
                        // orgy:=line2y1;
                        orgy = line2y1;
                        // textcharrotatettx1tty1(angle);
                        textcharrotatettx1tty1(angle);
                        // textcharrotatettx2tty2(angle);
                        textcharrotatettx2tty2(angle);
                        // line2x1:=ttx1;
                        line2x1 = ttx1;
                        // line2y1:=tty1;
                        line2y1 = tty1;
                        // line2x2:=ttx2;
                        line2x2 = ttx2;
                        // line2y2:=tty2;
                        line2y2 = tty2;
                        // end else
                    }
                    else
                    {
                        // ttx1:=line2x1;
                        ttx1 = line2x1;
                        // tty1:=line2y1-(hb div 2)+(ha div 2);
                        tty1 = line2y1 - (hb / 2) + (ha / 2);
                        // ttx2:=line2x1;
                        ttx2 = line2x1;
                        // tty2:=line2y1+(hb div 2)-(ha div 2);
                        tty2 = line2y1 + (hb / 2) - (ha / 2);
                        // orgx:=line2x1;
                        orgx = line2x1;
                        // orgy:=line2y1;
                        orgy = line2y1;
                        // textcharrotatettx1tty1(angle);
                        textcharrotatettx1tty1(angle);
                        // textcharrotatettx2tty2(angle);
                        textcharrotatettx2tty2(angle);
                        // line2x1:=ttx1;
                        line2x1 = ttx1;
                        // line2y1:=tty1;
                        line2y1 = tty1;
                        // line2x2:=ttx2;
                        line2x2 = ttx2;
                        // line2y2:=tty2;
                        line2y2 = tty2;
                        // end;
                    }
                    // end;
                }
                // if ha<hb then line2radius:=trunc(ha/2) else line2radius:=trunc(hb/2);
                if (ha < hb) line2radius = (int)(ha / 2); else line2radius = (int)(hb / 2);
                // line2shape:=0;
                line2shape = 0;
                // if (slibrary[ebx+2]and set12)<>0 then line2shape:=1;
                if ((slibrary[ebx + 2] & set12) != 0) line2shape = 1;
                // twolines2();
                twolines2();
                // if segerrorq<>0 then begin
                if (segerrorq != 0)
                {
                    // clrerrsq:=1;
                    clrerrsq = 1;
                    // symboldata[edistart+2]:=symboldata[edistart+2]or set10;
                    symboldata[edistart + 2] = symboldata[edistart + 2] | set10;
                    // symboldata[esistart+2]:=symboldata[esistart+2]or set10;
                    symboldata[esistart + 2] = symboldata[esistart + 2] | set10;
                    //end;
                }
            }
            // ebx:=ebx+(2*3);
            ebx = ebx + (2 * 3);
            // until (1=0);
        }
    // end;
    }

    // function angleofline(x1,y1,x2,y2:integer):double;
    double angleofline(int x1, int y1, int x2, int y2)
    {
        // begin
        // if (x1=x2)and(y1=y2) then exit 0;
        if (x1 == x2 && y1 == y2) return 0;
        // angle starts at 0 and becomes 360 below, so the result carries an extra full turn and is
        // never reduced. The value is the bearing of (x1,y1) seen from (x2,y2), measured from +y
        // toward +x, plus 360 or 720. It lies between about 450 and 990, so callers must take it
        // modulo 360. Example: (10,0) and (0,0) give 810, a bearing of 90. Equal points return 0
        // before this, which is the same bearing modulo 360 as a point straight along +y, since
        // (0,10) and (0,0) give 720.
        double angle = 0;
        // angle:=360-angle;
        angle = 360 - angle;
        // a3 and c6 hold the signed offset from (x2,y2) to (x1,y1) and pick the quadrant. da and
        // d9 give its size.
        double a3;
        // a3:=x1-x2;
        a3 = x1 - x2;
        double c6;
        // c6:=y1-y2;
        c6 = y1 - y2;
        double da;
        // da:=abs(x1-x2);
        da = abs(x1 - x2);
        // The 1e-17 below keeps the ratio finite, and a horizontal offset gives about 90 degrees.
        double d9;
        // d9:=abs(y1-y2);
        d9 = abs(y1 - y2);
        // if d9=0 then d9:=1e-17;
        if (d9 == 0) d9 = 1e-17;
        // db*radians gives degrees. No division back follows, so the result stays in degrees.
        double db;
        // db:=system.math.atan(da/d9);
        db = Math.Atan(da / d9);
        // if db<0 then db:=-db;
        if (db < 0) db = -db;
        // db:=db*radians;
        db = db * radians;
        // db:=db+(360/2);
        db = db + (360 / 2);
        // if (a3>=0) and (c6<0) then db:=360/2-db;
        if ((a3 >= 0) && (c6 < 0)) db = 360 / 2 - db;
        // if (a3<0) and (c6<0) then db:=360/2+db;
        if ((a3 < 0) && (c6 < 0)) db = 360 / 2 + db;
        // if (a3<0) and (c6>=0) then db:=360-db;
        if ((a3 < 0) && (c6 >= 0)) db = 360 - db;
        // db:=db+angle+(360/2);
        db = db + angle + (360 / 2);
        // angleofline:=db;
        return db;
        // end;
    }
    }
}

/*
 * Prints a board layout onto a page: tracks net by net and layer by layer, vias where consecutive
 * track points change layer, and placed symbols with their tracks, stroke-font text and pads. Most
 * steps pass coordinates through shared Form1 fields (tx1, ty1, tx2, ty2, radius, orgx, orgy,
 * angle, textx and others). Each caller must load these fields before calling a drawing helper,
 * and the helpers overwrite them. Each shape is mirrored about the centre of the bstartx..bendx,
 * bstarty..bendy window when a print mirror flag is 1, then clipped to that window, shifted to its
 * corner and scaled by printscalemx/printscalemy before GDI+ draws it. Colours swap with
 * printinvertq, the grey routines widen shapes by twice ppwidth, and decstring is a separate
 * number formatter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace britefen
{
    public partial class Form1 : Form
    {

/// <summary>
/// Draws one library pad record at slibrary[ebx] (x, y, flags, drill, width, height) in solid
/// colour with a drill hole, placed by SYMBOLSTARTX/Y, SYMBOLANGLE and SCHEMSTARTX/y; black on
/// white unless printinvertq is set. Unlike greyprintsdraw_sensible_pad it checks no layer byte and
/// adds no ppwidth.
/// </summary>
private void printsdraw_sensible_pad(PrintPageEventArgs e, int ebx)
{
int k,l,m,n;
Color colour;
if(printinvertq==0) colour=Color.Black;  else colour=Color.White;
Color fcolour;
if(printinvertq==0) fcolour=Color.White;  else fcolour=Color.Black;

// The pad centre is made relative to the library origin, flipped if the symbol is, turned by
// SYMBOLANGLE with orgx/orgy at (0,0), then moved to the symbol's board position.
tx1=slibrary[ebx]-SCHEMSTARTX;
ty1=slibrary[ebx+1]-SCHEMSTARTy;
m=slibrary[ebx+3];
// n keeps the unscaled drill size; a zero drill means no hole is drawn.
n=m;
tx1=NEGDXIFSFLIPPED(tx1);
angle=SYMBOLANGLE;
orgx=0;orgy=0;
textcharrotatetx1ty1(angle);
tx1+=SYMBOLSTARTX;
ty1+=SYMBOLSTARTY;

if(printmirroryq==1)
{
tx1=printmirrory(tx1);
}
if(printmirrorxq==1)
{
ty1=printmirrorx(ty1);
}

// Only the pad centre is clipped, so a pad whose centre lies outside the window is skipped whole
// even if part of it would show.
if(tx1<bstartx) return;
if(tx1>=bendx) return;
if(ty1<bstarty) return;
if(ty1>=bendy) return;

// Width k and height l are scaled separately in x and y; m becomes the scaled drill diameter.
k=slibrary[ebx+4];k=printscalemx(k);
l=slibrary[ebx+5];l=printscalemy(l);
m=printscalemx(m);

tx1-=bstartx;ty1-=bstarty;
tx1=printscalemx(tx1);ty1=printscalemy(ty1);

// With set12 set, the pad is one line with the default flat caps, so it prints as a rectangle: the
// long side sets the length and the short side the pen width. For example, k=60 and l=40 give a
// line from tx1-30 to tx1+30 that is 40 wide.
if((slibrary[ebx+2]&set12)!=0)
{
if(k>=l)
{
ttx1=tx1-k/2;tty1=ty1;
ttx2=tx1+k/2;tty2=ty1;

// The end points are turned by the symbol angle about the pad centre, after scaling.
orgx=tx1;orgy=ty1;
textcharrotatettx1tty1(angle);
textcharrotatettx2tty2(angle);

Pen	aa=new Pen(colour);
aa.Width=l;
e.Graphics.DrawLine(aa,ttx1,tty1,ttx2,tty2);
aa.Dispose();

if(n!=0)
{
	SolidBrush drillholebrush=new SolidBrush(fcolour);
	e.Graphics.FillEllipse(drillholebrush,tx1-m/2,ty1-m/2,m,m);
}

return;

}

else
{
// When the pad is taller than wide, the line runs vertically and the pen takes the width k.
ttx1=tx1;tty1=ty1-l/2;
ttx2=tx1;tty2=ty1+l/2;

orgx=tx1;orgy=ty1;
textcharrotatettx1tty1(angle);
textcharrotatettx2tty2(angle);
Pen	aa=new Pen(colour);
aa.Width=k;
e.Graphics.DrawLine(aa,ttx1,tty1,ttx2,tty2);
aa.Dispose();

if(n!=0)
{
	SolidBrush drillholebrush=new SolidBrush(fcolour);
	e.Graphics.FillEllipse(drillholebrush,tx1-m/2,ty1-m/2,m,m);
}

return;

}
}

// Without set12 the pad has round ends: the line is shortened by half the short side at each end,
// and a disc of that diameter caps each end. For example, k=60 and l=40 give ends at tx1-10 and
// tx1+10, with discs reaching tx1-30 and tx1+30.
if((slibrary[ebx+2]&set12)==0)
{
if(k>=l)
{
ttx1=tx1-k/2+l/2;tty1=ty1;
ttx2=tx1+k/2-l/2;tty2=ty1;

orgx=tx1;orgy=ty1;
textcharrotatettx1tty1(angle);
textcharrotatettx2tty2(angle);

Pen	aa=new Pen(colour);
aa.Width=l;
e.Graphics.DrawLine(aa,ttx1,tty1,ttx2,tty2);
aa.Dispose();

	SolidBrush bfc=new SolidBrush(colour);
	e.Graphics.FillEllipse(bfc,ttx1-l/2,tty1-l/2,l,l);
	SolidBrush bff=new SolidBrush(colour);
	e.Graphics.FillEllipse(bff,ttx2-l/2,tty2-l/2,l,l);

// The drill hole is painted last, in the opposite colour, centred on the pad.
if(n!=0)
{
	SolidBrush drillholebrush=new SolidBrush(fcolour);
	e.Graphics.FillEllipse(drillholebrush,tx1-m/2,ty1-m/2,m,m);
}

}

else
{
ttx1=tx1;tty1=ty1-l/2+k/2;
ttx2=tx1;tty2=ty1+l/2-k/2;

orgx=tx1;orgy=ty1;
textcharrotatettx1tty1(angle);
textcharrotatettx2tty2(angle);
Pen	aa=new Pen(colour);
aa.Width=k;
e.Graphics.DrawLine(aa,ttx1,tty1,ttx2,tty2);
aa.Dispose();

	SolidBrush bf=new SolidBrush(colour);
	e.Graphics.FillEllipse(bf,ttx1-k/2,tty1-k/2,k,k);
	SolidBrush bff=new SolidBrush(colour);
	e.Graphics.FillEllipse(bff,ttx2-k/2,tty2-k/2,k,k);

if(n!=0)
{
	SolidBrush drillholebrush=new SolidBrush(fcolour);
	e.Graphics.FillEllipse(drillholebrush,tx1-m/2,ty1-m/2,m,m);
}

return;
}
}


}


/// <summary>
/// Reflects an x coordinate about the middle of bstartx..bendx; e.g. bstartx=100, bendx=300 gives
/// centre 200, so 150 maps to 250 and 300 to 100.
/// </summary>
private int printmirrory(int x)
{
int mqq;
mqq=bendx-bstartx;mqq=mqq/2;mqq+=bstartx;
x-=mqq;
x=-x;

x+=mqq;
return(x);
}

/// <summary>
/// Same reflection for a y coordinate, about the middle of bstarty..bendy.
/// </summary>
private int printmirrorx(int x)
{
int mqq;
mqq=bendy-bstarty;mqq=mqq/2;mqq+=bstarty;
x-=mqq;
x=-x;

x+=mqq;
return(x);
}

/// <summary>
/// Prints one board text record at textdata[ebx]: x, y, flags (set11 means flipped), size, angle
/// and width, followed by character codes up to a 255 terminator.
/// </summary>
private void greyprintdrawonetext(PrintPageEventArgs e, int ebx)
{
thistextflip=0;
if((textdata[ebx+2]&set11)!=0) thistextflip=1; // flip
textx=textdata[ebx];
texty=textdata[ebx+1];
orgtextx=textdata[ebx];
orgtexty=textdata[ebx+1];
toriginx1=textdata[ebx];
toriginy1=textdata[ebx+1];
thistextwidth=textdata[ebx+5];
thistextsize=textdata[ebx+3];
// tangle2 is cleared here, whereas symbol text sets it to SYMBOLANGLE.
tangle1=textdata[ebx+4];tangle2=0.0;
ebx+=6;

while(textdata[ebx]!=255)
{
greyprinttextchar(e,textdata[ebx]);
// Every character advances by one fixed cell, divsize(200), whatever its shape.
textx+=divsize(200);
ebx+=1;
}

}

/// <summary>
/// Walks the placed symbols in symboldata from index 1 until a 65535 entry; lastbx holds the
/// current record and is read by greyprintsy_sub.
/// </summary>
private void greyprintsymbols(PrintPageEventArgs e)
{
int k;
lastbx=1;
onagain:
k=lastbx;
if(symboldata[k]==65535) goto gpsexit;
// The symbol's library name starts at word 12 and ends at 255; it is gathered into schemnamebuff
// for the lookup.
k=lastbx+12;
schemnamebuff="";
while(symboldata[k]!=255)
{
schemnamebuff+=(Char)(symboldata[k]);
k++; 
}

if(schem_name_existq()==0)
{
MessageBox.Show("Fatal error reading library","Draw symbols.");
Application.Exit();
}

greyprintsy_sub(e);

// fulldioversymbol gives the index of the next placed symbol.
lastbx=fulldioversymbol(lastbx);
goto onagain;

gpsexit: ;
}

/// <summary>
/// A net record holds 16 name words, then points of 9 words each (x and y at words 0 and 1, the
/// layer in the low byte of word 2, the width in word 6, via sizes in words 7 and 8), then a reset0
/// marker. A 65535 entry ends the list.
/// </summary>
private void greyprintnettracks(PrintPageEventArgs e)
{
int k;
int kk;
string str;
int ebx,bx;

// The whole list is walked once per layer, starting at displaystartlayer and stepping modulo 256
// until it wraps back, so later layers paint over earlier ones.
drawonetracklayer=displaystartlayer;

tracksdisplayagain:

bx=1;

onagain:
if(trackdata[bx]==65535) goto nexty;
str="";
for(ebx=1;ebx<=0x10;ebx++)
{
str+=(Char)(trackdata[bx]);
bx+=1;
}

fgoagain:
kk=trackdata[bx+9+2]&0xff;
if(kk!=drawonetracklayer) goto jslooparound;
if(layerenabled(kk)==0) goto skipdraw;
if(kk==0) goto skipdraw;
k=trackdata[bx+9+6];
radius=k;
tx1=trackdata[bx];
ty1=trackdata[bx+1];
tx2=trackdata[bx+9];
ty2=trackdata[bx+1+9];

// Tracks of the net named in powerplanenets for this layer are skipped; kk-1 is valid because kk
// is at least 1 here.
if(str!=powerplanenets[kk-1]) greyprintdrawtrack(e);

skipdraw:
jslooparound:
bx+=9;
// When the point after bx is reset0, bx skips that last point and the marker to reach the next
// net.
if(trackdata[bx+9]!=reset0) goto fgoagain;
bx+=9+1;
goto onagain;

nexty:
drawonetracklayer++;drawonetracklayer&=0xff;
if(drawonetracklayer!=displaystartlayer) goto tracksdisplayagain;

// Vias are drawn in a second walk after every layer, so they lie on top of the tracks.
bx=1;
pcb_vias_loop:
if(trackdata[bx]==65535) goto nextz;

bx+=0x10;
greyprintdrawvias(e,bx);
vialoopa:
bx+=9;
if(trackdata[bx]!=reset0) goto vialoopa;
bx+=1;	// jump reset0 marker
goto pcb_vias_loop;

nextz: ;

}

/// <summary>
/// Draws one board-text character from the stroke font in textdata2. Codes 32 to 128 each have a
/// 32-word slot. Words are read in pairs as the two ends of a stroke, each packing x in the low
/// byte and y above set8. A low byte of 0xff ends the glyph.
/// </summary>
private void greyprinttextchar(PrintPageEventArgs e, int inputchar)
{
int k;
int lebx;
int olebx;
int oleby;
int bufw1,bufh1;


inputchar-=32;
if(inputchar<0 || inputchar>=97) return;
lebx=inputchar*32;
// Centres the glyph on a 150 by 200 cell: half of each scaled size is taken off x and added to y.
bufw1=150;
bufw1=divsize(bufw1);
bufw1/=2;
bufh1=200;
bufh1=divsize(bufh1);
bufh1/=2;

onagain:
k=textdata2[lebx]&0xff;
if(k==0xff) return;

tx1=divsize(k);tx1+=textx;
tx1-=bufw1;
orgx=toriginx1;orgy=toriginy1;
angle=(int)tangle1;

// Glyph y is negated because font y grows upward while page y grows downward.
ty1=-(divsize(textdata2[lebx]/set8));ty1+=texty;
ty1+=bufh1;

k=textdata2[lebx+1]&0xff;k=divsize(k);k+=textx;
k-=bufw1;
olebx=k;
k=textdata2[lebx+1]/set8;k=-(divsize(k));k+=texty;
k+=bufh1;
oleby=k;

tx2=olebx;
ty2=oleby;

/* !texflip? */
if(thistextflip!=0)
{
	/* !!texflip */
	tx1-=orgtextx;tx1=-tx1;tx1+=orgtextx;
	tx2-=orgtextx;tx2=-tx2;tx2+=orgtextx;
}

// After the optional mirror about orgtextx, the strokes are turned by tangle1 about toriginx1/y1,
// then by tangle2 about toriginx2/y2.
textcharrotatetx1ty1(angle);
textcharrotatetx2ty2(angle);

orgx=toriginx2;orgy=toriginy2;
angle=(int)tangle2;

textcharrotatetx1ty1(angle);
textcharrotatetx2ty2(angle);

radius=1;
greyprintdrawline(e,tx1,ty1,tx2,ty2,thistextwidth);

// Strokes are separate pairs rather than a polyline, so the next stroke starts two words on.
lebx+=2;
goto onagain;

}

/// <summary>
/// Prints the symbol at lastbx from its library entry at lastschemdi, where the header, tracks,
/// texts, pads and pin records follow one another; each drawing step returns the index where the
/// next section starts.
/// </summary>
private void greyprintsy_sub(PrintPageEventArgs e)
{
int t;int lbx;
int k;

int l;int m;int n;

lbx=lastbx;
SYMBOLSTARTX=symboldata[lbx];
SYMBOLSTARTY=symboldata[lbx+1];
// The angle comes from word 10 of the placement, the flip from bit set11 of word 2, and the pad
// layer from word 9.
SYMBOLANGLE=symboldata[lbx+10];
SYMBOLFLIPPEDq=0;
if((symboldata[lbx+2]&set11)!=0) SYMBOLFLIPPEDq=1;
symbolpinpadlayer=symboldata[lbx+9];

t=lastschemdi;
SCHEMSTARTX=slibrary[t];
SCHEMSTARTy=slibrary[t+1];
globalrefsize=slibrary[t+4]&0xff;
// Word 4 packs the reference size in its low byte and the width in the next byte; a width of 0 is
// raised to 1.
globalrefwidth=(slibrary[t+4]/256)&0xff;
if(globalrefwidth==0) globalrefwidth=1;

t=lastschemdi+schdefdatawidth;
t=slibrarypast255(t);

t=greyprintdrawsymboltracks(e,t);
t=greyprintdrawsymboltext(e,t);

pinloop:
if(slibrary[t]==0xffff) {t++;goto dpads;}

if(symbolpadsenabled!=0)
{
	k=slibrary[t+2]&0xff;
	// Before the enable check, the pad's layer byte is mapped through choosepinpadlayer with the
	// symbol's pin pad layer; pad records are 6 words and end at 0xffff.
	k=choosepinpadlayer(k,symbolpinpadlayer);
	if(layerenabled(k)!=0) greyprintsdraw_sensible_pad(e,t);
}

t+=6;
goto pinloop;

dpads:

pinname:
if(slibrary[t]==0xffff) return;

// A pin record is a 10-word header followed by a 255-terminated name; the pin position is
// transformed the same way as a pad centre.
tx1=slibrary[t];
ty1=slibrary[t+1];

tx1-=SCHEMSTARTX;
ty1-=SCHEMSTARTy;
tx1=NEGDXIFSFLIPPED(tx1);
angle=SYMBOLANGLE;
orgx=0;orgy=0;
textcharrotatetx1ty1(angle);
tx1+=SYMBOLSTARTX;
ty1+=SYMBOLSTARTY;
// Size is the two low bits of word 3 plus one, times 15, so 0 gives 15 and 3 gives 60.
thistextsize=(slibrary[t+3]&3)+1;thistextsize*=15;
if(pinnameenabled==0) goto nopname;
thistextflip=0;

k=t;
// The name origin is words 8 and 9, moved from the library origin to the symbol position; the
// angle is the low two bits of word 7 in steps of 90 degrees.
l=slibrary[k+8];
l-=SCHEMSTARTX;
l+=SYMBOLSTARTX;
m=slibrary[k+9];
m-=SCHEMSTARTy;
m+=SYMBOLSTARTY;
textx=l;
texty=m;
orgtextx=l;
orgtexty=m;
l=slibrary[k+8];
l-=SCHEMSTARTX;
l+=SYMBOLSTARTX;
toriginx1=l;
m=slibrary[k+9];
m-=SCHEMSTARTy;
m+=SYMBOLSTARTY;
toriginy1=m;
tangle1=(slibrary[k+7]&3)*90;
toriginx2=SYMBOLSTARTX;toriginy2=SYMBOLSTARTY;
tangle2=SYMBOLANGLE;
k+=10;

// Steps over the name characters up to 255, advancing textx one cell for each.
loopnexta:
n=slibrary[k];k+=1;
if(n==255) goto nopname;
textx+=divsize(200);
goto loopnexta;

nopname:
if(pinnumberenabled==0) goto nopnumber;

k=t;
thistextflip=0;
l=slibrary[k+4];
l-=SCHEMSTARTX;
l+=SYMBOLSTARTX;
m=slibrary[k+5];
m-=SCHEMSTARTy;
m+=SYMBOLSTARTY;
textx=l;
texty=m;
orgtextx=l;
orgtexty=m;
l=slibrary[k+4];
l-=SCHEMSTARTX;
l+=SYMBOLSTARTX;
toriginx1=l;
m=slibrary[k+5];
m-=SCHEMSTARTy;
m+=SYMBOLSTARTY;
toriginy1=m;
tangle1=(slibrary[k+7]&3)*90;
toriginx2=SYMBOLSTARTX;toriginy2=SYMBOLSTARTY;
tangle2=SYMBOLANGLE;

nopnumber:
t+=10;
t=slibrarypast255(t);
goto pinname;

}

/// <summary>
/// bx is the first point of a net; starting from the second point, puts a via at each point whose
/// layer byte differs from the next point's, with sizes from words 7 and 8. Stops when either point
/// is reset0.
/// </summary>
private void greyprintdrawvias(PrintPageEventArgs e, int bx)
{
bx+=9;
labela:
if(trackdata[bx]==reset0) return;
if(trackdata[bx+9]==reset0) return;
int p;
int q;
p=trackdata[bx+2]&0xff;
q=trackdata[bx+2+9]&0xff;
if(p==q) goto holelabel;
greyprintvia(e,trackdata[bx],trackdata[bx+1],trackdata[bx+7],trackdata[bx+8]);
holelabel:
bx+=9;
goto labela;
}

/// <summary>
/// Prints symbol polylines until a 65535 entry and returns the index just past it.
/// </summary>
private int greyprintdrawsymboltracks(PrintPageEventArgs e, int di)
{
while(slibrary[di]!=65535)
{
di=greyprintdrawsymboltrack(e,di);
}
return(di+1);
}

/// <summary>
/// Each text record has a 6-word header (x, y, flags with the layer in the low byte and set11 as
/// flip, size, angle bits, width), then characters up to 255; 65535 ends the list.
/// </summary>
private int greyprintdrawsymboltext(PrintPageEventArgs e, int di)
{
int t;
int k,l;

nexttextlabel:
if(slibrary[di]==65535) goto gsSdoneasit;

thistextsize=slibrary[di+3];
thistextwidth=slibrary[di+5];
thistextflip=0;
if((slibrary[di+2]&set11)!=0) thistextflip=1;
// The start point is only moved to the symbol position here; the symbol's flip and rotation are
// applied per stroke in greyprinttextchar2.
k=slibrary[di];
k-=SCHEMSTARTX;
k+=SYMBOLSTARTX;
l=slibrary[di+1];
l-=SCHEMSTARTy;
l+=SYMBOLSTARTY;
textx=k;
texty=l;
orgtextx=k;
orgtexty=l;
k=slibrary[di];
k-=SCHEMSTARTX;
k+=SYMBOLSTARTX;
toriginx1=k;
l=slibrary[di+1];
l-=SCHEMSTARTy;
l+=SYMBOLSTARTY;
toriginy1=l;
tangle1=(slibrary[di+4]&3)*90;
toriginx2=SYMBOLSTARTX;toriginy2=SYMBOLSTARTY;
tangle2=SYMBOLANGLE;
t=slibrary[di+2]&0xff;	/* layer */
di+=6;
gsSDyeah:
k=slibrary[di];di+=1;
if(k==255) goto gsnextSsymboltext;

// Layer-0 characters are not drawn, but textx still advances.
if(t!=0)
greyprinttextchar2(e,k);
textx+=divsize(200);
goto gsSDyeah;
gsnextSsymboltext:
goto nexttextlabel;
gsSdoneasit:
return(di+1);

}

/// <summary>
/// Points are 4 words (x, y, layer, width) and the polyline ends at reset0. Each segment runs from
/// the point 4 words back to the point at di and uses di's layer and width.
/// </summary>
private int greyprintdrawsymboltrack(PrintPageEventArgs e, int di)
{
int k;

di+=4;

tracksloop4:
k=di-4;
tx1=slibrary[k];
ty1=slibrary[k+1];
tx2=slibrary[di];
ty2=slibrary[di+1];

tx1-=SCHEMSTARTX;
ty1-=SCHEMSTARTy;
tx2-=SCHEMSTARTX;
ty2-=SCHEMSTARTy;

tx1=NEGDXIFSFLIPPED(tx1);
tx2=NEGDXIFSFLIPPED(tx2);
angle=SYMBOLANGLE;
orgx=0;orgy=0;

textcharrotatetx1ty1(angle);
textcharrotatetx2ty2(angle);
tx1+=SYMBOLSTARTX;
ty1+=SYMBOLSTARTY;
tx2+=SYMBOLSTARTX;
ty2+=SYMBOLSTARTY;

radius=slibrary[di+3];

k=slibrary[di+2]&0xff;
if(k==0) goto sodreset;
if(layerenabled(k)==0) goto sodreset;
// A segment prints only when its layer is nonzero and enabled and symbol tracks are switched on.
if(symboltracksenabled==0) goto sodreset;

greyprintdrawtrack(e);
sodreset:
di+=4;
if(slibrary[di]!=reset0) goto tracksloop4;

return(di+1);

}

/// <summary>
/// Works like greyprinttextchar, but calls funcanglety1tx1/funcanglety2tx2 in place of the first
/// rotation, then mirrors about toriginx2 when the symbol is flipped, before turning by tangle2.
/// </summary>
private void greyprinttextchar2(PrintPageEventArgs e, int inputchar)
{
int k;
int lebx;
int olebx;
int oleby;
int bufw1,bufh1;


inputchar-=32;
if(inputchar<0 || inputchar>=97) return;
lebx=inputchar*32;
bufw1=150;
bufw1=divsize(bufw1);
bufw1/=2;
bufh1=200;
bufh1=divsize(bufh1);
bufh1/=2;

onagain:
k=textdata2[lebx]&0xff;
if(k==0xff) return;

tx1=divsize(k);tx1+=textx;
tx1-=bufw1;
orgx=toriginx1;orgy=toriginy1;
angle=(int)tangle1;

ty1=-(divsize(textdata2[lebx]/set8));ty1+=texty;
ty1+=bufh1;

k=textdata2[lebx+1]&0xff;k=divsize(k);k+=textx;
k-=bufw1;
olebx=k;
k=textdata2[lebx+1]/set8;k=-(divsize(k));k+=texty;
k+=bufh1;
oleby=k;

tx2=olebx;
ty2=oleby;

/* !texflip? */
if(thistextflip!=0)
{
	/* !!texflip */
	tx1-=orgtextx;tx1=-tx1;tx1+=orgtextx;
	tx2-=orgtextx;tx2=-tx2;tx2+=orgtextx;
}

funcanglety1tx1();
funcanglety2tx2();

if(SYMBOLFLIPPEDq!=0)
{
	tx1-=toriginx2;tx1=-tx1;tx1+=toriginx2;
	tx2-=toriginx2;tx2=-tx2;tx2+=toriginx2;
}

orgx=toriginx2;orgy=toriginy2;
angle=(int)tangle2;

/* rotate through symbol */
textcharrotatetx1ty1(angle);
textcharrotatetx2ty2(angle);

/* drawline tx1,ty1,tx2,ty2 */
greyprintdrawline(e,tx1,ty1,tx2,ty2,thistextwidth);

lebx+=2;
goto onagain;

}

/// <summary>
/// Grey-print form of printsdraw_sensible_pad. Colours are swapped, width and height grow by
/// 2*ppwidth before scaling, a zero layer byte skips the pad, and no drill hole is drawn. For
/// example, ppwidth 5 makes a 60 by 40 pad 70 by 50.
/// </summary>
private void greyprintsdraw_sensible_pad(PrintPageEventArgs e, int ebx)
{
int k,l,m;
Color colour;
if(printinvertq!=0) colour=Color.Black;  else colour=Color.White;
tx1=slibrary[ebx]-SCHEMSTARTX;
ty1=slibrary[ebx+1]-SCHEMSTARTy;
m=slibrary[ebx+3];
tx1=NEGDXIFSFLIPPED(tx1);
angle=SYMBOLANGLE;
orgx=0;orgy=0;
textcharrotatetx1ty1(angle);
tx1+=SYMBOLSTARTX;
ty1+=SYMBOLSTARTY;

if(printmirroryq==1)
{
tx1=printmirrory(tx1);
}
if(printmirrorxq==1)
{
ty1=printmirrorx(ty1);
}

if(tx1<bstartx) return;
if(tx1>=bendx) return;
if(ty1<bstarty) return;
if(ty1>=bendy) return;

k=slibrary[ebx+4];k+=(ppwidth*2);
k=printscalemx(k);
l=slibrary[ebx+5];l+=(ppwidth*2);
l=printscalemy(l);
m=printscalemx(m);

tx1-=bstartx;ty1-=bstarty;
tx1=printscalemx(tx1);ty1=printscalemy(ty1);

if((slibrary[ebx+2]&0xff)==0) return;

if((slibrary[ebx+2]&set12)!=0)
{
if(k>=l)
{
ttx1=tx1-k/2;tty1=ty1;
ttx2=tx1+k/2;tty2=ty1;

orgx=tx1;orgy=ty1;
textcharrotatettx1tty1(angle);
textcharrotatettx2tty2(angle);

Pen	aa=new Pen(colour);
aa.Width=l;
e.Graphics.DrawLine(aa,ttx1,tty1,ttx2,tty2);
aa.Dispose();

return;

}

else
{
ttx1=tx1;tty1=ty1-l/2;
ttx2=tx1;tty2=ty1+l/2;

orgx=tx1;orgy=ty1;
textcharrotatettx1tty1(angle);
textcharrotatettx2tty2(angle);
Pen	aa=new Pen(colour);
aa.Width=k;
e.Graphics.DrawLine(aa,ttx1,tty1,ttx2,tty2);
aa.Dispose();

return;

}
}

if((slibrary[ebx+2]&set12)==0)
{
if(k>=l)
{
ttx1=tx1-k/2+l/2;tty1=ty1;
ttx2=tx1+k/2-l/2;tty2=ty1;

orgx=tx1;orgy=ty1;
textcharrotatettx1tty1(angle);
textcharrotatettx2tty2(angle);

Pen	aa=new Pen(colour);
aa.Width=l;
e.Graphics.DrawLine(aa,ttx1,tty1,ttx2,tty2);
aa.Dispose();

	SolidBrush bfc=new SolidBrush(colour);
	e.Graphics.FillEllipse(bfc,ttx1-l/2,tty1-l/2,l,l);
	SolidBrush bff=new SolidBrush(colour);
	e.Graphics.FillEllipse(bff,ttx2-l/2,tty2-l/2,l,l);

return;

}

else
{
ttx1=tx1;tty1=ty1-l/2+k/2;
ttx2=tx1;tty2=ty1+l/2-k/2;

orgx=tx1;orgy=ty1;
textcharrotatettx1tty1(angle);
textcharrotatettx2tty2(angle);
Pen	aa=new Pen(colour);
aa.Width=k;
e.Graphics.DrawLine(aa,ttx1,tty1,ttx2,tty2);
aa.Dispose();

	SolidBrush bf=new SolidBrush(colour);
	e.Graphics.FillEllipse(bf,ttx1-k/2,tty1-k/2,k,k);
	SolidBrush bff=new SolidBrush(colour);
	e.Graphics.FillEllipse(bff,ttx2-k/2,tty2-k/2,k,k);

return;
}
}


}


/// <summary>
/// Fills a disc centred on (x, y) whose diameter is osize plus 2*ppwidth, scaled in x; the centre
/// is mirrored and clipped like a pad centre.
/// </summary>
private void greyprintvia(PrintPageEventArgs e, int x, int y, int isize, int osize)
{

int x1,y1;

Color colour=Color.White; if(printinvertq!=0) colour=Color.Black;

if(printmirroryq==1)
{
x=printmirrory(x);
}
if(printmirrorxq==1)
{
y=printmirrorx(y);
}

if(x<bstartx) return;
if(x>=bendx) return;
if(y<bstarty) return;
if(y>=bendy) return;

x1=osize;x1+=(ppwidth*2);
x1=printscalemx(x1);
y1=isize;y1+=(ppwidth*2);
y1=printscalemx(y1);

x-=bstartx;y-=bstarty;
x=printscalemx(x);y=printscalemy(y);

SolidBrush	viabrush=new SolidBrush(colour);
e.Graphics.FillEllipse(viabrush,x-x1/2,y-x1/2,x1,x1);
viabrush.Dispose();

}

/// <summary>
/// Prints the segment held in tx1..ty2 with width radius, overwriting both. A segment is dropped
/// only when both ends lie beyond the same edge, so segments crossing the window are kept.
/// </summary>
private void greyprintdrawtrack(PrintPageEventArgs e)
{

Color colour=Color.White;
if(printinvertq!=0) colour=Color.Black;

if(printmirroryq==1)
{
tx1=printmirrory(tx1);
tx2=printmirrory(tx2);
}
if(printmirrorxq==1)
{
ty1=printmirrorx(ty1);
ty2=printmirrorx(ty2);
}

if(tx1<bstartx && tx2<bstartx) return;
if(tx1>bendx && tx2>bendx) return;
if(ty1<bstarty && ty2<bstarty) return;
if(ty1>bendy && ty2>bendy) return;

adjusttx1ty1tx2ty2();

tx1=printscalemx(tx1);
ty1=printscalemy(ty1);
tx2=printscalemx(tx2);
ty2=printscalemy(ty2);
radius+=(ppwidth*2);
radius=printscalemx(radius);
Pen	aa=new Pen(colour);
aa.Width=radius;
e.Graphics.DrawLine(aa,tx1,ty1,tx2,ty2);
aa.Dispose();
SolidBrush	fcp=new SolidBrush(colour);
// Discs the size of the pen width at both ends give the track round ends.
e.Graphics.FillEllipse(fcp,tx1-radius/2,ty1-radius/2,radius,radius);
e.Graphics.FillEllipse(fcp,tx2-radius/2,ty2-radius/2,radius,radius);

}

/// <summary>
/// Works like greyprintdrawtrack but takes its coordinates and width as arguments, mirrors them
/// through tx1..ty2, and subtracts the window corner itself.
/// </summary>
private void greyprintdrawline(PrintPageEventArgs e, int x1, int y1, int x2, int y2, int radius)
{

Color colour=Color.White;
if(printinvertq!=0) colour=Color.Black;

radius+=(ppwidth*2);

tx1=x1;ty1=y1;tx2=x2;ty2=y2;
if(printmirroryq==1)
{
tx1=printmirrory(tx1);
tx2=printmirrory(tx2);
}
if(printmirrorxq==1)
{
ty1=printmirrorx(ty1);
ty2=printmirrorx(ty2);
}

x1=tx1;y1=ty1;x2=tx2;y2=ty2;
if(x1<bstartx && x2<bstartx) return;
if(x1>bendx && x2>bendx) return;
if(y1<bstarty && y2<bstarty) return;
if(y1>bendy && y2>bendy) return;
x1-=bstartx;y1-=bstarty;
x2-=bstartx;y2-=bstarty;
radius=printscalemx(radius);
x1=printscalemx(x1);
y1=printscalemy(y1);
x2=printscalemx(x2);
y2=printscalemy(y2);
Pen	aa=new Pen(colour);
aa.Width=radius;
e.Graphics.DrawLine(aa,x1,y1,x2,y2);
aa.Dispose();
SolidBrush	fcp=new SolidBrush(colour);
e.Graphics.FillEllipse(fcp,x1-radius/2,y1-radius/2,radius,radius);
e.Graphics.FillEllipse(fcp,x2-radius/2,y2-radius/2,radius,radius);

}

/// <summary>
/// Formats ax as thousandths with up to three decimals. For an ax below AUTOPLACEENTRIES, 2500
/// gives "2.500", which is trimmed to "2.5", and 3000 gives "3".
/// </summary>
public string decstring(int ax)
{
string str,strp;
int dax;
str="";
/* ten thousands */
dax=ax/AUTOPLACEENTRIES;
ax%=AUTOPLACEENTRIES;
if(dax!=0) str+=Convert.ToString(dax);
dax=ax/1000;
ax%=1000;
str+=Convert.ToString(dax);
dax=ax/100;
ax%=100;
str+=".";
str+=Convert.ToString(dax);
dax=ax/10;
ax%=10;
str+=Convert.ToString(dax);
str+=Convert.ToString(ax);
strp="";
// Trailing zeros are removed one at a time, stopping at the point, so "10.000" becomes "10." and
// then "10".
for(;str[str.Length-1]=='0';str=strp)
{
strp="";for(var x=0;x<=str.Length-2;x++) strp+=str[x];
}
if(str[str.Length-1]=='.')
{
strp="";for(var x=0;x<=str.Length-2;x++) strp+=str[x];
str=strp;
}
return(str);
}

}
}

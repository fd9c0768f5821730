/*
 * Renders the editor's board items and cursor aids, and turns mouse positions into snapped board
 * coordinates. Board coordinates become screen pixels by subtracting the view centre (middlex,
 * middley), scaling by zoom with scalemx/scalemy and adding half the client size; mousemove runs
 * the inverse through mpyzoom and snapax. Most state is shared form fields: drawtrack reads
 * tx1..ty2, w1textchar reads textx/texty and the angle fields, and mousemove fills the rb* and
 * rubbertracks* fields that drawrubber reads during the repaint that Invalidate requests.
 * drawrubber calls setflipcoords before anglefix, because anglefix works on the flipip* fields and
 * returns its bend in fixx1/fixy1.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;

namespace pcbsymb52 {
/// <summary>
/// Form1 has type Form
/// </summary>

public partial class Form1 : System.Windows.Forms.Form
{
/// <summary>
/// Marks the reference point with an X whose arms reach mode_movevalue units from refx/refy, red
/// when hatchref is set. It then writes the character codes of reftypes from index reftype*8 up to
/// a 255 end marker, one glyph step apart, and finishes with the digits of 123 drawn by
/// pinsax2decradius.
/// </summary>
private void drawref(PaintEventArgs e)
{
int i,j,k,l;

Brush colorsel;
colorsel = System.Drawing.Brushes.White;
if ( hatchref != 0 ) colorsel=System.Drawing.Brushes.Red;

l=mode_movevalue;

i = refx-l;			x1 = i;
i = refx+l;			x2 = i;
i =	refy-l;			y1 = i;
i = refy+l;			y2 = i;
drawline(x1,y1,x2,y2,1,colorsel,e);

i = refx-l;			x1 = i;
i = refx+l;			x2 = i;
i = refy+l;			y1 = i;
i = refy-l;			y2 = i;

drawline(x1,y1,x2,y2,1,colorsel,e);

	thistextsize = globalrefsize;
	thistextwidth = globalrefwidth;
	textx = refx;			texty = refy;
	orgtextx = refx;		orgtexty = refy;
	tangle1 = 0;
	k = reftype *8;

_drawref20:
	j = reftypes[k];
	if ( j == 255 ) goto _drawref100;
	thistextflip = 0;
	w1textchar(j,colorsel,globalrefwidth,e);
	textx = textx+divsize(200);
	k++;
	goto _drawref20;

_drawref100:
	i = 123;
	pinsax2decradius(i,colorsel,globalrefwidth,e);
}
/// <summary>
/// Converts tx1,ty1 and tx2,ty2 in place from board to screen coordinates, so callers must reload
/// those fields before each call. The segment is skipped when both ends lie beyond the same window
/// edge by more than radius. Pens wider than 3 get round end discs, and when hatch is set a
/// quarter-width overlay is drawn, dark red unless the track brush is already dark red, in which
/// case green is used.
/// </summary>
private void drawtrack(Brush color, int radius, PaintEventArgs e)
{
int i;
Pen penselected;

tx1 -= middlex;		ty1 -= middley;		tx2 -= middlex;		ty2 -= middley;
tx1 = scalemx(tx1);	ty1 = scalemy(ty1);	tx2 = scalemx(tx2); ty2 = scalemy(ty2);
tx1 += ClientWidth/2;	ty1 += ClientHeight/2;	tx2 += ClientWidth/2;	ty2 += ClientHeight/2;
if ( ty1+radius < 0 && ty2+radius < 0 )return;
if ( ty1-radius > ClientHeight && ty2-radius > ClientHeight )return;
if ( tx1+radius < 0 && tx2+radius < 0 )return;
if ( tx1-radius > ClientWidth && tx2-radius > ClientWidth )return;

penselected = new Pen(color,radius);

e.Graphics.DrawLine(penselected,tx1,ty1,tx2,ty2);
if ( radius > 3 ){
e.Graphics.FillEllipse(color, tx1-radius/2,ty1-radius/2,radius,radius);
e.Graphics.FillEllipse(color, tx2-radius/2,ty2-radius/2,radius,radius);}

radius = radius / 4;

if(( radius > 0 ) && ( hatch != 0 )){
// colored hack line for tracks highlighting
Pen penhatch;
if ( color != System.Drawing.Brushes.DarkRed )
penhatch = new Pen(System.Drawing.Color.DarkRed,radius);
else
penhatch = new Pen(System.Drawing.Color.Green,radius);
e.Graphics.DrawLine(penhatch,tx1,ty1,tx2,ty2);}
}
/// <summary>
/// Converts a screen distance to board units by dividing by 4 and then doubling once for each zoom
/// step above 1, undoing scalemx. With zoom 3, 100 becomes 25 and then 100; with zoom 1 it stays
/// 25.
/// </summary>
private int mpyzoom(int ax)
{
ax = ax / 4; int e;

e = zoom;
_mpyzoom20:
if ( e <= 1 ) return ax;
ax = ax * 2;
e--;
goto _mpyzoom20;
}
/// <summary>
/// Writes ax in decimal at textx without leading zeros, advancing textx one glyph width after each
/// digit. The cascade finds the highest nonzero place and jumps into the label chain at that digit:
/// for 123 it enters at the hundreds label and prints 1, 2, 3. Zero prints a single 0, and the
/// chain holds at most five digits.
/// </summary>
private void pinsax2decradius(int ax, Brush color,int radius,PaintEventArgs e)
{
int i;
i = ax / 10000;	ax = ax % 10000;
if ( i != 0 ) goto _1pinsax2dec50;
i = ax /1000;		ax = ax % 1000;
if ( i != 0 )goto _1pinsax2dec30;
i = ax / 100;	ax = ax % 100;
if ( i != 0 )goto _1pinsax2dec20;
i = ax /10;		ax = ax % 10;
if ( i != 0 )goto _1pinsax2dec15;
i = ax;
w1textchar(i+48,color,radius,e);
return;
_1pinsax2dec50:
w1textchar(i+48,color,radius,e);
textx = textx + divsize(200);
i = ax / 1000;	ax = ax % 1000;
_1pinsax2dec30:
w1textchar(i+48,color,radius,e);
textx = textx + divsize(200);
i = ax/100;		ax = ax % 100;
_1pinsax2dec20:
w1textchar(i+48,color,radius,e);
textx = textx + divsize(200);
i = ax/10;		ax = ax % 10;
_1pinsax2dec15:
w1textchar(i+48,color,radius,e);
textx = textx + divsize(200);
i = ax;
w1textchar(i+48,color,radius,e);
}


/// <summary>
/// Resets the editor to its start-up defaults. Index 1 of each item array gets the NETNAMEMAPLEN
/// end marker that scans such as track65535 stop at, so the arrays read as empty.
/// </summary>
private void clearlot()
{
gridonq = 1;	middlex = set15;	middley = set15;
trackdata[1] = NETNAMEMAPLEN;	textdata[1] = NETNAMEMAPLEN;
padata[1] = NETNAMEMAPLEN;
condata[1] = NETNAMEMAPLEN;
slibrary[1] = NETNAMEMAPLEN;
trackmaxadd = 0;
fixangle = 2;
reftype = 0;
middlex = 32*1000;
middley = 32*1000;
originx = 0;			originy = 0;
schemnamebuff = "";
nexttrackwidth = 5;
nexttextwidth = 5;
nexttextangle = 0;
nexttextsize = SCHEMNAMEBUFFLEN;
nexttextflip = 0;
nexttextlayer = 1;
nextpinsize = 1;
nextpinangle = 0;
nextpinlayer = 128;
nextpadlayer = 128;	nextpadwidthinner = 40;	nextpadwidthouterx = 75;	nextpadwidthoutery = 75;
globalrefsize = 25;	globalrefwidth = 1;
refx = MIDDLELIMIT;
refy = MIDDLELIMIT;
reftype = 0;
zoom = 3;
}
/// <summary>
/// Draws the origin cross with arm length and pen width that grow with zoom through mpyzoom,
/// whereas displayorigin keeps a pen width of 1.
/// </summary>
private void redrawdisplayorigin(PaintEventArgs e)
{
int i;
int j;
j =mpyzoom(4);		i =mpyzoom(50);
drawline(originx+i,originy,originx-i,originy,j,System.Drawing.Brushes.Yellow,e);
drawline(originx,originy+i,originx,originy-i,j,System.Drawing.Brushes.Yellow,e);
}
/// <summary>
/// Returns the index just past the first 255 in textdata at or after ebx, stepping over one
/// 255-terminated record; a 255 must be present for the loop to end.
/// </summary>
private int textdatapast255(int ebx)
{
_textdatapast2550:
if ( textdata[ebx] == 255 ) goto _textdatapast2550ret;
ebx++;
goto _textdatapast2550;
_textdatapast2550ret:
ebx++;
return ebx;
}
/// <summary>
/// Draws one character from the stroke font in textdata2. Codes below 32 or above 128 are ignored.
/// Each glyph has 32 entries starting at (code-32)*32, read in pairs as segment ends whose low byte
/// is x and second byte is y, until a low byte of 255. Points are scaled by divsize, shifted left
/// by half of 150 and down by half of 200 scaled units, and y is negated so larger font values go
/// up the screen.
/// </summary>
private void w1textchar(int inputchar, Brush color,int radius,PaintEventArgs e)
{
inputchar = inputchar - 32;
if ( inputchar > 96 || inputchar < 0 ) return;  // unknown! so leave blank
int ax,bx;
bx = inputchar * 32;
int rightside, bottomside, topside;
rightside = 150; rightside=divsize(rightside);rightside/=2;
bottomside = 200; bottomside=divsize(bottomside);bottomside/=2;
w1thischar_01:
ax = textdata2[bx];
ax = ax & 255;
if ( ax == 255 ) return; // end of line stop
tx1 = divsize(ax);
tx1 = tx1 + textx;
tx1 = tx1 - rightside;
orgx = toriginx1;			orgy = toriginy1;			angle = tangle1;
ty1 = -divsize(textdata2[bx] / 256);
ty1 = ty1 + texty;
ty1 = ty1 + bottomside;
ax = textdata2[bx+1];
ax = ax & 255;
ax = divsize(ax);
ax = ax + textx;
ax = ax - rightside;
int fromx,fromy;
fromx = ax;
ax = textdata2[bx+1] / 256;
ax = -divsize(ax);
ax = ax + texty;
ax = ax + bottomside;
fromy = ax;
tx2 = fromx;			ty2 = fromy;
// Mirrors both ends about orgtextx before rotation, so a flipped string reflects across its
// starting x.
if ( thistextflip != 0 ){
tx1 = tx1 - orgtextx;
tx1 = - tx1;
tx1 = tx1 + orgtextx;
tx2 = tx2 - orgtextx;
tx2 = - tx2;
tx2 = tx2 + orgtextx;}
funcanglety1tx1();
funcanglety2tx2();
drawline(tx1,ty1,tx2,ty2,radius,color,e);
bx = bx + 2;
goto w1thischar_01;
}
/// <summary>
/// Builds an opaque brush from the three bytes at col[ax*3], read as red, green, blue. Index 128
/// returns cyan instead of its table entry.
/// </summary>
private Brush colortable(int ax)
{
int ebx = ax * 3;
byte dl;
byte dh;
byte bl;
dl = col[ebx];
dh = col[ebx+1];
bl = col[ebx+2];

Color sillycolor = Color.FromArgb(255,dl,dh,bl);

SolidBrush pencolor = new SolidBrush(sillycolor);
if ( ax != 128 )	return pencolor;	// normal
else{
Color nodraw = Color.FromArgb(255,0,255,255);
SolidBrush nopencolor = new SolidBrush(nodraw);
return nopencolor;}
}
/// <summary>
/// Draws the pad whose record starts at padata[ebx]: position at +0/+1, colour index in the low
/// byte of +2, hole diameter at +3, horizontal size k at +4 and vertical size l at +5. With the
/// set12 bit set it is one line of thickness l and length k; otherwise it is a horizontal or
/// vertical bar, whichever size is larger, drawn as a line with a disc at each end. A black disc of
/// the hole size is drawn last, on top.
/// </summary>
private void drawonepad(int ebx,PaintEventArgs e)
{
int i,j,k,m,l;

k = padata[ebx+4];
m = padata[ebx+3];
l = padata[ebx+5];
k = scalemx(k);
m = scalemx(m);
l = scalemx(l);

Brush color;
color = colortable(padata[ebx+2] & 255);

i = padata[ebx];
j = padata[ebx+1];
i = i - middlex;
j = j - middley;
i = scalemx(i);
j = scalemy(j);
i = i + ClientWidth/2;
j = j + ClientHeight/2;
// fast remove, quick remove from output

int bigdia;bigdia = l;
if ( bigdia < k ) bigdia = k;
// Skips the pad when a margin of its larger size still leaves it wholly outside the window.
if ( j + bigdia < 0 ) return;
if ( j - bigdia > ClientHeight ) return;
if ( i + bigdia < 0 ) return;
if ( i - bigdia > ClientWidth ) return;
if ( (padata[ebx+2] & set12) != 0 ) {
Pen linepen = new Pen(color,l);
e.Graphics.DrawLine(linepen, i-k/2,j,i+k/2,j); }
if ( (padata[ebx+2] & set12) == 0 ) {
if ( k < l ) goto _drawpadss;
if ( k == l ) k++;
Pen linepen = new Pen(color,l);
e.Graphics.DrawLine(linepen, i-k/2+l/2,j,i+k/2-l/2,j);

e.Graphics.FillEllipse(color,i-k/2,j-l/2,l,l);
e.Graphics.FillEllipse(color,i+k/2-l,j-l/2,l,l);}
goto _drawpadse;
_drawpadss:
Pen vertpen = new Pen(color,k);
e.Graphics.DrawLine(vertpen, i, j-l/2+k/2,i,j+l/2-k/2);

e.Graphics.FillEllipse(color,i-k/2,j-l/2,k,k);
e.Graphics.FillEllipse(color,i-k/2,j+l/2-k,k,k);

_drawpadse:
e.Graphics.FillEllipse(System.Drawing.Brushes.Black,i-m/2,j-m/2,m,m);

return;
}
/// <summary>
/// Converts board units to pixels by multiplying by 4 and halving once per zoom step above 1, so
/// zoom 3 keeps 100 at 100 and zoom 5 gives 25. A zero result becomes 1, so thin items keep a
/// nonzero pen width; negative offsets from the view centre pass through.
/// </summary>
private int scalemx(int x)
{
x = x * 4;
int e;
e = zoom;
_scalemx50:
if ( e <= 1 ) goto scalemxout;
x = x /2;
e--;
goto _scalemx50;

scalemxout:
if ( x == 0 ) x = 1;
return x;
}
private int scalemy(int y)
{
y = y * 4;
int e;
e = zoom;
_scalemy50:
if ( e <= 1 ) goto scalemyout;
y = y /2;
e--;
goto _scalemy50;

scalemyout:
if ( y == 0 ) y = 1;
return y;
}
/// <summary>
/// Forwards only every second mouse-move event, halving how often the title text and rubber band
/// are recomputed.
/// </summary>
private void Form_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
{
toggler++;
if ( (toggler & 1) != 0) return;		// reduce calc rate...
mousemove(e);

}
/// <summary>
/// Maps the cursor to a snapped board point (i, j), writes mode, grid, zoom and coordinates into
/// the window title, then updates the rubber-band fields and requests repaints. Coordinates and
/// bands are handled only while the point lies strictly between LOWERLIMIT and UPPERLIMIT.
/// </summary>
private void mousemove(System.Windows.Forms.MouseEventArgs e)
{

laste = e;

int i,j,k,l;
string toptext = "";
int x = e.X;
int y = e.Y;
// The outer form size is used, so the centre here is that of the whole window.
ClientWidth = this.Width;
ClientHeight = this.Height;
i = x - ClientWidth/2;
i = mpyzoom(i);
j = y - ClientHeight/2;
j = mpyzoom(j);
i = i + middlex;
j = j + middley;
i = snapax(i);
j = snapax(j);

toptext = toptext + "PCBcad52 Turbo - Edit PCB Definitions ";
string schnm = "";
for ( int cd = 0;cd < schemnamebuff.Length; cd++) schnm = schnm + schemnamebuff[cd].ToString();
toptext = toptext + "Definition name '" + schnm + "' ";
if ( snapmode == 6 ) toptext = toptext + "Full-Grid ";
if ( snapmode == 5 ) toptext = toptext + "Half-Grid ";
if ( snapmode == 4 ) toptext = toptext + "Third-Grid ";
if ( snapmode == 3 ) toptext = toptext + "Quarter-Grid ";
if ( snapmode == 2 ) toptext = toptext + "Fifth-Grid ";
if ( snapmode == 1 ) toptext = toptext + "Tenth-Grid ";
if ( snapmode == 0 ) toptext = toptext + "Freehand ";
toptext = toptext + "Zoom="+Convert.ToString(zoom) + " ";
if ( abs_rel != 0 ) toptext = toptext + "Abs ";
if ( abs_rel == 0 ) toptext = toptext + "Rel ";

// Absolute mode measures from LOWERLIMIT; the value prints as k/1000, a dot and the last three
// digits zero-padded, so 2540 shows as 2.540.
if ( abs_rel != 0 ){
if ( i > LOWERLIMIT && i < UPPERLIMIT && j > LOWERLIMIT && j < UPPERLIMIT ){
k = i-LOWERLIMIT;
k = impmetric(k);
toptext = toptext + "X=" + Convert.ToString(k/1000) + ".";
k = k % 1000;
if ( k > -1 && k < 10 ) toptext = toptext + "00";
if ( k > 9 && k < 100 ) toptext = toptext + "0";
toptext = toptext + Convert.ToString(k);
if ( imp_metric == 0 )toptext = toptext + "mm ";
else	toptext = toptext + "in ";

k = j-LOWERLIMIT;
k = impmetric(k);
toptext = toptext + "Y=" + Convert.ToString(k/1000) + ".";
k = k % 1000;
if ( k  > -1 && k < 10 ) toptext = toptext + "00";
if ( k > 9 && k < 100 ) toptext = toptext + "0";
toptext = toptext + Convert.ToString(k);
if ( imp_metric == 0 )	toptext = toptext + "mm ";
else	toptext = toptext + "in ";
}}

if ( abs_rel == 0 ){
if ( i > LOWERLIMIT && i < UPPERLIMIT && j > LOWERLIMIT && j < UPPERLIMIT )
{
k = i-reloriginx;
k = impmetric(k);
// k/1000 loses the sign between -999 and -1, so the minus is added by hand and the fraction taken
// from abs(k), giving -0.250 for -250.
toptext = toptext + "X=" + (k < 0 && k > -1000 ? "-" : "") + Convert.ToString(k/1000) + ".";
k = abs(k);
k = k % 1000;
if ( k > -1 && k < 10 ) toptext = toptext + "00";
if ( k > 9 && k < 100 ) toptext = toptext + "0";
toptext = toptext + Convert.ToString(k);
if ( imp_metric == 0 )toptext = toptext + "mm ";
else	toptext = toptext + "in ";

k = j-reloriginy;
k = impmetric(k);
toptext = toptext + "Y=" + (k < 0 && k > -1000 ? "-" : "") + Convert.ToString(k/1000) + ".";
k = abs(k);
k = k % 1000;
if ( k  > -1 && k < 10 ) toptext = toptext + "00";
if ( k > 9 && k < 100 ) toptext = toptext + "0";
toptext = toptext + Convert.ToString(k);
if ( imp_metric == 0 )	toptext = toptext + "mm ";
else	toptext = toptext + "in ";
}}

this.Text = toptext;

// new track drawn on screen
if ( i > LOWERLIMIT &&   i < UPPERLIMIT && j > LOWERLIMIT && j < UPPERLIMIT ){
// A band drawn on an earlier move gets its previous points restored with rubber set to 1 before
// the repaint request.
if ( mode == 3 && rubberq == 1 ){
rbx1 = oldrbx1;
rby1 = oldrby1;
rbx2 = oldrbx2;
rby2 = oldrby2;
rbx3 = oldrbx3;
rby3 = oldrby3;
rubber = 1;
Invalidate();	// undraw last
}

// reset0 at trackmaxadd+4 means no following point, so the band runs from the current track point
// to the cursor with the NETNAMEMAPLEN marker as third point; otherwise it also reaches on to the
// following point. The old* copies let the next move restore these points.
if ( mode == 3 && trackdata[trackmaxadd+4] == reset0 ){
rbx1 = trackdata[trackmaxadd];
rby1 = trackdata[trackmaxadd+1];
rbx2 = snapax(i);
rby2 = snapax(j);
rbx3 = NETNAMEMAPLEN;
rby3 = NETNAMEMAPLEN;
rubbertracksx = snapax(i);
rubbertracksy = snapax(j);
rubber = 2;
oldrbx1 = rbx1;
oldrby1 = rby1;
oldrbx2 = rbx2;
oldrby2 = rby2;
oldrbx3 = rbx3;
oldrby3 = rby3;
}
else
if ( mode == 3 && trackdata[trackmaxadd+4] != reset0 ){
rbx1 = trackdata[trackmaxadd];
rby1 = trackdata[trackmaxadd+1];
rbx3 = trackdata[trackmaxadd+4];
rby3 = trackdata[trackmaxadd+4+1];
rbx2 = snapax(i);
rby2 = snapax(j);
rubbertracksx = snapax(i);
rubbertracksy = snapax(j);
rubber = 2;
oldrbx1 = rbx1;
oldrby1 = rby1;
oldrbx2 = rbx2;
oldrby2 = rby2;
oldrbx3 = rbx3;
oldrby3 = rby3;
}
else rubberq = 1;
}

if ( i > LOWERLIMIT && i < UPPERLIMIT && j > LOWERLIMIT && j < UPPERLIMIT ){
// Mode 2 stretches a band from tracksx/tracksy to the cursor.
if ( mode == 2 ){

rbx1 = oldrbx1;
rby1 = oldrby1;
rbx2 = oldrbx2;
rby2 = oldrby2;
rbx3 = oldrbx3;
rby3 = oldrby3;
rubber = 1;
rbx1 = tracksx;
rby1 = tracksy;
rbx2 = snapax(i);
rby2 = snapax(j);
rbx3 = NETNAMEMAPLEN;
rby3 = NETNAMEMAPLEN;
rubbertracksx = snapax(i);
rubbertracksy = snapax(j);
rubber = 2;
Invalidate();
oldrbx1 = rbx1;
oldrby1 = rby1;
oldrbx2 = rbx2;
oldrby2 = rby2;
oldrbx3 = rbx3;
oldrby3 = rby3;
}
rubberq = 1;
}

// Mode 32 only records the cursor as bendx/bendy and requests a repaint.
if ( mode == 32 )
{
bendx = i;
bendy = j;
Invalidate();	// undraw last
}}
private int abs(int ax)
{
if ( ax < 0 ) ax = -ax;
return ax;
}
/// <summary>
/// Returns the value unchanged when imp_metric is 1, otherwise multiplies by 25.4 in integer maths,
/// so 100 becomes 2540.
/// </summary>
private int impmetric(int xx)
{
int ax;

if ( imp_metric == 1 ) ax = xx; else ax = xx * 254 / 10;

return ax;
}
/// <summary>
/// Rounds ax to the nearest multiple of the snapmode step, counted within each block of 100, so
/// steps that do not divide 100 restart at every hundred. With snapmode 5 (step 50), 1273 gives
/// 1250 and 1280 gives 1300; halves round up. For the mode_blockmodeshift step, a result ending in
/// 99 moves to the next hundred.
/// </summary>
private int snapax(int ax)
{
int bx;
int i,j,k;
bx = 1;
if ( snapmode == 0 ) return ax;
if ( snapmode == 1 ) bx = 10;
if ( snapmode == 2 ) bx = mode_shifttrack;
if ( snapmode == 3 ) bx = mode_movevalue;
if ( snapmode == 4 ) bx = mode_blockmodeshift;
if ( snapmode == 5 ) bx = 50;
if ( snapmode == 6 ) bx = 100;
i = ax % 100;
ax = ax / 100 * 100;
j = i % bx;
k = i / bx;
ax += k * bx;
if ( j >= (bx/2) )	ax += bx;
if (bx == mode_blockmodeshift && ax % 100 == 99  ) ax++;
return ax;
}
private void displayorigin(PaintEventArgs e)
{
int bx = mpyzoom(50);
drawline(originx+bx,originy,originx-bx,originy,1,System.Drawing.Brushes.Yellow,e);
drawline(originx,originy+bx,originx,originy-bx,1,System.Drawing.Brushes.Yellow,e);
}
private void displayoriginoff()
{
originx = 0; originy = 0;
}
/// <summary>
/// Returns the first index from 1 upward holding the NETNAMEMAPLEN end marker; the loop relies on
/// such a marker being present.
/// </summary>
private int track65535()	// index result
{
int ebx;
ebx = 1;
_track655350:
if ( trackdata[ebx] == NETNAMEMAPLEN ) return ebx;
ebx++;
goto _track655350;
}
private void settrackoriginxy()
{
originx = trackdata[trackmaxadd]; originy = trackdata[trackmaxadd+1];
}
/// <summary>
/// Builds the status-bar text for the track point at trackmaxadd. When the entry after it holds
/// reset0, width, layer and resist come from the next* defaults; otherwise from that entry's +3 and
/// +2 words. A nonzero set9 bit shows as Resist=off.
/// </summary>
private void trackinfo()
{
string toptext = "";
int ax;

int ebx;
ebx = trackmaxadd;
if ( trackdata[ebx+4] == reset0 )
ax = nexttrackwidth;
else ax = trackdata[ebx+4+3];

toptext = toptext + " Width=" + realcoord3(ax);
ebx = trackmaxadd;
if ( trackdata[ebx+4] == reset0 )
ax = nexttracklayer;
else ax = trackdata[ebx+4+2] & 127;
toptext = toptext + " Layer=" + Convert.ToString(ax) + " ";
ebx = trackmaxadd;
if ( trackdata[ebx+4] == reset0 )
ax = nexttrackresist / set9;
else ax = trackdata[ebx+4+2] & set9;
if ( ax != 0 )
toptext = toptext + " Resist=off ";
else
toptext = toptext + " Resist=on ";
ebx = trackmaxadd;
realcoord(trackdata[ebx]);
toptext = toptext + "X=" + globaltextstring + " Y=";
realcoord(trackdata[ebx+1]);
toptext = toptext + globaltextstring + " ";
statusbar2str = toptext;
}
/// <summary>
/// Draws the rubber band from the rb* points, replacing a NETNAMEMAPLEN marker in the second or
/// third point with the cursor position. The first leg bends at fixx1/fixy1 when fixx1 is nonzero;
/// a nonzero third point adds a straight leg from the second point to it.
/// </summary>
private void drawrubber(PaintEventArgs e)
{
rrbx1 = rbx1;
rrby1 = rby1;
rrbx2 = rbx2;
rrby2 = rby2;
rrbx3 = rbx3;
rrby3 = rby3;
if ( rrbx2 == NETNAMEMAPLEN ){
rrbx2 = rubbertracksx;
rrby2 = rubbertracksy;}
if ( rrbx3 == NETNAMEMAPLEN ){
rrbx3 = rubbertracksx;
rrby3 = rubbertracksy;}
if ( rrbx3 != 0 ) goto _drawrubber0;
setflipcoords(rrbx1,rrby1,rrbx2,rrby2);
anglefix();
if ( fixx1 == 0 ){
drawline(rrbx1,rrby1,rrbx2,rrby2,1,System.Drawing.Brushes.Silver,e);
return;}
drawline(rrbx1,rrby1,fixx1,fixy1,1,System.Drawing.Brushes.Silver,e);
drawline(fixx1,fixy1,rrbx2,rrby2,1,System.Drawing.Brushes.Silver,e);
return;
_drawrubber0:
setflipcoords(rrbx1,rrby1,rrbx2,rrby2);
anglefix();
if ( fixx1 != 0 )goto _drawrubber0a;
drawline(rrbx1,rrby1,rrbx2,rrby2,1,System.Drawing.Brushes.Silver,e);
goto _drawrubber0b;
_drawrubber0a:
drawline(rrbx1,rrby1,fixx1,fixy1,1,System.Drawing.Brushes.Silver,e);
drawline(fixx1,fixy1,rrbx2,rrby2,1,System.Drawing.Brushes.Silver,e);
_drawrubber0b:
drawline(rrbx2,rrby2,rrbx3,rrby3,1,System.Drawing.Brushes.Silver,e);
}
/// <summary>
/// Computes a bend for flipip1 to flipip2 into fixx1/fixy1, leaving 0 when none is needed. fixangle
/// 0 makes one diagonal and one straight leg: from (0,0) to (10,4) the bend is (4,4), then a
/// horizontal run; steeper segments end with a vertical run. It skips horizontal, vertical and
/// exact 45 degree segments, fixangle 1 bends at (x2, y1) and skips only horizontal and vertical
/// ones, and other fixangle values give no bend.
/// </summary>
private void anglefix()
{
fixx1 = 0; fixy1 = 0;
if ( fixangle == 0 ) goto _anglefix0;
if ( fixangle == 1 ) goto _anglefix45;
return;
_anglefix0:
if ( flipipx1 == flipipx2 )return;
if ( flipipy1 == flipipy2 )return;
int i,j,k,l;
i = flipipx2 - flipipx1;
j = abs(i);
k = flipipy2 - flipipy1;
l = abs(k);
if ( l == j ) return;
if ( j < l) goto _anglefix0a;
l = l; if ( i < 0 ) l = -l;
l = l + flipipx1;
fixx1 = l;
fixy1 = flipipy1 + k;
return;
_anglefix0a:
j = j; if ( k < 0 ) j = -j;
j = j + flipipy1;
fixy1 = j;
fixx1 = flipipx1+i;
return;
_anglefix45:
if ( flipipx1 == flipipx2 )return;
if ( flipipy1 == flipipy2 )return;
fixx1 = flipipx2;
fixy1 = flipipy1;
return;
}
/// <summary>
/// Loads the endpoints for anglefix, swapped when trackflipphase is nonzero so the bend is computed
/// from the other end.
/// </summary>
private void setflipcoords(int ax, int bx, int cx, int dx)
{
if ( trackflipphase != 0 ) goto _setflipcoords20;
flipipx1 = ax;
flipipy1 = bx;
flipipx2 = cx;
flipipy2 = dx;
return;

_setflipcoords20:
flipipx1 = cx;
flipipy1 = dx;
flipipx2 = ax;
flipipy2 = bx;
}
}
}

/*
 * Renders the drawing's characters, markers and origin, loads one definition from a schematic
 * library, and fits the view. Characters are drawn as line strokes from textdata2, scaled by
 * divsize against thistextsize. They are mirrored about orgtextx and turned about
 * toriginx1,toriginy1 by tangle1, and callers set these shared fields before textchar or
 * w1textchar. pinsax2dec and the label routines chain such calls, moving textx on by one scaled
 * cell per character. The library command reads the .slb file into slibrary, lets a dialog pick an
 * entry, and empties the six data arrays. It then copies the entry's sections into them, and
 * adjustzoom fits zoom and the view centre to their extents.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
namespace schsymb52
{
    public partial class Form1 : Form
    {

		/// <summary>
		/// Draws one character from textdata2: the code minus 0x20 selects a 32-word glyph, so only
		/// codes 0x20 to 0x80 draw. Each stroke is a pair of words holding x in the low byte and y
		/// in the part above, divided down by set8. Points are scaled by divsize and moved left by
		/// half a scaled 150. y is negated and shifted by half a scaled 200. Both ends are then
		/// mirrored and turned, and the stroke is drawn with width thistextwidth, red when hatch is
		/// set.
		/// </summary>
		private void textchar(int inputchar,PaintEventArgs e)
		{
	inputchar -= 0x20;
	if (inputchar < 0 || inputchar > 96) return;
	int ax=inputchar*32;
	int xx,yy,cx;
	int dx=150;
	dx=divsize(dx);
	dx /= 2;
	int bx=200;
	bx=divsize(bx);
	bx /= 2;
	char p;

LTD0:
	cx=textdata2[ax] & 0xff;
	// A low byte of 0xff ends the glyph's stroke list and stops the goto loop.
	if (cx == 0xff) return;
	tx1=divsize(cx);
	tx1 += textx;
	tx1 -= dx;
	// Loads the rotation centre and quarter-turn count that the two rotate helpers read.
	orgx=toriginx1;
	orgy=toriginy1;
	angle=tangle1;
	cx = textdata2[ax] / set8;
	ty1 = -divsize(cx);
	ty1 += texty;
	ty1 += bx;	// middle of character.
	cx = textdata2[ax+1] & 0xff;
	cx=divsize(cx);
	cx += textx;
	cx -= dx;
	xx=cx;	// factor 3.00 .
	cx = textdata2[ax+1] / set8;
	cx = -divsize(cx);
	cx += texty;
	cx += bx;	// middle of character.
	yy=cx;
	tx2=xx;
	ty2=yy;

	// Mirrors both ends about the vertical line x = orgtextx before rotation, e.g. with orgtextx
	// 100 a point at 130 moves to 70.
	if (thistextflip!=0) {
		tx1 -= orgtextx;
		tx1 = -tx1;
		tx1 += orgtextx;
		tx2 -= orgtextx;
		tx2 = -tx2;
		tx2 += orgtextx;
	}

	funcanglety1tx1();
	funcanglety2tx2();
	
	if (hatch == 0) drawline(tx1,ty1,tx2,ty2,thistextwidth,Brushes.White,e);
	else drawline(tx1,ty1,tx2,ty2,thistextwidth,Brushes.Red,e);
	
	// Each stroke takes two words.
	ax += 2;
	goto LTD0;
    }

 	/// <summary>
 	/// Scales a glyph coordinate by thistextsize/200 with integer division, e.g. size 50 turns 200
 	/// into 50 and 150 into 37. A size under 8 is raised to 8 in the field itself, so the change
 	/// stays for later calls.
 	/// </summary>
 	private int divsize(int ax)
	{
	if (thistextsize < 8) thistextsize=8;
	ax *= thistextsize;
	return (ax/200);
    }

	/// <summary>
	/// Turns tx1,ty1 about orgx,orgy by angle quarter turns, masking angle to 0..3 and storing it
	/// back. Case 1 maps x to orgx-(y-orgy) and y to orgy+(x-orgx), case 3 turns the other way, and
	/// case 2 negates both offsets. E.g. about 0,0 the point 10,0 goes to 0,10, -10,0 and 0,-10 for
	/// angles 1, 2 and 3.
	/// </summary>
	private void funcanglety1tx1()
	{
	angle &= 3;
	if (angle == 0) return;
	int xx;
	
	if (angle == 1) {
		tx1 -= orgx;
		tx1 += orgy;
		xx=ty1;
		ty1=tx1;
		tx1=xx;
		tx1 -= orgy;
		tx1 = -tx1;
		tx1 += orgx;
		return;
	}
	if (angle == 2) {
		tx1 -= orgx;
		tx1 = -tx1;
		tx1 += orgx;
		ty1 -= orgy;
		ty1 = -ty1;
		ty1 += orgy;
		return;
	}
	if (angle == 3) {
		tx1 -= orgx;
		tx1 = -tx1;
		tx1 += orgy;
		xx=ty1;
		ty1=tx1;
		tx1=xx;
		tx1 -= orgy;
		tx1 += orgx;
		return;
	}
	return;
    }

	/// <summary>
	/// Applies the same quarter-turn mapping to the stroke's second end, so both ends must see the
	/// same orgx, orgy and angle.
	/// </summary>
	private void funcanglety2tx2()
	{
	angle &= 3;
	if (angle == 0) return;
	int xx;

	if (angle == 1) {
		tx2 -= orgx;
		tx2 += orgy;
		xx=ty2;
		ty2=tx2;
		tx2=xx;
		tx2 -= orgy;
		tx2 = -tx2;
		tx2 += orgx;
		return;
	}
	if (angle == 2) {
		tx2 -= orgx;
		tx2 = -tx2;
		tx2 += orgx;
		ty2 -= orgy;
		ty2 = -ty2;
		ty2 += orgy;
		return;
	}
	if (angle == 3) {
		tx2 -= orgx;
		tx2 = -tx2;
		tx2 += orgy;
		xx=ty2;
		ty2=tx2;
		tx2=xx;
		tx2 -= orgy;
		tx2 += orgx;
		return;
	}
    }

	/// <summary>
	/// Draws the condata record at bx: a filled square at words 0,1, then the characters from word
	/// 10 up to 0xff at words 8,9, turned by word 7's low two bits. After that it draws the number
	/// in word 6 in decimal at words 4,5. Bit set13 of word 2 selects red over cyan. Text size is
	/// (word 3 + 1) * mode_movevalue.
	/// </summary>
	private void drawonecon(int bx,PaintEventArgs e)
	{
	hatch=0;
	if ((condata[bx+2] & set13)!=0) hatch=1;
	thistextsize=(condata[bx+3]+1)*mode_movevalue;
	if (hatch == 0) drawconsquare(condata[bx],condata[bx+1],Brushes.Cyan,e);
	else drawconsquare(condata[bx],condata[bx+1],Brushes.Red,e);
	thistextwidth=1;
	textx=condata[bx+8];
	texty=condata[bx+9];
	orgtextx=condata[bx+8];
	orgtexty=condata[bx+9];
	tangle1=condata[bx+7] & 3;
	toriginx1=condata[bx+8];
	toriginy1=condata[bx+9];

	// dx keeps the record start so words 4 to 6 can be reread after bx has walked the name.
	int cx,dx=bx;
	bx += 10;
LTC0:
	if (condata[bx] == 0xff) goto LTC1;
	thistextflip=0;

	if (hatch == 0) w1textchar(condata[bx],Brushes.Cyan,e);
	else w1textchar(condata[bx],Brushes.Red,e);

	bx++;
	cx=200;
	cx=divsize(cx);
	textx += cx;
	goto LTC0;

LTC1:
	bx=dx;

	// The number keeps the angle from word 7, since tangle1 is not reset, but turns about its own
	// position in words 4,5.
	thistextflip=0;
	thistextwidth=1;
	textx=condata[bx+4];
	texty=condata[bx+5];
	toriginx1=condata[bx+4];
	toriginy1=condata[bx+5];
	orgtextx=condata[bx+4];
	orgtexty=condata[bx+5];
	
	if (hatch == 0) pinsax2dec(condata[bx+6],Brushes.Cyan,e);
	else pinsax2dec(condata[bx+6],Brushes.Red,e);
	hatch=0;
    }

	/// <summary>
	/// Maps the point to the client area by subtracting the view centre middlex,middley, scaling,
	/// and adding half the client size. It returns when the square would lie wholly outside,
	/// otherwise painting a square of side radius as one horizontal line whose pen width equals its
	/// length.
	/// </summary>
	private void drawconsquare(int x1,int y1,Brush color,PaintEventArgs e)
	{
	radius=mode_repeatseperator;
	radius=scalemx(radius);
	x1 -= middlex;
	y1 -= middley;
	x1=scalemx(x1);
	y1=scalemy(y1);
	x1 += (ClientWidth/2);
	y1 += (ClientHeight/2);

	if (y1+radius < 0) return;
	if (y1-radius > ClientHeight) return;
	if (x1+radius < 0) return;
	if (x1-radius > ClientWidth) return;

	Pen aPen = new Pen(color, radius);
	e.Graphics.DrawLine(aPen, x1-radius/2, y1, x1+radius/2, y1);
    }

	/// <summary>
	/// Same stroke rendering as textchar, but in the given brush with a fixed pen width of 5
	/// instead of thistextwidth; it also sets the shared radius field to 1.
	/// </summary>
	private void w1textchar(int inputchar,Brush color,PaintEventArgs e)
	{
	inputchar -= 0x20;
	if (inputchar < 0 || inputchar > 96) return;
	int xx,yy,cx;
	int ax=inputchar*32;
	int dx=150;
	dx=divsize(dx);
	dx /= 2;
	int bx=200;
	bx=divsize(bx);
	bx /= 2;
	char p;

LTD0:
	cx=textdata2[ax] & 0xff;
	if (cx == 0xff) return;
	tx1=divsize(cx);
	tx1 += textx;
	tx1 -= dx;
	orgx=toriginx1;
	orgy=toriginy1;
	angle=tangle1;
	cx = textdata2[ax] / set8;
	ty1 = -divsize(cx);
	ty1 += texty;
	ty1 += bx;	// middle of character.
	cx = textdata2[ax+1] & 0xff;
	cx=divsize(cx);
	cx += textx;
	cx -= dx;
	xx=cx;	// factor 3.00 .
	cx = textdata2[ax+1] / set8;
	cx = -divsize(cx);
	cx += texty;
	cx += bx;	// middle of character.
	yy=cx;
	tx2=xx;
	ty2=yy;

	if (thistextflip!=0) {
		tx1 -= orgtextx;
		tx1 = -tx1;
		tx1 += orgtextx;
		tx2 -= orgtextx;
		tx2 = -tx2;
		tx2 += orgtextx;
	}

	funcanglety1tx1();
	funcanglety2tx2();

	radius=1;
	drawline(tx1,ty1,tx2,ty2,5,color,e);
	ax += 2;
	goto LTD0;
    }

	/// <summary>
	/// Draws the refdata marker at bx as an X reaching mode_movevalue each way from words 0,1. It
	/// then writes, at size 50, the label from reftypes starting at reftype*8 up to 0xff, followed
	/// by the number 123. The label comes from the form-wide reftype, not from the record, and bit
	/// set13 of word 2 selects red over yellow.
	/// </summary>
	private void drawoneref(int bx,PaintEventArgs e)
	{
	hatch=0;
	if ((refdata[bx+2] & set13)!=0) hatch=1;
	int cx,dx,ax;
	int hx=mode_movevalue;
	cx = refdata[bx] - hx;
	x1=cx;
	cx = refdata[bx] + hx;
	x2=cx;
	cx = refdata[bx+1] - hx;
	y1=cx;
	cx = refdata[bx+1] + hx;
	y2=cx;

	if (hatch == 0) drawline(x1,y1,x2,y2,1,Brushes.Yellow,e);
	else drawline(x1,y1,x2,y2,1,Brushes.Red,e);

	cx = refdata[bx] - hx;
	x1=cx;
	cx = refdata[bx] + hx;
	x2=cx;
	cx = refdata[bx+1] + hx;
	y1=cx;
	cx = refdata[bx+1] - hx;
	y2=cx;

	if (hatch == 0) drawline(x1,y1,x2,y2,1,Brushes.Yellow,e);
	else drawline(x1,y1,x2,y2,1,Brushes.Red,e);

	thistextsize=50;
	thistextwidth=1;
	textx=refdata[bx];
	texty=refdata[bx+1];
	orgtextx=refdata[bx];
	orgtexty=refdata[bx+1];
	tangle1=0;

	// Entries in reftypes are 8 slots apart, e.g. reftype 2 starts at index 16.
	ax=reftype*8;
LTL1:
	dx=reftypes[ax];
	if (dx == 0xff) goto LTL2;
	thistextflip=0;

	if (hatch == 0) w1textchar(dx,Brushes.Yellow,e);
	else w1textchar(dx,Brushes.Red,e);

	cx=200;textx += divsize(cx);
	ax++;
	goto LTL1;

LTL2:
	cx=123;

	if (hatch == 0) pinsax2dec(cx,Brushes.Yellow,e);
	else pinsax2dec(cx,Brushes.Red,e);
    }

	/// <summary>
	/// Marks valuex,valuey with an X reaching mode_blockmodeshift each way. From that point it
	/// writes, at size 50, the ASCII codes 0x56,0x41,0x4C,0x55,0x45, which are the letters VALUE,
	/// in green-yellow, or red when valuehatch is set.
	/// </summary>
	private void displayvaluestring(PaintEventArgs e)
	{
	int cx;
	x1=valuex - mode_blockmodeshift;
	x2=valuex + mode_blockmodeshift;
	y1=valuey - mode_blockmodeshift;
	y2=valuey + mode_blockmodeshift;

	if (valuehatch == 0) drawline(x1,y1,x2,y2,1,Brushes.GreenYellow,e);
	else drawline(x1,y1,x2,y2,1,Brushes.Red,e);

	x1=valuex - mode_blockmodeshift;
	x2=valuex + mode_blockmodeshift;
	y1=valuey + mode_blockmodeshift;
	y2=valuey - mode_blockmodeshift;

	if (valuehatch == 0) drawline(x1,y1,x2,y2,1,Brushes.GreenYellow,e);
	else drawline(x1,y1,x2,y2,1,Brushes.Red,e);

	thistextsize=50;
	thistextwidth=1;
	textx=valuex;
	texty=valuey;
	orgtextx=valuex;
	orgtexty=valuey;
	tangle1=0;
	thistextflip=0;

	if (valuehatch == 0)
	{
	w1textchar(0x56,Brushes.GreenYellow,e);
	cx=200;textx += divsize(cx);
	w1textchar(0x41,Brushes.GreenYellow,e);
	cx=200;textx += divsize(cx);
	w1textchar(0x4c,Brushes.GreenYellow,e);
	cx=200;textx += divsize(cx);
	w1textchar(0x55,Brushes.GreenYellow,e);
	cx=200;textx += divsize(cx);
	w1textchar(0x45,Brushes.GreenYellow,e);
	}
	else
	{
	w1textchar(0x56,Brushes.Red,e);
	cx=200;textx += divsize(cx);
	w1textchar(0x41,Brushes.Red,e);
	cx=200;textx += divsize(cx);
	w1textchar(0x4c,Brushes.Red,e);
	cx=200;textx += divsize(cx);
	w1textchar(0x55,Brushes.Red,e);
	cx=200;textx += divsize(cx);
	w1textchar(0x45,Brushes.Red,e);
	}
    }

	/// <summary>
	/// Writes ax in decimal without leading zeros by jumping to the label for its first nonzero
	/// place among ten-thousands, thousands, hundreds and tens. Each later label falls through to
	/// the next. E.g. 123 enters at PSXPTD2 and draws 1, 2, 3, while 0 draws a single 0. textx
	/// advances after every digit except the last.
	/// </summary>
	private void pinsax2dec(int ax,Brush color,PaintEventArgs e)
	{
	int cx;
	cx = ax / 10000;
	ax %= 10000;
	if (cx != 0) goto PSXPTD0;
	cx = ax / 1000;
	ax %= 1000;
	if (cx != 0) goto PSXPTD1;
	cx = ax / 100;
	ax %= 100;
	if (cx != 0) goto PSXPTD2;
	cx = ax / 10;
	ax %= 10;
	if (cx != 0) goto PSXPTD3;
	cx = ax;
	w1textchar(cx+0x30,color,e);
	return;

PSXPTD0:
	w1textchar(cx+0x30,color,e);
	textx += divsize(200);
	cx = ax / 1000;
	ax %= 1000;
PSXPTD1:
	w1textchar(cx+0x30,color,e);
	textx += divsize(200);
	cx = ax / 100;
	ax %= 100;
PSXPTD2:
	w1textchar(cx+0x30,color,e);
	textx += divsize(200);
	cx = ax / 10;
	ax %= 10;
PSXPTD3:
	w1textchar(cx+0x30,color,e);
	textx += divsize(200);
	cx = ax;
	w1textchar(cx+0x30,color,e);
    }

	/// <summary>
	/// Unlike displayorigin, both the arm length and the line width of this origin cross go through
	/// mpyzoom.
	/// </summary>
	private void redrawdisplayorigin(PaintEventArgs e)
	{
	int yy,xx;
	xx=mpyzoom(4);
	yy=mpyzoom(50);
	drawline(originx+yy,originy,originx-yy,originy,xx,Brushes.Yellow,e);
	drawline(originx,originy+yy,originx,originy-yy,xx,Brushes.Yellow,e);
    }

	/// <summary>
	/// Replaces the drawing with one library definition. A chosen file without the .slb extension
	/// reopens the dialog, and cancelling ends the command. The file is loaded with loadslibrary
	/// and Form333 picks the entry. The six arrays are then emptied and refilled from that entry's
	/// sections, and the view is fitted.
	/// </summary>
	private void libgetclick(System.Object sender, System.EventArgs e)
	{
        changefunction0();
LT12:
	int cx,dx,di,si,p,q,bx;
	string ss;
	OpenFileDialog openFileDialog1 = new OpenFileDialog();

	openFileDialog1.InitialDirectory = drivestring+"pcbcad52\\";
	openFileDialog1.Filter = "Schematic library files |*.slb";
	openFileDialog1.FileName = "schem.slb";
	if (Convert.ToString(openFileDialog1.ShowDialog()) == "Cancel") return;
	libraryfname = openFileDialog1.FileName;
	if (getfileextension(libraryfname) != ".slb") goto LT12;
	dx=1;
	if (loadslibrary() != 1)
	{
		MessageBox.Show("Error loading library.","Definitions");
		return;
	}
	// slibrary is filled from index 1, so 0xffff there means the file's first word was the end
	// mark.
	if (slibrary[1] == 0xffff)
	{
		MessageBox.Show("Library empty. No definition to edit.","Definitions.");
		return;
	}

	dx=1;
	Form333 schemdefs = new Form333();
	schemdefs.Width=1288;
	schemdefs.Height=600;

	string refstr=drivestring+"pcbcad52\\schem.rf$";
	schemdefs.reffname=refstr;
	schemdefs.libraryfname=libraryfname;
	schemdefs.ShowDialog();
	if (schemdefs.dr == 0) return;
	dx=schemdefs.dialogselection;
	if (dx == -1) return;

	// Writing the end mark at index 1 empties each array, so the sections copied below start at
	// the front.
	trackdata[1]=NETNAMEMAPLEN;
	textdata[1]=NETNAMEMAPLEN;
	paddata[1]=NETNAMEMAPLEN;
	refdata[1]=NETNAMEMAPLEN;
	condata[1]=NETNAMEMAPLEN;
	seperdata[1]=NETNAMEMAPLEN;

	try
	{
	int es;

	es=1;
	// Calls fulldioverschem dialogselection times from index 1 to reach the chosen header in
	// slibrary.
	while (dx != 0)
	{
	es=fulldioverschem(es);
	dx--;
	}
	int w;
	w=es+8; // skip rf$ header.
	schemnamebuff="";
	while (slibrary[w] != 255)
	{
		schemnamebuff += ((char)slibrary[w]);
		w++;
	}

	// Header words 0 and 1 set both the origin and the view centre; word 5 sets reftype, and words
	// 6 and 7 set the value mark.
	cx=slibrary[es];
	originx=cx;
	middlex=cx;
	cx=slibrary[es+1];
	originy=cx;
	middley=cx;
	reftype=slibrary[es+5];
	valuex=slibrary[es+6];
	valuey=slibrary[es+7];

LT13:
	es += 8;	// skip over rf$ header.
	// Moves es past the name's 255 terminator to the first section.
	es=slibrarypast255(es);
LT14:
	dx=1;
	// Each section is appended at the current end of its array, with its terminator copied too.
	while (trackdata[dx] != 65535)
	{
		dx++;
	}
LT15:
	cx=slibrary[es];
	trackdata[dx]=cx;
	es++;
	dx++;
	if (cx != NETNAMEMAPLEN) goto LT15;

LT18:
	dx=1;
	// Text records are 6 words plus characters ending in 255, so the end is reached record by
	// record with textdatapast255.
	while (textdata[dx] != NETNAMEMAPLEN)
	{
		dx += 6;
		dx=textdatapast255(dx);
	}
LT19:
	if (slibrary[es] == NETNAMEMAPLEN) goto LT20;
	si=1;
LT16:
	if (si>6) goto LT17;
	textdata[dx]=slibrary[es];
	es++;
	dx++;
	si++;
	goto LT16;
LT17:
	cx=slibrary[es];
	textdata[dx]=cx;
	es++;dx++;
	if (cx != 255) goto LT17;
	goto LT19;
LT20:
	textdata[dx]=NETNAMEMAPLEN;
	es++;

LT21:
	dx=1;
	while (paddata[dx] != NETNAMEMAPLEN) dx++;
LT22:
	cx=slibrary[es];
	paddata[dx]=cx;
	es++;
	dx++;
	if (cx != NETNAMEMAPLEN) goto LT22;
	
LT23:
	dx=1;
	// condata records are 10 words plus a 255-terminated name, the layout drawonecon reads.
	while (condata[dx] != NETNAMEMAPLEN)
	{
		dx += 10;
		dx=condatapast255(dx);
	}
LT24:
	if (slibrary[es] == NETNAMEMAPLEN) goto LT25;
	si=1;
LT26:
	if (si>10) goto LT27;
	condata[dx]=slibrary[es];
	es++;
	dx++;
	si++;
	goto LT26;
LT27:
	cx=slibrary[es];
	condata[dx]=cx;
	es++;dx++;
	if (cx != 255) goto LT27;
	goto LT24;
LT25:
	condata[dx]=NETNAMEMAPLEN;
	es++;

LT28:
	dx=1;
	while (seperdata[dx] != NETNAMEMAPLEN) dx++;
LT29:
	cx=slibrary[es];
	seperdata[dx]=cx;
	es++;
	dx++;
	if (cx != NETNAMEMAPLEN) goto LT29;

LT30:
	dx=1;
	while (refdata[dx] != NETNAMEMAPLEN) dx += 3;
LT31:
	cx=slibrary[es];
	refdata[dx]=cx;
	es++;
	dx++;
	if (cx != NETNAMEMAPLEN) goto LT31;

	// Any word other than reset0 here means another header and set of sections follows, handled
	// from LT13.
	cx=slibrary[es];
	es++;
	if (cx != reset0) goto LT13;
	}
	catch (IndexOutOfRangeException)
	{
		// Running past an array's end leaves partial data, so all six arrays are emptied again
		// before the message.
		trackdata[1]=NETNAMEMAPLEN;
		textdata[1]=NETNAMEMAPLEN;
		paddata[1]=NETNAMEMAPLEN;
		refdata[1]=NETNAMEMAPLEN;
		condata[1]=NETNAMEMAPLEN;
		seperdata[1]=NETNAMEMAPLEN;
		MessageBox.Show("Error loading library.","Definitions");
		return;
	}

	// adjustzoom recentres middlex,middley on the loaded extents; zoom is then set to 2 before the
	// repaint.
	adjustzoom();
	zoom=2;
	this.Invalidate();
	resetcontrolz();
    }

	/// <summary>
	/// Returns the text from the last '.' to the end, lowercased and with the dot, or "" if there
	/// is no dot, e.g. C:\lib\Schem.SLB gives .slb. A dot only in a folder name gives text from
	/// that dot.
	/// </summary>
	private string getfileextension(string ext)
	{
	string s;
	int dx=-1,di,p;
	di=0;
	while (di <= ext.Length - 1)
	{
	if (ext[di] == '.') dx=di;
	di++;
	}
	if (dx == -1) return "";
	s="";
	di=dx;
	while (di <= ext.Length - 1) s += ext[di++];
	s=s.ToLower();
	return s;
    }

	/// <summary>
	/// Reads 16-bit little-endian words into slibrary from index 1, tracing each definition's
	/// layout to find its end. The layout is an 8-word header (a first word of 0xffff ends the
	/// file), a name ended by 0xff, and a section ended by 0xffff. Next come 6-word records with
	/// names until 0xffff, another section, and 10-word records with names until 0xffff. Two more
	/// sections and one closing word finish the definition. Returns 1 after writing a final 0xffff,
	/// or 0 on early end of file or overflow.
	/// </summary>
	private int loadslibrary()
	{
	int ax = 0;
	int cx;
	int si = 1;
	int adx;
	// The stream opens before the try, so an error opening it reaches the caller; once it is open,
	// finally closes both.
	FileStream slib = new FileStream(libraryfname, FileMode.Open, FileAccess.Read);
	BinaryReader bin = new BinaryReader(slib);
	try
	{
LTSLI1:
	cx=(ushort)bin.ReadInt16();
	if (cx == 0xffff) goto LTSLI24;
	slibrary[si]=cx;
	si++;
	adx=1;
LTSLI17:
	if (adx > 7) goto LTSLI18;
	cx=(ushort)bin.ReadInt16();
	slibrary[si]=cx;
	si++;
	adx++;
	goto LTSLI17;
LTSLI18:
LTSLI20:
	cx=(ushort)bin.ReadInt16();
	slibrary[si]=cx;
	si++;
	if (cx != 0xff) goto LTSLI20;
LTSLI21:
	cx=(ushort)bin.ReadInt16();
	slibrary[si]=cx;
	si++;
	if (cx != 0xffff) goto LTSLI21;
LTSLISC:
	cx=(ushort)bin.ReadInt16();
	slibrary[si]=cx;
	si++;
	if (cx == 0xffff) goto LTSLICT;
	adx=1;
LTSLISC2:
	if (adx > 5) goto LTSLISC5;
	cx=(ushort)bin.ReadInt16();
	slibrary[si]=cx;
	si++;
	adx++;

	goto LTSLISC2;
LTSLISC5:
LTSLISC4:
	cx=(ushort)bin.ReadInt16();
	slibrary[si]=cx;
	si++;
	if (cx != 0xff) goto LTSLISC4;
	goto LTSLISC;
LTSLICT:				// reached terminating all 0xffff sections.
LTSLIC0:
	cx=(ushort)bin.ReadInt16();
	slibrary[si]=cx;
	si++;
	if (cx != 0xffff) goto LTSLIC0;

LTSLICC:
	cx=(ushort)bin.ReadInt16();
	slibrary[si]=cx;
	si++;
	if (cx == 0xffff) goto LTSLICD;
	adx=1;
LTSLICC2:
	if (adx > 9) goto LTSLICC4;
	cx=(ushort)bin.ReadInt16();
	slibrary[si]=cx;
	si++;
	adx++;
	goto LTSLICC2;
LTSLICC4:
	cx=(ushort)bin.ReadInt16();
	slibrary[si]=cx;
	si++;
	if (cx != 0xff) goto LTSLICC4;
	goto LTSLICC;
LTSLICD:

LTSLID0:
	cx=(ushort)bin.ReadInt16();
	slibrary[si]=cx;
	si++;
	if (cx != 0xffff) goto LTSLID0;

LTSLIE0:
	cx=(ushort)bin.ReadInt16();
	slibrary[si]=cx;
	si++;
	if (cx != 0xffff) goto LTSLIE0;
LTSLIC:				// get "all done" word.
	cx=(ushort)bin.ReadInt16();
	slibrary[si]=cx;
	si++;
	goto LTSLI1;		// repeat for another.

LTSLI24:
	slibrary[si]=0xffff;
	ax=1;		// good return.
	}
	catch (EndOfStreamException)
	{
		ax=0;
	}
	catch (IndexOutOfRangeException)
	{
		ax=0;
	}
	finally
	{
		bin.Close();
		slib.Close();
	}
	return ax;
    }

    /// <summary>
    /// Takes the bounding box of track points, the value mark, seperdata values, and refdata,
    /// textdata and condata positions. For width and height separately it picks the smallest zoom
    /// from 1 to 7 at which mpyzoom of the form size exceeds the box span, or 1 if none does. It
    /// keeps the larger of the two and centres middlex,middley on the box.
    /// </summary>
    private void adjustzoom()
	{
	zoom=7;
	int dx=1;

	// Starting the minimum at UPPERLIMIT and the maximum at LOWERLIMIT lets the first point set
	// both.
	x1=UPPERLIMIT;
	x2=LOWERLIMIT;
	y1=UPPERLIMIT;
	y2=LOWERLIMIT;

LT8:
	if (trackdata[dx] == NETNAMEMAPLEN) goto LT8930;
// trackdata holds 4-word entries with x,y first, in runs ended by reset0; the outer loop steps
// over each reset0 until NETNAMEMAPLEN.
LT8920:
	if (trackdata[dx] == reset0) goto LT8910;
	
	if (trackdata[dx] < x1) x1 = trackdata[dx];
	if (trackdata[dx+1] < y1) y1 = trackdata[dx+1];
	if (trackdata[dx] > x2) x2 = trackdata[dx];
	if (trackdata[dx+1] > y2) y2 = trackdata[dx+1];

	dx += 4;
	goto LT8920;
LT8910:
	dx++;
	goto LT8;
LT8930:

	if (valuex < x1) x1 = valuex;
	if (valuey < y1) y1 = valuey;
	if (valuex > x2) x2 = valuex;
	if (valuey > y2) y2 = valuey;

	dx=1;
LLTGZ4:
	if (seperdata[dx] == NETNAMEMAPLEN) goto LLTGZ5;
	// seperdata values only widen the vertical extent.
	if (seperdata[dx] < y1) y1 = seperdata[dx];
	if (seperdata[dx] > y2) y2 = seperdata[dx];
	dx++;
	goto LLTGZ4;

LLTGZ5:
	dx=1;
LGRF1:
	if (refdata[dx] == NETNAMEMAPLEN) goto LGRF2;
	if (refdata[dx] < x1) x1 = refdata[dx];
	if (refdata[dx+1] < y1) y1 = refdata[dx+1];
	if (refdata[dx] > x2) x2 = refdata[dx];
	if (refdata[dx+1] > y2) y2 = refdata[dx+1];
	dx += 3;
	goto LGRF1;
LGRF2:

	dx=1;
LGRT4:
	if (textdata[dx] == NETNAMEMAPLEN) goto LGRT5;
	if (textdata[dx] < x1) x1 = textdata[dx];
	if (textdata[dx+1] < y1) y1 = textdata[dx+1];
	if (textdata[dx] > x2) x2 = textdata[dx];
	if (textdata[dx+1] > y2) y2 = textdata[dx+1];
	dx += 6;
	dx=textdatapast255(dx);
	goto LGRT4;
LGRT5:
	dx=1;
LTGT1:
	if (condata[dx] == NETNAMEMAPLEN) goto LTGT2;
	if (condata[dx] < x1) x1 = condata[dx];
	if (condata[dx+1] < y1) y1 = condata[dx+1];
	if (condata[dx] > x2) x2 = condata[dx];
	if (condata[dx+1] > y2) y2 = condata[dx+1];
	dx += 10;
	dx=condatapast255(dx);
	goto LTGT1;
LTGT2:

	int cx = 1;
	int p;
	int SaveZoomx = 1;
	zoom=1;
LTGZ1:
	if (zoom > 7) goto LTGZ2;
	cx=mpyzoom(this.Width);
	p=abs(x2-x1);
	if (cx > p) { SaveZoomx=zoom; goto LTGZ2; }
	zoom++;
	goto LTGZ1;
LTGZ2:

	int SaveZoomy = 1;
	zoom=1;
LTGZ3:
	if(zoom > 7 ) goto LTGZ4;
	cx=mpyzoom(this.Height);
	p=y2-y1;
	if (cx > abs(p)) 
	{ 
		SaveZoomy=zoom; 
		goto LTGZ4; 
	}
	zoom++;
	goto LTGZ3;
LTGZ4:
	zoom=SaveZoomy;
	if (SaveZoomx > zoom) zoom=SaveZoomx;

	// Integer midpoint, e.g. x1 100 and x2 301 give 200.
	middlex=((x2-x1)/2)+x1;
	middley=((y2-y1)/2)+y1;
	return;
    }

	private int abs(int ax)
	{
	if (ax < 0) ax = -ax;
	return ax;
    }

	/// <summary>
	/// Passes the value through when imp_metric is 1; otherwise it multiplies by 25.4 in integers,
	/// e.g. 100 becomes 2540 and 3 becomes 76.
	/// </summary>
	private int impmetric(int xx)
	{
	if (imp_metric == 1)
	{
	return xx;
	}
	xx *= 254;
	xx /= 10;
	return xx;
    }

	/// <summary>
	/// Rounds the part of ax below each hundred to the nearest multiple of the snapmode step,
	/// halves going up, so the grid restarts every hundred. E.g. with step 50, 1274 gives 1250 and
	/// 1276 gives 1300, while step 30 gives points 1260, 1290, 1300. Mode 0 returns ax unchanged,
	/// and unlisted modes use step 1.
	/// </summary>
	private int snapax(int ax)
	{
	int xx=1;
	if (snapmode == 0) return ax;
	if (snapmode == 1) xx=10;
	if (snapmode == 2) xx=mode_shifttrack;
	if (snapmode == 3) xx=mode_movevalue;
	if (snapmode == 4) xx=mode_blockmodeshift;
	if (snapmode == 5) xx=50;
	if (snapmode == 6) xx=100;
	int cx=ax%100;
	ax=ax/100;
	ax *= 100;
	int dx=cx%xx;
	int bx=cx/xx;
	ax += (bx*xx);
	if (dx >= (xx/2)) ax += xx;

	// With the mode_blockmodeshift step, a result ending in 99 moves up to the next hundred.
	if (xx == mode_blockmodeshift)
	{
	if ((ax%100)==99) ax += 1;
	}
	
	return ax;
    }

	private void displayorigin(PaintEventArgs e)
	{
	int yy = mpyzoom(50);
	drawline(originx+yy,originy,originx-yy,originy,1,Brushes.Yellow,e);
	drawline(originx,originy+yy,originx,originy-yy,1,Brushes.Yellow,e);
	return;
    }

	private void displayoriginoff()
	{
	originx=0;
	originy=0;
	return;
    }

	/// <summary>
	/// Returns the index of the first NETNAMEMAPLEN word in trackdata from 1, which is 1 when the
	/// data is empty.
	/// </summary>
	private int track65535()
	{
	int dx=1;
LTK4:
	if (trackdata[dx] == NETNAMEMAPLEN) goto LTK5;	// NETNAMEMAPLEN.
	dx++;
	goto LTK4;
LTK5:
	return dx;

    }

	private void settrackoriginxy()
	{
	originx=trackdata[trackmaxadd];
	originy=trackdata[trackmaxadd+1];
	return;
	}

	/// <summary>
	/// Shows the width of the entry at trackmaxadd in statusbar1str: nexttrackwidth when word 4 is
	/// 0xfffe, otherwise word 7.
	/// </summary>
	private void trackinfo()
	{
	string s="";
	int cx;
	int di=trackmaxadd;
	if (trackdata[di+4] == 0xfffe) { cx=nexttrackwidth; }
	else	// this one.
	{
	cx=trackdata[di+4+3];
	}
	s += "Width="+Convert.ToString(cx)+" ";
	statusbar1str=s;
	return;
	}

	/// <summary>
	/// Draws the rubber-band lines from the rb points, where an x of 0xffff in point 2 or 3 follows
	/// the cursor at rubbertracksx,rubbertracksy. Segment 1-2 bends at fixx1,fixy1 as set by
	/// setflipcoords and anglefix, and is a single line when fixx1 is zero. A straight segment 2-3
	/// is added when point 3's x is nonzero.
	/// </summary>
	private void drawrubber(PaintEventArgs e)
	{
	// Works on rr copies so the cursor substitution does not alter the stored rb points.
	rrbx1=rbx1;
	rrby1=rby1;
	rrbx2=rbx2;
	rrby2=rby2;
	rrbx3=rbx3;
	rrby3=rby3;
	if (rrbx2 == 0xffff)
	{
		rrbx2=rubbertracksx;
		rrby2=rubbertracksy;
	}
	if (rrbx3 == 0xffff)
	{
		rrbx3=rubbertracksx;
		rrby3=rubbertracksy;
	}
	if (rrbx3 != 0) goto DRUB1;

	// rrbx3=0
	setflipcoords(rrbx1,rrby1,rrbx2,rrby2);
	anglefix();
	if (fixx1 == 0)
	{
		drawline(rrbx1,rrby1,rrbx2,rrby2,1,Brushes.Silver,e);
		goto LDG1;
	}

	drawline(rrbx1,rrby1,fixx1,fixy1,1,Brushes.Silver,e);
	drawline(fixx1,fixy1,rrbx2,rrby2,1,Brushes.Silver,e);
LDG1:
	return;


DRUB1:

	setflipcoords(rrbx1,rrby1,rrbx2,rrby2);
	anglefix();
	if (fixx1 == 0)
	{
		drawline(rrbx1,rrby1,rrbx2,rrby2,1,Brushes.Silver,e);
		goto DRUB2;
	}

	drawline(rrbx1,rrby1,fixx1,fixy1,1,Brushes.Silver,e);
	drawline(fixx1,fixy1,rrbx2,rrby2,1,Brushes.Silver,e);

DRUB2:	
	drawline(rrbx2,rrby2,rrbx3,rrby3,1,Brushes.Silver,e);

}
    /// <summary>
    /// toggler counts each event and odd counts return, so mousemove runs on every second move
    /// event.
    /// </summary>
    private void Form_MouseMove(object sender,MouseEventArgs e) 
	{
	toggler++;
	if ((toggler & 1)!=0) return;
	mousemove(e);
	return;
	}

    }
}

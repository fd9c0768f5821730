/*
 * Paints the symbol editor and keeps its record lists in step with what is shown. redraw, the
 * form's paint handler, first works out the visible world window from middlex, middley, zoom and
 * the form size. It then walks each flat int list (trackdata, seperdata, condata, refdata,
 * textdata) from index 1 up to a NETNAMEMAPLEN terminator and draws every record. The drawing
 * helpers turn world units into pixels: they subtract the view centre, halve once per zoom step
 * above 1 and add half the form size. drawtrack takes its endpoints from the shared tx1..ty2
 * fields and overwrites them, so every caller loads those fields just before each call. After
 * drawing, redraw rebuilds the menu strip with one extra menu for the current mode; the remaining
 * methods clear highlight bits, skip 255-terminated strings and load settings files.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace schsymb52
{
	public partial class Form1 : System.Windows.Forms.Form
{
	/// <summary>
	/// Runs on every paint, so the status bar setup and the whole menu rebuild repeat each time the
	/// form is invalidated, as changefunction0 does.
	/// </summary>
	private void redraw(object sender, System.Windows.Forms.PaintEventArgs e)
{
	zz1.ForeColor = Color.Black;
	zz1.BackColor = Color.White;
	zz1.Text = "F1=Edit line. F2=New line. F3=Edit separator. F4=New separator. F5=Edit text. F6=New text. F7=Edit pin. F8=New pin";
	sb1.Items.Add(zz1);
	zz2.ForeColor = Color.Black;
	zz2.BackColor = Color.White;
	// Shows the status strings as they stand now; statusbar1str is only cleared further down for
	// mode 0, so that change shows on the next paint.
	zz2.Text = statusbar1str + " | " + statusbar2str;
	sb2.Items.Add(zz2);
	this.Controls.Add(sb1);
	this.Controls.Add(sb2);
  	// These take the whole form size, not the client area, and drawtrack and drawline use them to
  	// place the view centre.
  	ClientHeight = this.Height;
	ClientWidth = this.Width;
	this.BackColor = Color.Black;
	
	// Visible window plus a 1000-unit margin, half the form width turned into world units by
	// mpyzoom on each side of middlex. Example: width 800, zoom 2, middlex 32000 gives 32000 + 800
	// + 1000 = 33800. Results past a limit are replaced by the fixed values 49000 and 15000.
	maxxeen = middlex + mpyzoom(ClientWidth / 2) + 1000;
	if (maxxeen > UPPERLIMIT)
		maxxeen = 49000;
	maxyeen = middley + mpyzoom(ClientHeight / 2) + 1000;
	if (maxyeen > UPPERLIMIT)
		maxyeen = 49000;
	minxeen = middlex - mpyzoom(ClientWidth / 2) - 1000;
	if (minxeen < LOWERLIMIT)
		minxeen = 15000;
	minyeen = middley - mpyzoom(ClientHeight / 2) - 1000;
	if (minyeen < LOWERLIMIT)
		minyeen = 15000;

	// Same window without the margin.
	maxxeen2 = middlex + mpyzoom(ClientWidth / 2);
	if (maxxeen2 > UPPERLIMIT)
		maxxeen2 = 49000;
	maxyeen2 = middley + mpyzoom(ClientHeight / 2);
	if (maxyeen2 > UPPERLIMIT)
		maxyeen2 = 49000;
	minxeen2 = middlex - mpyzoom(ClientWidth / 2);
	if (minxeen2 < LOWERLIMIT)
		minxeen2 = 15000;
	minyeen2 = middley - mpyzoom(ClientHeight / 2);
	if (minyeen2 < LOWERLIMIT)
		minyeen2 = 15000;
		
	

	int i;
	// Track layout, traced from these loops: from index 1, each track is a run of 4-value points
	// (x, y, flags, width) ended by a reset0 word where the next point's x would be; NETNAMEMAPLEN
	// where a track would start ends the list.
	int j = 1;
	while (!(trackdata[j] == NETNAMEMAPLEN))
	{
		// First pass hands each track's start index to fillsymboltracks, so what it paints lies
		// under the segments drawn in the second pass.
		fillsymboltracks(j, e);
		// Stops with j on the last point, whose next slot holds reset0; the two increments below
		// step over that reset0 word to the next track.
		while (!(trackdata[j + 4] == reset0))
		{
			j += 4;
		}

	j += 4;
		j++;
	}
	j = 1;


	while (!(trackdata[j] == NETNAMEMAPLEN))
	{
		// Highlight is per track and read from the flag word of its second point, the same word
		// unhatchtracks clears.
		if ((trackdata[j + 4 + 2] & set13) != 0)
			hatch = 1;
		else
			hatch = 0;
	

		// Each segment joins point j to point j+4 and takes its width from the later point, scaled
		// down by zoom; drawtrack overwrites tx1..ty2, so they are reloaded for every segment.
		while (!(trackdata[j + 4] == reset0))
		{
			tx1 = trackdata[j];
			ty1 = trackdata[j + 1];
			tx2 = trackdata[4 + j];
			ty2 = trackdata[4 + j + 1];
			radius = trackdata[j + 4 + 3];
			radius = scalemx(radius);
			if (hatch == 0)
				drawtrack(Brushes.Cyan, radius, e);
			else
				drawtrack(Brushes.Red, radius, e);
			j += 4;
		}

		j += 4;
		j += 1;
	}

	// drawoneseperator draws through drawtrack, which reads hatch, so without this reset the last
	// track's highlight would carry over to the separators.
	hatch = 0;

	//draw separators
	j = 1;
	// One value per separator: its y coordinate.
	while (!(seperdata[j] == NETNAMEMAPLEN))
	{
		drawoneseperator(j, e);
		j++;
	}

	//draw symbol pins
	j = 1;
	while (!(condata[j] == NETNAMEMAPLEN))
	{
		drawonecon(j, e);
		// Pin records are 10 values followed by a 255-terminated string; condatapast255 steps over
		// the string to the next record.
		j += 10;
		j = condatapast255(j);
	}

	//draw the symbol reference designators
	j = 1;
	while (!(refdata[j] == NETNAMEMAPLEN))
	{
		drawoneref(j,e);
		// Reference records are a fixed 3 values with no trailing string.
		j += 3;
	}


	displayvaluestring(e);


	i = 1;
	while (!(textdata[i] == NETNAMEMAPLEN))
	{
		drawonetext(i,e);
		// Text records are 6 values, then character codes up to a 255 terminator.
		i += 6;
		i = textdatapast255(i);
	}


	//block mode
	if (blockboxonq != 0)
	{
		drawline(bstartx, bstarty, bendx, bstarty, 1, Brushes.White,e);
		drawline(bendx, bstarty, bendx, bendy, 1, Brushes.White,e);
		drawline(bendx, bendy, bstartx, bendy, 1, Brushes.White,e);
		drawline(bstartx, bendy, bstartx, bstarty, 1, Brushes.White,e);
	}
	
	
	// Both coordinates must be non-zero; changefunction0 and clearlot set them to 0, which hides
	// the marker.
	if (originx != 0 && originy != 0)
		redrawdisplayorigin(e);

	// Border and grid are drawn after the contents, so grid dots lie on top of them.
	box(e);
	grid(e);
	if (mode == 0)
	{
		statusbar1str = " ";
 
	}


	if ((mode == 3) || (mode == 2))
	{
		if (rubber == 2)
			drawrubber(e);
	}

	// winker runs 0, 1, 2, 3, 0 across paints in this mode, masked with 3 after the increment.
	if (mode == 32)
	{
		//block box
		drawline(bstartx, bstarty, bendx, bstarty, 1, Brushes.White,e);
		drawline(bstartx, bendy, bendx, bendy, 1, Brushes.White,e);
		drawline(bstartx, bstarty, bstartx, bendy, 1, Brushes.White,e);
		drawline(bendx, bstarty, bendx, bendy, 1, Brushes.White,e);
		winker++;
		winker &= 3;
	}

	// The strip is emptied and rebuilt on every paint so the mode menu added below always matches
	// the current mode.
	ms1.Items.Clear();
	ToolStripMenuItem libmenuitem = new ToolStripMenuItem("Library Definitions");
	ms1.Items.Add(libmenuitem);
    libmenuitem.DropDownItems.Add("New library definition", null, libnewclick);
	libmenuitem.DropDownItems.Add("Get definition from library to edit", null, libgetclick);
	libmenuitem.DropDownItems.Add("Add to library or update library", null,libaddtoclick);
	libmenuitem.DropDownItems.Add("Delete from library", null,libdelfromclick);
	libmenuitem.DropDownItems.Add("Create new library", null,libcreateclick);
	libmenuitem.DropDownItems.Add("Scan library", null, libscanlibclick);
	libmenuitem.DropDownItems.Add("Check for duplicate definitions", null,repeatlibclick);
	

	ToolStripMenuItem mainmenuitem = new ToolStripMenuItem("Main Menu");
	ms1.Items.Add(mainmenuitem);
	mainmenuitem.DropDownItems.Add("F1 Edit line", null,f1editlineclick);
	mainmenuitem.DropDownItems.Add("F2 New line", null,f2newlineclick);
	mainmenuitem.DropDownItems.Add("F3 Edit seperator", null,f3editseparatorclick);
	mainmenuitem.DropDownItems.Add("F4 New seperator", null,	f4newseperatorclick);
	mainmenuitem.DropDownItems.Add("F5 Edit text", null,f5edittextclick);
	mainmenuitem.DropDownItems.Add("F6 New text", null,	f6newtextclick);
	mainmenuitem.DropDownItems.Add("F7 Edit pin", null,	f7editpinclick);
	mainmenuitem.DropDownItems.Add("F8 New pin", null,	f8newpinclick);
	mainmenuitem.DropDownItems.Add("F9 Blockmode", null,	f9blockmodeclick);
	mainmenuitem.DropDownItems.Add("Edit reference", null, editreferenceclick);
	mainmenuitem.DropDownItems.Add("New reference", null, newreferenceclick);
	mainmenuitem.DropDownItems.Add("Edit value", null, editvalueclick);
	mainmenuitem.DropDownItems.Add("Status", null, statusclick);
	mainmenuitem.DropDownItems.Add("Realign definition", null, realigndefinitionclick);
	mainmenuitem.DropDownItems.Add("Screen capture", null, screencapture);
	

	ToolStripMenuItem optionsmenuitem = new ToolStripMenuItem("Options");
	ms1.Items.Add(optionsmenuitem);
	optionsmenuitem.DropDownItems.Add("Z Zoom", null, zoomclick);
	optionsmenuitem.DropDownItems.Add("U Unzoom", null, unzoomclick);
	// Added without a click handler.
	optionsmenuitem.DropDownItems.Add("1-7 Zoom");
	optionsmenuitem.DropDownItems.Add("Focus on content", null, focusclick);
	optionsmenuitem.DropDownItems.Add("Grid", null, grid1click);
	optionsmenuitem.DropDownItems.Add("Relative origin", null, relativeoriginclick);
	optionsmenuitem.DropDownItems.Add("Relative coordinates", null, relativecoordsclick);
	optionsmenuitem.DropDownItems.Add("Absolute coordinates", null, absolutecoordsclick);
	optionsmenuitem.DropDownItems.Add("Imperial/Metric", null, impmetclick);


	ToolStripMenuItem definitionmenuitem = new ToolStripMenuItem("Definition wizard");
	ms1.Items.Add(definitionmenuitem);
	definitionmenuitem.DropDownItems.Add("SIL package", null, silpackageclick);
	definitionmenuitem.DropDownItems.Add("DIL package", null, dilpackageclick);
	definitionmenuitem.DropDownItems.Add("Quad package", null, quadpackageclick);
		

	// At most one mode menu is added, picked by mode; modes with no branch here, such as 2 and 32,
	// get none.
	if (mode == 3)
	{
		ToolStripMenuItem linemenuitem = new ToolStripMenuItem("Line");
		ms1.Items.Add(linemenuitem);
		linemenuitem.DropDownItems.Add("(B)ack", null, linebackclick);
		linemenuitem.DropDownItems.Add("(C)urrent", null, linecurrentclick);
		linemenuitem.DropDownItems.Add("(D)elete segment", null, linedeleteclick);
		linemenuitem.DropDownItems.Add("(E)nd", null, lineendclick);
		linemenuitem.DropDownItems.Add("(H)ome", null, linehomeclick);
		linemenuitem.DropDownItems.Add("(I)nvert", null, lineinvertclick);
		linemenuitem.DropDownItems.Add("(J) Make arc from line", null, linecircleclick);
		linemenuitem.DropDownItems.Add("(K)ill", null, linekillclick);
		linemenuitem.DropDownItems.Add("(N)ext", null, linenextclick);
		linemenuitem.DropDownItems.Add("(R)epeat", null, linerepeatclick);
		linemenuitem.DropDownItems.Add("(S)hift", null, lineshiftclick);
		linemenuitem.DropDownItems.Add("Line wid(T)h", null, linelinewidthtclick);
		linemenuitem.DropDownItems.Add("Segment (W)idth", null, linesegmentwidthtclick);


	}


	if (mode == 5)
	{
		ToolStripMenuItem textmenuitem = new ToolStripMenuItem("Text");
		ms1.Items.Add(textmenuitem);
		textmenuitem.DropDownItems.Add("(A)ttributes", null, textattrclick);
		textmenuitem.DropDownItems.Add("(C)urrent", null, textcurrentclick);
		textmenuitem.DropDownItems.Add("(D)elete", null, textdeleteclick);
		textmenuitem.DropDownItems.Add("(F)lip", null, textflipclick);
		textmenuitem.DropDownItems.Add("(M)ove", null, textmoveclick);
		textmenuitem.DropDownItems.Add("(R)epeat", null, textrepeatclick);
	}


	if (mode == 4)
	{
		ToolStripMenuItem pinsmenuitem = new ToolStripMenuItem("Pins");
		ms1.Items.Add(pinsmenuitem);
		pinsmenuitem.DropDownItems.Add("(A)ttributes", null, pinsattrclick);
		pinsmenuitem.DropDownItems.Add("(C)urrent", null, pinscurrentclick);
		pinsmenuitem.DropDownItems.Add("(D)elete", null, pinsdeleteclick);
		pinsmenuitem.DropDownItems.Add("Move p(i)n number", null, pinsmovepinnumberclick);
		pinsmenuitem.DropDownItems.Add("Move pin (n)ame", null, pinsmovepinnameclick);
		pinsmenuitem.DropDownItems.Add("(M)ove whole pin", null, pinsmovewholepinclick);
		pinsmenuitem.DropDownItems.Add("All (p)in size", null, pinsallpinsizeclick);
		pinsmenuitem.DropDownItems.Add("(R)epeat", null, pinsrepeatclick);
		pinsmenuitem.DropDownItems.Add("Mirror in x direction", null, pinsmirrorxclick);
		pinsmenuitem.DropDownItems.Add("Mirror in y direction", null, pinsmirroryclick);
		pinsmenuitem.DropDownItems.Add("Adjust pin name and number", null, autoadjustpinclick);
	}


	if (mode == 6)
	{
		ToolStripMenuItem refsmenuitem = new ToolStripMenuItem("References");
		ms1.Items.Add(refsmenuitem);
		refsmenuitem.DropDownItems.Add("(C)urrent", null, refcurrclick);
		refsmenuitem.DropDownItems.Add("(D)elete", null, refdeleteclick);
		refsmenuitem.DropDownItems.Add("(M)ove", null, refmoveclick);
		refsmenuitem.DropDownItems.Add("(R)epeat", null, refrepeatclick);
		refsmenuitem.DropDownItems.Add("Reference (t)ype name", null, reftypeclick);
		refsmenuitem.DropDownItems.Add("Ch(a)nge reference names", null, refnamesclick);
	}


	if (mode == 7)
	{
		ToolStripMenuItem seperatorsmenuitem = new ToolStripMenuItem("Seperators");
		ms1.Items.Add(seperatorsmenuitem);
		seperatorsmenuitem.DropDownItems.Add("(C)urrent", null, sepercurrclick);
		seperatorsmenuitem.DropDownItems.Add("(D)elete", null, seperdeleteclick);
		seperatorsmenuitem.DropDownItems.Add("(R)epeat", null, seperrepeatclick);

	}


	if (mode == mode_editvalue)
	{
		ToolStripMenuItem valuemenuitem = new ToolStripMenuItem("Value");
		ms1.Items.Add(valuemenuitem);
		valuemenuitem.DropDownItems.Add("(C)urrent", null, valuecurrclick);
		valuemenuitem.DropDownItems.Add("(M)ove", null, valuemoveclick);
	}
	

	if (mode == 8)
	{
		ToolStripMenuItem blockmenuitem = new ToolStripMenuItem("Blockmode");
		ms1.Items.Add(blockmenuitem);
		blockmenuitem.DropDownItems.Add("Rotate (a)nti-clockwise", null, blockanticlick);
		blockmenuitem.DropDownItems.Add("(C)urrent", null, blockcurrclick);
		blockmenuitem.DropDownItems.Add("(E)rase", null, blockeraseclick);
		blockmenuitem.DropDownItems.Add("Rotate c(l)ockwise", null, blockclockclick);
		blockmenuitem.DropDownItems.Add("Set (o)rigin", null, blockoriginclick);
		blockmenuitem.DropDownItems.Add("(P)rint", null, blockprinterclick);
		blockmenuitem.DropDownItems.Add("(R)epeat", null, blockrepeatclick);
		blockmenuitem.DropDownItems.Add("(S)hift", null, blockshiftclick);

	}
	ToolStripMenuItem helpmenuitem = new ToolStripMenuItem("Help", null, pcbcad52help);
    ms1.Items.Add(helpmenuitem);

	this.Controls.Add(ms1);
}

/// <summary>
/// Turns a pixel distance into world units by doubling once per zoom step above 1, i.e. multiplying
/// by 2^(zoom-1). Example: zoom 3, ax 400 gives 1600; zoom 1 returns ax unchanged.
/// </summary>
private int mpyzoom(int ax)
{
	int dx = zoom;


	while (dx > 1)
	{
		ax *= 2;
		dx--;
	}


	return ax;
}


/// <summary>
/// Inverse of mpyzoom for x: halves once per zoom step above 1 with integer division, which
/// truncates toward zero. Example: zoom 3, x 1000 gives 250, x 5 gives 1. A result of 0 becomes 1,
/// so widths never drop to zero pixels; offsets pass through here too, so a point on the view
/// centre lands 1 pixel off.
/// </summary>
private int scalemx(int x)
{
	int dx = zoom;

	while (dx > 1)
	{
		x /= 2;
		dx--;
	}


	if (x == 0)
		x = 1;

	return x;
}

/// <summary>
/// radius arrives already in pixels and is the pen width; the endpoints in tx1..ty2 are turned into
/// pixel coordinates in place.
/// </summary>
private void drawtrack(Brush color, int radius, System.Windows.Forms.PaintEventArgs e)
{
	tx1 -= middlex;
	ty1 -= middley;
	tx2 -= middlex;
	ty2 -= middley;
	tx1 = scalemx(tx1);
	ty1 = scalemy(ty1);
	tx2 = scalemx(tx2);
	ty2 = scalemy(ty2);

	tx1 += ClientWidth / 2;
	ty1 += ClientHeight / 2;
	tx2 += ClientWidth / 2;
	ty2 += ClientHeight / 2; //then move into place

	// Skips the segment only when both ends lie beyond the same edge by more than the pen width; a
	// segment that merely crosses the view is still drawn.
	if (ty1 + radius < 0 && ty2 + radius < 0) return;
	if (ty1 - radius > ClientHeight && ty2 - radius > ClientHeight) return;
	if (tx1 + radius < 0 && tx2 + radius < 0) return;
	if (tx1 - radius > ClientWidth && tx2 - radius > ClientWidth) return;


	Pen linepen = new Pen(color, radius);
	e.Graphics.DrawLine(linepen, tx1,ty1, tx2, ty2);
	// Wider pens get filled circles at both ends to round the caps; at 3 pixels or less the plain
	// line is kept.
	if (radius > 3)
	{
		e.Graphics.FillEllipse(color, tx1 - radius / 2, ty1 - radius / 2, radius,radius);
		e.Graphics.FillEllipse(color, tx2 - radius / 2, ty2 - radius / 2, radius, radius);
	}


	//hatch track?
	radius /= 4;
	// Highlight is a centre stripe a quarter of the pen width, drawn only when that quarter is at
	// least 1 pixel; Green replaces DarkRed when the track itself is DarkRed so the stripe stays
	// visible.
	if ((radius > 0)&& (hatch != 0)){
		Pen linepen2;
		if (color != Brushes.DarkRed)
			linepen2 = new Pen(Color.DarkRed, radius);
		else
			linepen2 = new Pen(Color.Green, radius);
		e.Graphics.DrawLine(linepen2, tx1, ty1, tx2, ty2);		
	}
}

/// <summary>
/// Same halving and zero-to-1 rule as scalemx, for y.
/// </summary>
private int scalemy(int y)
{
	int dx = zoom;

	while (dx > 1)
	{
		y /= 2;
		dx--;
	}

	if (y == 0)
		y = 1;

	return y;
}

/// <summary>
/// Display origin comes from the first two values of the reference record at refmaxadd.
/// </summary>
private void setreforiginxy()
{
	originx = refdata[refmaxadd];
	originy = refdata[refmaxadd + 1];
}

/// <summary>
/// Returns the index just past the next 255 at or after zx; a 255 must exist there, as no end bound
/// is checked.
/// </summary>
private int condatapast255(int zx)
{
	while (condata[zx] != 255)
		zx++;
	zx++;
	return zx;
}

private int textdatapast255(int ebx)
{
	while (textdata[ebx] != 255)
		ebx++;
	ebx++;
	return ebx;
}

/// <summary>
/// Walks whole definitions in slibrary from di and returns the index past the last one. Each has an
/// 8-value header with a 255-terminated string, then six NETNAMEMAPLEN-closed sections: 4-value
/// points ended by reset0, 6 values plus string, fixed 6 values, 10 values plus string, single
/// values, and 3 values. These are the strides of trackdata, textdata, condata, seperdata and
/// refdata, plus one fixed 6-value kind. The word after the last terminator decides: reset1 means
/// another definition follows.
/// </summary>
private int fulldioverschem(int di)
{
	do
	{
		di += 8;
		di = slibrarypast255(di);
		while (slibrary[di] != NETNAMEMAPLEN)
		{
			// Unlike redraw, this tests the word at di itself, so di stops on the reset0 word and
			// the increment steps past it.
			while (slibrary[di] != reset0)
				di += 4;
			di++;

		}

		di++;
		while (slibrary[di] != NETNAMEMAPLEN)
		{
			di += 6;
			di = slibrarypast255(di);
		}

		di++;
		while (slibrary[di] != NETNAMEMAPLEN)
			di += 6;
		di++;
		while (slibrary[di] != NETNAMEMAPLEN)
		{
			di += 10;
			di = slibrarypast255(di);
		}

		di++;
		while (slibrary[di] != NETNAMEMAPLEN)
			di++;
		di++;
		while (slibrary[di] != NETNAMEMAPLEN)
			di += 3;
		// Two steps: past the NETNAMEMAPLEN closing the last section, then past the continuation
		// word the loop condition checks at di - 1.
		di++;
		di++;
	}
	while (slibrary[di - 1] == reset1);



	return di;
}


private int slibrarypast255(int di)
{
	while (slibrary[di] != 255)
		di++;
	di++;
	return di;
}

/// <summary>
/// Applies the reset13 mask to offset 2 of every pin record, the same mask and offset unhatchtexts
/// uses on text records.
/// </summary>
private void unhatchpins()
{
	int i;

	int j = 1;

	while (condata[j] != NETNAMEMAPLEN)
	{
		i = condata[j + 2];
		i &= reset13;
		condata[j + 2] = i;
		j += 10;
		j = condatapast255(j);
	}

}

/// <summary>
/// Same for references, stepping by their fixed 3 values.
/// </summary>
private void unhatchrefs()
{
	int j = 1;

	while (refdata[j] != NETNAMEMAPLEN)
	{

		int i = refdata[j + 2];


		i &= reset13;

		refdata[j + 2] = i;
		j += 3;
	}

}

/// <summary>
/// Takes world coordinates like drawtrack, but also scales the width by zoom, and its endpoints are
/// parameters, so no shared fields change. Example: zoom 2, radius 1 halves to 0, which scalemx
/// turns into 1 pixel.
/// </summary>
private void drawline(int x1, int y1, int x2, int y2, int radius, Brush color, System.Windows.Forms.PaintEventArgs e)
{
	radius = scalemx(radius);
	x1 -= middlex;
	y1 -= middley;
	x2 -= middlex;
	y2 -= middley;
	x1 = scalemx(x1);
	y1 = scalemy(y1);
	x2 = scalemx(x2);
	y2 = scalemy(y2);

	x1 += ClientWidth / 2;
	y1 += ClientHeight / 2;
	x2 += ClientWidth / 2;
	y2 += ClientHeight / 2; //then move into place

	if (y1 + radius < 0 && y2 + radius < 0) return;
	if (y1 - radius > ClientHeight && y2 - radius > ClientHeight) return;
	if (x1 + radius < 0 && x2 + radius < 0) return;
	if (x1 - radius > ClientWidth && x2 - radius > ClientWidth) return;

	Pen linepen = new Pen(color, radius);
	e.Graphics.DrawLine(linepen, x1, y1, x2, y2);
	if (radius > 3)
	{
		e.Graphics.FillEllipse(color, x1 - radius / 2, y1 - radius / 2, radius, radius);
		e.Graphics.FillEllipse(color, x2 - radius / 2, y2 - radius / 2, radius, radius);
	}
}


/// <summary>
/// Outlines the editable area, LOWERLIMIT to UPPERLIMIT on both axes, with four 1-unit white lines;
/// the shared x1..y2 and radius fields are left holding the last side.
/// </summary>
private void box(System.Windows.Forms.PaintEventArgs e)
{
	radius = 1;
	x1 = LOWERLIMIT;
	y1 = LOWERLIMIT;
	x2 = LOWERLIMIT;
	y2 = UPPERLIMIT;
	drawline(x1, y1, x2, y2, radius, Brushes.White,e);

	x1 = LOWERLIMIT;
	y1 = UPPERLIMIT;
	x2 = UPPERLIMIT;
	y2 = UPPERLIMIT;
	drawline(x1, y1, x2, y2, radius, Brushes.White,e);

	x1 = UPPERLIMIT;
	y1 = UPPERLIMIT;
	x2 = UPPERLIMIT;
	y2 = LOWERLIMIT;
	drawline(x1, y1, x2, y2, radius, Brushes.White,e);

	x1 = UPPERLIMIT;
	y1 = LOWERLIMIT;
	x2 = LOWERLIMIT;
	y2 = LOWERLIMIT;
	drawline(x1, y1, x2, y2, radius, Brushes.White,e);
}

/// <summary>
/// Draws a dot every gridspacing world units inside the editable area, passing over rows and
/// columns off the form. It uses the form's Width and Height, the values redraw stores in
/// ClientWidth and ClientHeight, and overwrites the shared x1 and y1 fields.
/// </summary>
private void grid(System.Windows.Forms.PaintEventArgs e)
{
	int gridspacing, gridx, gridy, x, screenwidth, screenheight;
	screenwidth = this.Width;
	screenheight = this.Height;

	if (gridonq == 0)
		return;

	// Example: at zoom 4, 100 units would be 12 pixels apart, while 2000 gives 250.
	if (zoom >= 4)
		gridspacing = 2000;
	else
		gridspacing = 100;

	x = screenwidth/2;

	x1 = LOWERLIMIT + gridspacing;
	y1 = LOWERLIMIT + gridspacing;

	do
	{
		gridy = scalemy(y1 - middley);
		gridy += screenheight / 2;
		// Rows only move down as y1 grows, so the first row below the form ends the whole loop.
		if (gridy > screenheight)
			break;

		if (gridy >= 0)
		{
		do
		{
			gridx = scalemx(x1 - middlex) + x;
			// Columns only move right, so a row stops at the first dot past the right edge.
			if (gridx > screenwidth)
				break;

			if (gridx > 0)
			{
			 Pen u = new Pen(Color.White,2);
			 e.Graphics.DrawLine(u, gridx, gridy, gridx+1, gridy);
			}
	        x1 += gridspacing;
		}
		while (x1 < UPPERLIMIT);
		}

		// The inner loop leaves x1 at the last column it reached, so it is reset before each row.
		x1 = LOWERLIMIT + gridspacing;
		y1 += gridspacing;
	}
	while (y1 < UPPERLIMIT);
}

/// <summary>
/// Returns 1 only when the track, text, pin, reference and separator lists all start with their
/// terminator; paddata and slibrary are not checked.
/// </summary>
private int systemempty()
{
	int empty = 0;
	if (trackdata[1] == NETNAMEMAPLEN
		&& textdata[1] == NETNAMEMAPLEN
		&& condata[1] == NETNAMEMAPLEN
		&& refdata[1] == NETNAMEMAPLEN
		&& seperdata[1] == NETNAMEMAPLEN)
		empty = 1;

	return empty;
}

/// <summary>
/// Empties every list by writing NETNAMEMAPLEN at index 1, where all the walkers start, and
/// restores default view, origin and next-item settings. middlex and middley are assigned twice;
/// the later MIDDLELIMIT is what remains.
/// </summary>
private void clearlot()
{
	gridonq = 1;
	middlex = set15;
	middley = set15;
	trackdata[1] = NETNAMEMAPLEN;
	textdata[1] = NETNAMEMAPLEN;
	paddata[1] = NETNAMEMAPLEN;
	condata[1] = NETNAMEMAPLEN;
	seperdata[1] = NETNAMEMAPLEN;
	refdata[1] = NETNAMEMAPLEN;
	slibrary[1] = NETNAMEMAPLEN;
	trackmaxadd = 0;
	fixangle = 2;
	reftype = 0;
	valuex = MIDDLELIMIT;
	valuey = MIDDLELIMIT;
	middlex = MIDDLELIMIT;
	middley = MIDDLELIMIT;
	originx = 0;
	originy = 0;
	schemnamebuff = "";
	nexttrackwidth = 5;
	nexttextwidth = 5;
	nexttextangle = 0;
	nexttextsize = 50;
	nexttextflip = 0;
	nextpinsize = 1;
	nextpinangle = 0;
	zoom = 1;
	resetcontrolz();
}

/// <summary>
/// Fills reftypes with 208 values from schem.rf$: 104 16-bit words, each split into its low 8 bits
/// at 2i and its quotient by set8, masked to 8 bits, at 2i+1. The ushort cast makes the word
/// non-negative before the split. A missing file shows a message, asks the application to exit and
/// returns 0; otherwise it returns 1.
/// </summary>
private int loadref()
{
	//Try and open reference file

	if (File.Exists(drivestring + "pcbcad52\\schem.rf$") == false)
	{
		MessageBox.Show("Reference file missing");
		Application.Exit();
		return 0;
	}

	FileStream fs = new FileStream(drivestring + "pcbcad52\\schem.rf$", FileMode.Open, FileAccess.Read);
	BinaryReader br = new BinaryReader(fs);
	int i;
	int j;
	for (i = 0; i <= 103; i++)
	{
		j = (ushort)br.ReadInt16();
		reftypes[i*2] = j & 0xff;
		reftypes[(i*2)+1] = j / set8 & 0xff;
		
	}
	br.Close();
	fs.Close();

	return 1;
}

/// <summary>
/// Reads seven 32-bit values in a fixed order from schsymb.def; the first and third both go to
/// gridonq, so the third is kept. A missing file shows a message and asks the application to exit,
/// as loadref does.
/// </summary>
private void loaddeflt()
{
	if (File.Exists(drivestring + "pcbcad52\\schsymb.def") == false)
	{
		MessageBox.Show("Defaults file missing.");
		Application.Exit();
		return;
	}

	FileStream fs = new FileStream(drivestring + "pcbcad52\\schsymb.def", FileMode.Open, FileAccess.Read);
	BinaryReader br = new BinaryReader(fs);
	gridonq = br.ReadInt32();
	snapmode = br.ReadInt32();
	gridonq = br.ReadInt32();
	fixangle = br.ReadInt32();
	reloriginx = br.ReadInt32();
	reloriginy = br.ReadInt32();
	imp_metric = br.ReadInt32();
	br.Close();
	fs.Close();

}


/// <summary>
/// Goes back to mode 0: clears the origin marker, rubber-band points, every highlight flag, the
/// status strings and the block box, then invalidates so redraw paints the plain view and base
/// menus. Does nothing when already in mode 0.
/// </summary>
private void changefunction0()
{
	if (mode == 0)
		return;
	originx = 0;
	originy = 0;
	rbx1 = 0;
	rby1 = 0;
	rbx2 = 0;
	rby2 = 0;
	rbx3 = 0;
	rby3 = 0;
	unhatchtracks();
	unhatchtexts();
	unhatchpins();
	unhatchrefs();
	valuehatch = 0;
	// -1 matches no separator, since separator indices start at 1.
	seperhatchadd = -1;
	statusbar1str = "";
	statusbar2str = "";
	if (blockboxonq != 0)
	{
		blockboxonq = 0;
	}
	mode = 0;
	this.Invalidate();

}

/// <summary>
/// Clears the flag word on each track's second point, the word redraw tests, then steps by 4 until
/// j sits on the reset0 word and moves past it.
/// </summary>
private void unhatchtracks()
{
	int j;
	int i;

	j = 1;
	while (trackdata[j] != NETNAMEMAPLEN)
	{
		i = trackdata[j + 4 + 2];
		i &= reset13;
		trackdata[j + 4 + 2] = i;
		while (trackdata[j] != reset0)
		{
			j += 4;
		}

		j++;
	}
}

private void unhatchtexts()
{
	int ebx = 1;

	while (textdata[ebx] != NETNAMEMAPLEN)
	{
		int i = textdata[ebx + 2];
		i &= reset13;
		textdata[ebx + 2] = i;
		ebx += 6;
		ebx = textdatapast255(ebx);
	}

}

/// <summary>
/// Draws a dashed horizontal line at the separator's y across the full world width, with 60-unit
/// dashes every 100 units, 2 pixels wide at any zoom, red when si equals seperhatchadd.
/// </summary>
private void drawoneseperator(int si, System.Windows.Forms.PaintEventArgs e)
{

	ty1 = seperdata[si];
	ty2 = ty1;
	tx1 = LOWERLIMIT;
	tx2 = UPPERLIMIT;

	for (int i = LOWERLIMIT; i < UPPERLIMIT; i += 100)
	{
		tx1 = i;
		tx2 = i + 60;
		// drawtrack overwrites these fields with pixel values, so y is reloaded for every dash.
		ty1 = seperdata[si];
		ty2 = ty1;
		if (si != seperhatchadd)
			drawtrack(Brushes.Yellow, 2, e);
		else
			drawtrack(Brushes.Red, 2,e);
	}

}

/// <summary>
/// Loads one text record into the shared fields textchar reads: offsets 0 and 1 are the position, 2
/// the flags (set13 highlight, set11 flip), 3 the size, 4 the angle with only its low 2 bits kept
/// (0 to 3), and 5 the width.
/// </summary>
private void drawonetext(int ebx, System.Windows.Forms.PaintEventArgs e)
{
	hatch = 0;
	if ((textdata[ebx + 2] & set13) != 0)
		hatch = 1;

	thistextflip = 0;
	if ((textdata[ebx + 2] & set11) != 0)
		thistextflip = 1;

	textx = textdata[ebx];
	texty = textdata[ebx + 1];

	orgtextx = textdata[ebx];
	orgtexty = textdata[ebx + 1];

	toriginx1 = textdata[ebx];
	toriginy1 = textdata[ebx + 1];

	thistextwidth = textdata[ebx + 5];
	thistextsize = textdata[ebx + 3];

	tangle1 = textdata[ebx + 4] & 3;

	// Characters follow the six fixed values; each is drawn, then textx moves on by divsize(200)
	// until the 255 terminator.
	ebx += 6;
	while (textdata[ebx] != 255)
	{
		textchar(textdata[ebx],e);
		textx += divsize(200);
		ebx++;
	}

}
	}
}

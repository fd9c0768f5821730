/*
 * Generates a four-sided ring of through-hole pads with pin numbers and an outline, using dialogs
 * to collect the package parameters, and provides helpers for printing, screen capture, coordinate
 * text, zoom and snapshot history. The generator works on the shared record arrays padata, condata
 * and trackdata. It builds one column of pads, appends three transformed copies around a common
 * centre, labels every pad, then draws a chamfered outline around the result. Before anything is
 * built, copymaintozero pushes the current design into the numbered snapshot arrays;
 * copyzerotomain restores the newest snapshot while keeping the replaced state in the parallel "m"
 * arrays.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Drawing.Printing;

namespace pcbsymb52
{
	public partial class Form1 : Form
	{
/// <summary>
/// Builds the package in these steps: snapshot the current design, ask for units (Form29), then
/// loop on Form30 until the user cancels or accepts the preview. Each pass of the loop rebuilds
/// padata, condata and trackdata from index 1, so a retry replaces the previous attempt rather than
/// appending to it.
/// </summary>
private void quadpackageclick (object sender, System.EventArgs e)
{
	int i, j;
	int k, l, m, n, o, p, q, r, s, t, u, v, w, x, y, z;
	int h, d;
	string line;
	int result2;
	int height;
	double hpspace, vpspace;
	double vp, hp;
	int pins;
	int places;
	string buff;
	int layers;
	int topmostx, topmosty;
	int pw, ph, pd;
	int rotation;
//----------
	/* Get item0 */
	copymaintozero();
	
	changefunction0 ();

	clearlot();
	Invalidate();

	// Form29 picks the unit system; radioButton1 means inches (result2 = 0), anything else means
	// millimetres (result2 = 1). A dr of 0 cancels before any dialog defaults are set.
	Form29 F29 = new Form29();
	
	F29.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
	F29.radioButton1.Checked=true;
	F29.ShowDialog();
	if (F29.dr==0)
		return;
	
	result2 = 1;
	if (F29.radioButton1.Checked) result2=0;

//---------
	places = 1;
	
	Form30 F = new Form30();
	
	F.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
	
	F.textBox8.MaxLength = SCHEMNAMEBUFFLEN;
	
	// The two default sets describe the same geometry: 0.1 in and 2.54 mm, and 1 in and 25.4 mm,
	// both become 100 and 1000 internal units once scaled below.
	if (result2 == 0) {
		F.textBox1.Text="0.1";
		F.textBox2.Text="1";
		F.textBox3.Text="128";
		F.textBox7.Text="8";
		F.textBox8.Text = "Name";
	}
	
	if (result2 != 0) {
		F.textBox1.Text="2.54";
		F.textBox2.Text="25.4";
		F.textBox3.Text = "128";
		F.textBox7.Text="8";
		F.textBox8.Text = "Name";
	}

	if (result2 == 0)
		F.label1.Text = "Inches";
	else
		F.label1.Text="Millimetres";

	F.radioButton1.Checked = true;
	
	// The combo item list only changes how each size is shown; the code later reads SelectedIndex,
	// so index i is always i internal units. Index 100 = 0.1 in pad width, 75 = height, 40 = hole.
	if (result2 == 0)
	{
		for (i=0; i < 2001; i++)
		{
			line = decstring (i);
			F.comboBox1.Items.Add (line);
			F.comboBox2.Items.Add (line);
			F.comboBox3.Items.Add (line);
		}
			F.comboBox1.SelectedIndex = 100;
			F.comboBox2.SelectedIndex = 75;
			F.comboBox3.SelectedIndex = 40;
	}
	else
	{
		for (i=0; i < 2001; i++)
		{
			// Metric captions show index i as i*2.54*10 before decstring formats it, e.g. index
			// 100 becomes 2540.
			height = (int) (i*2.54*10);
			line = decstring (height);
			F.comboBox1.Items.Add (line);
			F.comboBox2.Items.Add (line);
			F.comboBox3.Items.Add (line);
		}
			F.comboBox1.SelectedIndex = 100;
			F.comboBox2.SelectedIndex = 75;
			F.comboBox3.SelectedIndex = 40;
	}
//-----
	F.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
	F.comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
	F.comboBox3.DropDownStyle = ComboBoxStyle.DropDownList;
//-----
	for (i=0; i <= mode_movevalue; i++)
	{
		// reftypes holds fixed 8-byte slots; a byte of 255 ends a name early, otherwise all 8
		// bytes are used. Slot i fills list item i, so the selected list index is stored directly
		// in reftype.
		buff="";
		for (x=0; x < 8; x++)
		{
			if (reftypes[i*8+x] == 255) break;
			buff=buff + ((char)reftypes[i*8+x]).ToString();	/* Set default's. */
		}
		F.listBox1.Items.Add (buff);
	}
	F.listBox1.SelectedIndex = 0;
	
	F.textBox1.SelectAll();
	F.textBox1.Focus();
	
	F.radioButton10.Checked = true;
	
	// Form30 is shown again after every failed check and after a preview the user rejects or
	// prints; only dr == 0 or acceptance of the preview leaves the loop.
	while (true)
	{
	    F.ShowDialog();
	    if (F.dr == 0)
	    {
	    	F.Close();
	    	break;
	    }
	    schemnamebuff=F.textBox8.Text;
	    reftype = F.listBox1.SelectedIndex;
	    try
	    {
		hp = System.Convert.ToDouble (F.textBox1.Text);
		vp = System.Convert.ToDouble (F.textBox2.Text);
		layers = System.Convert.ToInt32 (F.textBox3.Text);
		// Pad width, height and hole come from combo indices, so they are integers from 0 to 2000
		// in internal units no matter which units were chosen.
		pw = (int) F.comboBox1.SelectedIndex;
		ph = (int) F.comboBox2.SelectedIndex;
		pd = (int) F.comboBox3.SelectedIndex;
		pins = System.Convert.ToInt32 (F.textBox7.Text);
	    }
	    catch
	    {
        	    System.Windows.Forms.MessageBox.Show ("Bad number.");
        	    continue;
	    }

	    if (hp <= 0)
	    {
	    	System.Windows.Forms.MessageBox.Show ("Vertical pitch out of range.");
	    	continue;
	    }

	    if (vp <= 0)
	    {
	    	System.Windows.Forms.MessageBox.Show ("Horizontal pitch out of range.");
	    	continue;
	    }
	    
	    if (layers > 128 || layers < 1)
	    {
	    	System.Windows.Forms.MessageBox.Show ("Layer out of range.");
	    	continue;
	    }
	
	    if (pw <= 0)
	    {
	    	System.Windows.Forms.MessageBox.Show ("Pad width out of range.");
	    	continue;
	    }
	    
	    if (ph <= 0)
	    {
	    	System.Windows.Forms.MessageBox.Show ("Pad height out of range.");
	    	continue;
	    }
	
	    if (pd < 0)
	    {
	    	System.Windows.Forms.MessageBox.Show ("Hole size out of range.");
	    	continue;
	    }
	
	    // The hole must be strictly smaller than both pad sides, so a hole equal to the width is
	    // rejected.
	    if (pd >= pw || pd >= ph)
	    {
	    	System.Windows.Forms.MessageBox.Show ("Hole size greater than width or height.");
	    	continue;
	    }
	
	    if (pins > 100 || pins < 1)
	    {
	    	System.Windows.Forms.MessageBox.Show ("Number of pads out of range.");
	    	continue;
	    }
	
	    // Adding 4096 to the layer count sets a flag bit in the third padata field; a layer count
	    // of at most 128 cannot collide with it.
	    o = 0;
	    if (F.radioButton2.Checked)
	        o=4096;
	    if (result2 == 0)
	    {
	    	// Pitches become thousandths of an inch: 0.1 in gives (int)(0.1*1000) = 100.
	    	vpspace = (int) ((vp * 1000));
	    	hpspace = (int) ((hp * 1000));
	    	w = (int) pw;
	    	h = (int) ph;
	    	d = (int) pd;
	    }
	    else
	    {
	    	// Millimetres map to the same unit: 2.54 mm * 100 / 2.54 = 100. These are not
	    	// truncated to int, unlike the inch branch.
	    	vpspace = vp * 100 / 2.54;
	    	hpspace = hp * 100 / 2.54;
	    	w = (int) pw;
	    	h = (int) ph;
	    	d = (int) pd;
	    }
	
	    if (w > 2000)
	    {
	    	System.Windows.Forms.MessageBox.Show ("Pad width out of range");
	    	continue;
	    }

	    if (h > 2000)
	    {
	    	System.Windows.Forms.MessageBox.Show ("Pad height out of range");
	    	continue;
	    }
	
 	    // Radio buttons 10 to 13 give rotation 0 to 3; it only shifts which side gets pin 1 in the
 	    // numbering below.
 	    rotation = 0;
 	    if (F.radioButton10.Checked) rotation = 0;
 	    if (F.radioButton11.Checked) rotation = 1;
	    if (F.radioButton12.Checked) rotation = 2;
	    if (F.radioButton13.Checked) rotation = 3;
 	
	    // First column: pins pads stacked along y at x = 32000, each one hpspace below the last,
	    // starting 100 units in. With hpspace 100, pad 0 is at y 32100 and pad 7 at 32800.
	    r = 1;
	    for (s=0; s < pins; s++)
	    {
	    t=32000;
	    u=32000;
//-----

	        if (mmu (12, 7) != 1)
	        {
	            // mmu(12, 7) must return 1 before each pad is written; otherwise the method
	            // returns with whatever pads were already placed.
	            System.Windows.Forms.MessageBox.Show ("No room for new pad.", "New pad.");
	            return;
	        }


		    x = t;
		    y = (int) (u + (s * hpspace) + 100);

	        // A pad beyond UPPERLIMIT or LOWERLIMIT clears the design and abandons the wizard
	        // entirely instead of returning to Form30.
	        if (x > UPPERLIMIT || x < LOWERLIMIT || y > UPPERLIMIT || y < LOWERLIMIT)
	        {
	            System.Windows.Forms.MessageBox.Show ("Pad out of bounds.");
	            clearlot();
	            Invalidate();
	            return;
	        }

	    	// A padata record is six ints: x, y, layers plus flag, hole, width, height. The 65535
	    	// written after it marks the end and is overwritten by the next record.
	    	padata[r]=x;
	    	padata[r+1]=y;
	    	padata[r+2]=layers + o;
	    	padata[r+3]=d;
	    	padata[r+4]=w;
	    	padata[r+5]=h;
	    	padata[r+6]=65535;
	    	r=r+6;
	    }

	    // The centre of the ring lies half the vertical pitch to the right of the first column,
	    // level with its midpoint. For vp = 1 in, x = 32000 + 500 = 32500; for 8 pins at pitch
	    // 100, y = 32100 + 700/2 = 32450.
	    topmostx=padata[1];
		topmostx = (int) (topmostx + (vpspace/2.0));
		topmosty = abs (padata[2]-padata[2+(pins-1)*6]);
		topmosty = topmosty / 2 + padata[2];

	    // Each of the three passes scans q to the current 65535 terminator and appends there, but
	    // always reads from r = 1, so every copy is derived from the original column rather than
	    // the previous copy.
	    r=1;
	    q=1;
	    while (padata[q] != 65535)
		q+=6;
	    for (y=1; y <= pins; y++)
	    {
			for (z=0; z <= 5; z++)
			    padata[q+z]=padata[r+z];
			padata[q+6]=65535;
			tx1=padata[r];
			ty1=padata[r+1];
			tx1 -= (int) topmostx;
			ty1 -= (int) topmosty;
			orgx = 0;
			orgy = 0;
			// funcanglety1tx1 works on tx1 and ty1 as offsets from the centre with origin 0,0 and
			// the selected angle; the centre is added back afterwards. Passes use angles 3, 2 and
			// 1.
			angle = 3;
			funcanglety1tx1 ();
			padata[q]=tx1+ (int) topmostx;
			padata[q+1]=ty1+ (int) topmosty;
			// Width and height are swapped for the angle 3 and angle 1 copies but not for angle 2,
			// so those pads keep their shape relative to their new orientation.
			w=padata[q+4];
			h=padata[q+5];
			padata[q+4]=h;
			padata[q+5]=w;
	    	r=r+6;
	    	q=q+6;
	    }

	    r=1;
	    q=1;
	    while (padata[q] != 65535)
		q+=6;
	    for (y=1; y <= pins; y++)
	    {
			for (z=0; z <= 5; z++)
			    padata[q+z]=padata[r+z];
			padata[q+6]=65535;
			tx1=padata[r];
			ty1=padata[r+1];
			tx1 -= (int) topmostx;
			ty1 -= (int) topmosty;
			orgx = 0;
			orgy = 0;
			angle = 2;
			funcanglety1tx1 ();
			padata[q]=tx1+ (int) topmostx;
			padata[q+1]=ty1+ (int) topmosty;
	    	r=r+6;
	    	q=q+6;
	    }

	    r=1;
	    q=1;
	    while (padata[q] != 65535)
		q+=6;
	    for (y=1; y <= pins; y++)
	    {
			for (z=0; z <= 5; z++)
			    padata[q+z]=padata[r+z];
			padata[q+6]=65535;
			tx1=padata[r];
			ty1=padata[r+1];
			tx1 -= (int) topmostx;
			ty1 -= (int) topmosty;
			orgx = 0;
			orgy = 0;
			angle = 1;
			funcanglety1tx1 ();
			padata[q]=tx1+ (int) topmostx;
			padata[q+1]=ty1+ (int) topmosty;
			w=padata[q+4];
			h=padata[q+5];
			padata[q+4]=h;
			padata[q+5]=w;
	    	r=r+6;
	    	q=q+6;
	    }

	    // Pin numbers start at rotation*pins + 1 on the first column and step to the next side
	    // modulo four. With 8 pins and rotation 1, columns get 9 to 16, 17 to 24, 25 to 32, then 1
	    // to 8.
	    u = rotation * pins + 1;
	    q=1;
	    r=1;
	    for (y=1; y <= pins; y++)
	    {
	    	// A condata record is ten ints (pad x, y, layers, 0, label x, y, number, orientation,
	    	// end x, y) followed by 255. The 65535 terminator at the new q is overwritten by the
	    	// next record. r keeps running across all four loops, so each loop labels the next
	    	// block of pins pads.
	    	condata[q]=padata[r];	
	    	condata[q+1]=padata[r+1];	
	    	condata[q+2]=layers;
	    	condata[q+3]=0;
	    	condata[q+4]=padata[r]-w/2-mode_movevalue;
	    	condata[q+5]=padata[r+1];
	    	condata[q+6]=u;
	    	condata[q+7]=0;
	    	condata[q+8]=padata[r]+w/2+mode_movevalue;
	    	condata[q+9]=padata[r+1];
	    	q=q+10;
	    	condata[q]=255;
	    	q=q+1;
	    	condata[q]=65535;
	    	r=r+6;
	    	u++;
	    }

	    // Second column labels carry orientation 1 and sit 50 units plus half the pad width above
	    // the pad centre.
	    u = ((rotation + 1) & 3) * pins + 1;
	    for (y=1; y <= pins; y++)
	    {
	    	condata[q]=padata[r];	
	    	condata[q+1]=padata[r+1];	
	    	condata[q+2]=layers;
	    	condata[q+3]=0;
	    	condata[q+4]=padata[r];
	    	condata[q+5]=padata[r+1]+50+w/2;
	    	condata[q+6]=u;
	    	condata[q+7]=1;
	    	condata[q+8]=padata[r];
	    	condata[q+9]=padata[r+1]-50-w/2;
	    	q=q+10;
	    	condata[q]=255;
	    	q=q+1;
	    	condata[q]=65535;
	    	r=r+6;
	    	u++;
	    }

	    // Third column labels sit to the right of the pad; their end point reaches 75 units plus
	    // half a width to the left.
	    u = ((rotation + 2) & 3) * pins + 1;
	    for (y=1; y <= pins; y++)
	    {
	    	condata[q]=padata[r];	
	    	condata[q+1]=padata[r+1];	
	    	condata[q+2]=layers;
	    	condata[q+3]=0;
	    	condata[q+4]=padata[r]+w/2+50;
	    	condata[q+5]=padata[r+1];
	    	condata[q+6]=u;
	    	condata[q+7]=0;
	    	condata[q+8]=padata[r]-w/2-75;
	    	condata[q+9]=padata[r+1];
	    	q=q+10;
	    	condata[q]=255;
	    	q=q+1;
	    	condata[q]=65535;
	    	r=r+6;
	    	u++;
	    }

	    // Fourth column labels carry orientation 3 and mirror the second column, 50 units plus
	    // half a width below.
	    u = ((rotation + 3) & 3) * pins + 1;
	    for (y=1; y <= pins; y++)
	    {
	    	condata[q]=padata[r];	
	    	condata[q+1]=padata[r+1];	
	    	condata[q+2]=layers;
	    	condata[q+3]=0;
	    	condata[q+4]=padata[r];
	    	condata[q+5]=padata[r+1]-50-w/2;
	    	condata[q+6]=u;
	    	condata[q+7]=3;
	    	condata[q+8]=padata[r];
	    	condata[q+9]=padata[r+1]+50+w/2;
	    	q=q+10;
	    	condata[q]=255;
	    	q=q+1;
	    	condata[q]=65535;
	    	r=r+6;
	    	u++;
	    }

	    // Only the first pins label records, the first column, are realigned against the first
	    // pad's left edge.
	    for (y=1; y <= pins; y++)
			smadjustpinnoposleft (y-1, padata[1]-w/2-mode_movevalue);

	    // Scans every pad, including the three copies, for the extent of pad edges plus
	    // mode_movevalue. u,v start at 65535 and s,t at 0 so the first pad always replaces them.
	    u=65535;
	    v=65535;
	    s=0;
	    t=0;
	    r=1;
	    while (padata[r] != 65535)
	    {
		    x=padata[r]-padata[r+4]/2-mode_movevalue;
		    y=padata[r+1]-padata[r+5]/2-mode_movevalue;
		    if (u > x) u=x;
		    if (v > y) v=y;
		    x=padata[r]+padata[r+4]/2+mode_movevalue;
		    y=padata[r+1]+padata[r+5]/2+mode_movevalue;
		    if (s < x) s=x;
		    if (t < y) t=y;
		    r=r+6;
	    }

	    // The outline is a closed path of 4-int points: the first point is marked 65533, the rest
	    // carry 0 and 5. It runs from (u, v+50) around to (u+50, v) and back, cutting the u,v
	    // corner by 50 units. 65534 ends the shape and 65535 ends the list.
	    r=1;
	    trackdata[r]=u;
	    trackdata[r+1]=v+50;
	    trackdata[r+2]=65533;
	    trackdata[r+3]=0;
	    r=r+4;
	    trackdata[r]=u;
	    trackdata[r+1]=t;
	    trackdata[r+2]=0;
	    trackdata[r+3]=5;
	    r=r+4;
	    trackdata[r]=s;
	    trackdata[r+1]=t;
	    trackdata[r+2]=0;
	    trackdata[r+3]=5;
	    r=r+4;
	    trackdata[r]=s;
	    trackdata[r+1]=v;
	    trackdata[r+2]=0;
	    trackdata[r+3]=5;
	    r=r+4;
	    trackdata[r]=u+50;
	    trackdata[r+1]=v;
	    trackdata[r+2]=0;
	    trackdata[r+3]=5;
	    r=r+4;
	    trackdata[r]=u;
	    trackdata[r+1]=v+50;
	    trackdata[r+2]=0;
	    trackdata[r+3]=5;
	    r=r+4;
	    trackdata[r]=65534;
	    trackdata[r+1]=65535;


//----

	    refx = (s-u) / 2 + u - 100;
	    // The reference text point sits at the outline's centre, shifted 100 units left in x.
	    refy = (t-v) / 2 + v;
	
	    adjustzoom ();
	    Invalidate();

	    // Form32 decides the preview outcome: dr 2 prints and reopens Form30, dr 1 reopens Form30
	    // for edits, any other value keeps the design and ends the wizard.
	    Form32 F323 = new Form32();
	    F323.ShowDialog();
	    if (F323.dr == 2)
	    {
	        wizardprint ();
	        continue;
	    }
	    
	    if (F323.dr == 1)
	    {
	        continue;
	    }

	    F.Close();

	    break;
	}
}

/// <summary>
/// Moves the label of pin record count so its x sits at minx less another mode_movevalue and 15
/// units per extra digit. Number 12 divides once to reach 1, so it moves 15 units further left than
/// a one-digit number.
/// </summary>
private void smadjustpinnoposleft (int count, int minx)
{
	/* Adjust pin number position to make it stay left */
	int r, x;
	int text3;
	
	// Steps from the first record to record count by jumping over the ten fixed fields and letting
	// condatapast255 handle the rest of each record.
	r=1;
	for (text3=0; text3 < count; text3++)
	{
		r=r+10;
		r = condatapast255 (r);
	}

	text3 = condata[r+6];
	x=0;

	while (text3 >= 10)
	{
		text3 = text3 / 10;
		x++;
	}

	condata[r+4]=minx-mode_movevalue-(x*15);
	condata[r+5]=condata[r+1];
	
	return;
}

	/// <summary>
	/// Works out the printed area, then asks for zoom, printer and resolution before printing
	/// through pd_PrintPage. Cancelling Form23 or the print dialog prints nothing.
	/// </summary>
	private void wizardprint ()
	{
	    int s;

	    // The extent starts inverted at 65535 and 0 so the first point sets it. The walk reads
	    // 4-int points, treats 65534 as the end of a shape and 65535 as the end of the list, the
	    // layout the package wizard writes.
	    bstartx=65535;
	    bendx=0;
	    bstarty=65535;
	    bendy=0;
	    
	    s=1;
	    while (trackdata[s] != 65535)
	    {
	    	do
	    	{
		        if (trackdata[s] < bstartx) bstartx=trackdata[s];
		        if (trackdata[s] > bendx) bendx=trackdata[s];
		        if (trackdata[s+1] < bstarty) bstarty=trackdata[s+1];
		        if (trackdata[s+1] > bendy) bendy=trackdata[s+1];
		        s=s+4;
	    	} while (trackdata[s] != 65534);
	    	s++;
	    }
	    
	    // The area is widened to hold the reference text: 200 units left, above and below
	    // refx,refy, and 400 to the right.
	    if (refx-200 < bstartx) bstartx=refx-200;
	    if (refx+400 > bendx) bendx=refx+400;
	    if (refy-200 < bstarty) bstarty=refy-200;
	    if (refy+200 > bendy) bendy=refy+200;
	    
	    Form23 F23 = new Form23();
 	    F23.radioButton3.Checked=true;
	    F23.ShowDialog ();
	    if (F23.dr == 0)
	        return;

	    
	    if (F23.radioButton1.Checked)
	        zoom=1;

	    if (F23.radioButton2.Checked)
	        zoom=2;

	    if (F23.radioButton3.Checked)
	        zoom=3;

	    System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();

	    string buff;
	    // The dialog's result is compared as the text "OK"; any other result, such as Cancel,
	    // returns.
	    System.Windows.Forms.PrintDialog P1 = new System.Windows.Forms.PrintDialog();
	    buff = P1.ShowDialog ().ToString();
	    if (buff != "OK")
	        return ;
	    
	    
	    /* Capture printer sizes. */
	    
	    
	    Form46 F46 = new Form46();
	    // Each resolution the chosen printer reports is listed in Form46. The selected index picks
	    // the resolution for the default page settings.
	    pd.PrinterSettings = P1.PrinterSettings;
	    System.Drawing.Printing.PrinterResolution pr = pd.PrinterSettings.PrinterResolutions[0];
	    F46.comboBox1.Items.Clear ();

	    for (int i=0; i < P1.PrinterSettings.PrinterResolutions.Count; i++)
	    {
	        pr = P1.PrinterSettings.PrinterResolutions[i];
	        F46.comboBox1.Items.Add (pr);
	        F46.comboBox1.SelectedIndex = 0;
	    }
	    F46.ShowDialog();
	    pd.DefaultPageSettings.PrinterResolution = pd.PrinterSettings.PrinterResolutions[F46.comboBox1.SelectedIndex];
	    pd.PrintPage += new PrintPageEventHandler (pd_PrintPage);
	    pd.Print ();
	}

/// <summary>
/// Saves defaults through savedeflt whenever the form closes; the close is never cancelled here.
/// </summary>
private void OnFormClosing (object sender, System.ComponentModel.CancelEventArgs e)
{
	savedeflt ();
	return;
}

	/// <summary>
	/// Opens the manual under drivestring with shell execute, so the system's default handler for
	/// .htm files shows it.
	/// </summary>
	private void helpclick (object sender, System.EventArgs e)
	{
	    ProcessStartInfo psi = new ProcessStartInfo(drivestring + "pcbcad52\\manual.htm");
	    psi.UseShellExecute = true;
	    Process.Start(psi);
	}
	
	void redraw()
	{
		Invalidate();
	}
	
	/// <summary>
	/// Formats a coordinate after removing the 16000 offset. impmetric's result is read as
	/// thousandths: 12345 becomes "12.345", and a remainder of 5 is padded to "005". realcoord3 is
	/// the same without the offset.
	/// </summary>
	private string realcoord2 (int xx)
	{
		int t;
		string k;
		
		k = "";
		t = impmetric (xx-16000);
		k = k + System.Convert.ToString (t / 1000) + ".";
		t = t % 1000;
		if (t >= 0 && t < 10)
			k = k + "00";
		if (t >= 10 && t < 100)
			k = k + "0";
		k = k + System.Convert.ToString (t);
		// imp_metric 0 adds "mm ", any other value "in "; a trailing space is always included.
		if (imp_metric == 0)
			k = k + "mm ";
		else
			k = k + "in ";

		return k;
	}

	private string realcoord3 (int xx)
	{
		int t;
		string k;
		
		k = "";
		t = impmetric (xx);
		k = k + System.Convert.ToString (t / 1000) + ".";
		t = t % 1000;
		if (t >= 0 && t < 10)
			k = k + "00";
		if (t >= 10 && t < 100)
			k = k + "0";
		k = k + System.Convert.ToString (t);
		if (imp_metric == 0)
			k = k + "mm ";
		else
			k = k + "in ";
		return k;
	}

	/// <summary>
	/// Divides the wheel delta by 64, so a standard notch of 120 changes zoom by 1. Scrolling
	/// forward lowers zoom and scrolling back raises it, clamped to 1..9.
	/// </summary>
	private void MouseWheel2  (Object sender, System.Windows.Forms.MouseEventArgs e) 
	{
		int zw;

		zw=e.Delta/64;

		zoom -= (int) zw;
		
		if (zoom > 9)
			zoom = 9;
		
		if (zoom < 1)
			zoom = 1;
		
		redraw();

	}

	private void resize (object sender, System.EventArgs e)
	{
	    redraw();
	}

	/// <summary>
	/// Copies the primary screen from its top-left corner into a bitmap the size of this form; only
	/// what fits in that bitmap is kept. It then asks for a .jpg name and writes JPEG data,
	/// replacing any existing file.
	/// </summary>
	private void  screencapture (object sender, System.EventArgs e)
	{
		string showname, savename;

	    try
	    {
	        /* Preset bitmap. */
	        Bitmap Bitmap1 = new Bitmap(this.Width, this.Height, PixelFormat.Format32bppArgb);
	
	        /* Set up desktop capture. */
	        System.Drawing.Rectangle ViewRect = System.Windows.Forms.Screen.AllScreens[0].Bounds;
	
	        System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(Bitmap1);
	
	        /* Do capture. */
	        g.CopyFromScreen(ViewRect.Left, ViewRect.Top, 0, 0, ViewRect.Size);
			savename = "";
	    
	    	while (true)
	    	{
	        showname = "";
	
	        // The dialog is shown again until the user cancels, which returns without saving, or
	        // picks an acceptable name.
	        System.Windows.Forms.SaveFileDialog GoldMine1 = new System.Windows.Forms.SaveFileDialog();
	
	        GoldMine1.InitialDirectory = drivestring + "pcbcad52\\";
	        GoldMine1.Filter = "JPG files |*.jpg";
	
	        GoldMine1.FileName = "";
	
	        if (System.Convert.ToString (GoldMine1.ShowDialog ()) != "OK")
	            return;
	
	        showname = GoldMine1.FileName;

			// Names whose extension is not ".jpg" bring the dialog back without a message.
			if (getfileextension (showname) != ".jpg")
				continue;


			savename="";	
	
			// Rebuilds the bare file name in upper case by restarting after every ':' or '\\', so
			// "C:\\x\\pcb.bmp" gives "PCB.BMP".
			for (int i=1; i <= showname.Length; i++)
			{
				if (showname[i-1]==':') savename="";
				else if (showname[i-1]=='\\') savename="";
				else savename=savename+char.ToUpper(showname[i-1]).ToString();
			}
			
			if (savename == "PCB.BMP")
			{
            		System.Windows.Forms.MessageBox.Show ("PCB.BMP is a system file, choose another name");
            		continue;
			}
			
			break;
		}

	        /* write to file. */
	        try
	        {
	            // Save failures are reported with the full exception text; errors before this
	            // point show only the message.
	            using (System.IO.FileStream fs = new System.IO.FileStream(showname, System.IO.FileMode.Create)) Bitmap1.Save(fs, ImageFormat.Jpeg);
	        }
	        catch (Exception ex)
	        {
	            System.Windows.Forms.MessageBox.Show ("Save error. " + System.Convert.ToString (ex));
	        }
	
	    }
	    catch (Exception ex)
	    {
	        System.Windows.Forms.MessageBox.Show (ex.Message);
	    }
	}

	/// <summary>
	/// Seeds all five snapshot slots 00 to 44 and all five m slots with copies of the current four
	/// arrays, so history and the m chain start out as the present design.
	/// </summary>
	void resetcontrolz ()
	{
	/* Set file control. */
	Array.Copy (trackdata, trackdata00, trackdata.Length);
	Array.Copy (trackdata, trackdata11, trackdata.Length);
	Array.Copy (trackdata, trackdata22, trackdata.Length);
	Array.Copy (trackdata, trackdata33, trackdata.Length);
	Array.Copy (trackdata, trackdata44, trackdata.Length);

	Array.Copy (padata, padata00, padata.Length);
	Array.Copy (padata, padata11, padata.Length);
	Array.Copy (padata, padata22, padata.Length);
	Array.Copy (padata, padata33, padata.Length);
	Array.Copy (padata, padata44, padata.Length);

	Array.Copy (condata, condata00, condata.Length);
	Array.Copy (condata, condata11, condata.Length);
	Array.Copy (condata, condata22, condata.Length);
	Array.Copy (condata, condata33, condata.Length);
	Array.Copy (condata, condata44, condata.Length);

	Array.Copy (textdata, textdata00, textdata.Length);
	Array.Copy (textdata, textdata11, textdata.Length);
	Array.Copy (textdata, textdata22, textdata.Length);
	Array.Copy (textdata, textdata33, textdata.Length);
	Array.Copy (textdata, textdata44, textdata.Length);

	Array.Copy (trackdata, trackdatam00, trackdata.Length);
	Array.Copy (trackdata, trackdatam11, trackdata.Length);
	Array.Copy (trackdata, trackdatam22, trackdata.Length);
	Array.Copy (trackdata, trackdatam33, trackdata.Length);
	Array.Copy (trackdata, trackdatam44, trackdata.Length);

	Array.Copy (padata, padatam00, padata.Length);
	Array.Copy (padata, padatam11, padata.Length);
	Array.Copy (padata, padatam22, padata.Length);
	Array.Copy (padata, padatam33, padata.Length);
	Array.Copy (padata, padatam44, padata.Length);

	Array.Copy (condata, condatam00, condata.Length);
	Array.Copy (condata, condatam11, condata.Length);
	Array.Copy (condata, condatam22, condata.Length);
	Array.Copy (condata, condatam33, condata.Length);
	Array.Copy (condata, condatam44, condata.Length);

	Array.Copy (textdata, textdatam00, textdata.Length);
	Array.Copy (textdata, textdatam11, textdata.Length);
	Array.Copy (textdata, textdatam22, textdata.Length);
	Array.Copy (textdata, textdatam33, textdata.Length);
	Array.Copy (textdata, textdatam44, textdata.Length);
	}

	/// <summary>
	/// Pushes the current design onto the snapshot chain: each slot moves one deeper, the old 44 is
	/// overwritten, and the current arrays go into 00. Deepest slots are copied first so no slot is
	/// overwritten before it is read.
	/// </summary>
	void copymaintozero ()
	{
    /* Set Item4 */
	Array.Copy (trackdata33, trackdata44, trackdata33.Length);
	Array.Copy (padata33, padata44, padata33.Length);
	Array.Copy (condata33, condata44, condata33.Length);
	Array.Copy (textdata33, textdata44, textdata33.Length);
	
	/* Set Item3 */
	Array.Copy (trackdata22, trackdata33, trackdata22.Length);
	Array.Copy (padata22, padata33, padata22.Length);
	Array.Copy (condata22, condata33, condata22.Length);
	Array.Copy (textdata22, textdata33, textdata22.Length);

	/* Set Item2 */
	Array.Copy (trackdata11, trackdata22, trackdata11.Length);
	Array.Copy (padata11, padata22, padata11.Length);
	Array.Copy (condata11, condata22, condata11.Length);
	Array.Copy (textdata11, textdata22, textdata11.Length);

	/* Set Item1 */
	Array.Copy (trackdata00, trackdata11, trackdata11.Length);
	Array.Copy (padata00, padata11, padata11.Length);
	Array.Copy (condata00, condata11, condata11.Length);
	Array.Copy (textdata00, textdata11, textdata11.Length);

	/* Set Item0 */
	Array.Copy (trackdata, trackdata00, trackdata11.Length);
	Array.Copy (padata, padata00, padata11.Length);
	Array.Copy (condata, condata00, condata11.Length);
	Array.Copy (textdata, textdata00, textdata11.Length);
	}

	/// <summary>
	/// Pushes the current design onto the m chain, then restores the arrays from slot 00 and shifts
	/// 11 to 44 up by one. Afterwards slots 33 and 44 hold the same data.
	/// </summary>
	void copyzerotomain ()
	{
	Array.Copy (trackdatam33, trackdatam44, trackdata.Length);
	Array.Copy (padatam33, padatam44, padata.Length);
	Array.Copy (condatam33, condatam44, condata.Length);
	Array.Copy (textdatam33, textdatam44, textdata.Length);
	
	Array.Copy (trackdatam22, trackdatam33, trackdata.Length);
	Array.Copy (padatam22, padatam33, padata.Length);
	Array.Copy (condatam22, condatam33, condata.Length);
	Array.Copy (textdatam22, textdatam33, textdata.Length);

	Array.Copy (trackdatam11, trackdatam22, trackdata.Length);
	Array.Copy (padatam11, padatam22, padata.Length);
	Array.Copy (condatam11, condatam22, condata.Length);
	Array.Copy (textdatam11, textdatam22, textdata.Length);

	Array.Copy (trackdatam00, trackdatam11, trackdata.Length);
	Array.Copy (padatam00, padatam11, padata.Length);
	Array.Copy (condatam00, condatam11, condata.Length);
	Array.Copy (textdatam00, textdatam11, textdata.Length);

	Array.Copy (trackdata, trackdatam00, trackdata.Length);
	Array.Copy (padata, padatam00, padata.Length);
	Array.Copy (condata, condatam00, condata.Length);
	Array.Copy (textdata, textdatam00, textdata.Length);

	/* Set file control. */
	Array.Copy (trackdata00, trackdata, trackdata.Length);
	Array.Copy (padata00, padata, padata.Length);
	Array.Copy (condata00, condata, condata.Length);
	Array.Copy (textdata00, textdata, textdata.Length);

	Array.Copy (trackdata11, trackdata00, trackdata.Length);
	Array.Copy (padata11, padata00, padata.Length);
	Array.Copy (condata11, condata00, condata.Length);
	Array.Copy (textdata11, textdata00, textdata.Length);

	Array.Copy (trackdata22, trackdata11, trackdata.Length);
	Array.Copy (padata22, padata11, padata.Length);
	Array.Copy (condata22, condata11, condata.Length);
	Array.Copy (textdata22, textdata11, textdata.Length);

	Array.Copy (trackdata33, trackdata22, trackdata.Length);
	Array.Copy (padata33, padata22, padata.Length);
	Array.Copy (condata33, condata22, condata.Length);
	Array.Copy (textdata33, textdata22, textdata.Length);

	Array.Copy (trackdata44, trackdata33, trackdata.Length);
	Array.Copy (padata44, padata33, padata.Length);
	Array.Copy (condata44, condata33, condata.Length);
	Array.Copy (textdata44, textdata33, textdata.Length);
	}

	}
}

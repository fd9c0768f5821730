/*
 * Three menu handlers build footprint drafts from dialog input: a grid of pads, a ring of pads,
 * and two facing columns of pads. Each handler resets editor state through copymaintozero,
 * changefunction0 and clearlot, asks Form29 for inch or millimetre entry, fills and shows a
 * parameter dialog, and jumps back to it through its callagain label whenever parsing or a range
 * check fails. Accepted values are converted to one internal unit, in which 0.1 inch and 2.54 mm
 * both become 100. They are then written as fixed-size records into the shared padata, condata and
 * trackdata arrays, each followed by an end marker that the next record overwrites. After
 * adjustzoom and a repaint, Form32 decides whether to reopen the dialog with the same entries,
 * print through wizardprint and reopen, or close.
 */
using System;
using System.Windows.Forms;


namespace pcbsymb52
{
	public partial class Form1 : System.Windows.Forms.Form
	{


		/// <summary>
		/// Builds a rectangular grid of pads with hole size 0, one pin per pad, and an outline with
		/// one cut corner. The outer loop runs over the count from textBox7 and steps rows along y
		/// by xpitchi. The inner loop runs over textBox4 and steps pads along x by ypitchi, so pins
		/// are numbered 1 to rows×columns in row order. For 8 by 8 at 0.1 inch, the centres span
		/// MIDDLELIMIT to MIDDLELIMIT+700 on both axes.
		/// </summary>
		private void bgapackageclick(object sender, System.EventArgs e)
		{

			double xpitch,ypitch;
			int layer,padwidth,padheight,number,circlewidth,hole;
			int x,xmax,xmin,ymax,ymin,xx,yy;
			int cwlayer,cwhole;
			string xpitchs,ypitchs;
			uint xxx;

			double doublenumber;
			double xpitchi,ypitchi;
			int padwidthi,padheighti;
			string temp2;
			double radiusd,theta,xtemp,ytemp;
			string temp4;

			// These calls run before any dialog. Every write below starts at index 1 of padata,
			// condata and trackdata.
			copymaintozero();
			changefunction0();
			clearlot();
			this.Invalidate();

			// get mode
			Form29 pp = new Form29();
			pp.StartPosition = FormStartPosition.CenterScreen;
			pp.radioButton1.Checked = true;
			pp.ShowDialog();
			// A dr of 0 ends the wizard before the parameter dialog is built. Otherwise
			// radioButton1 selects mode 0, labelled inches, and the other choice selects mode 1,
			// labelled millimetres.
			if (pp.dr == 0) return;
			int mode = 1;
			if (pp.radioButton1.Checked) mode = 0;


			Form1001 f = new Form1001();
			f.StartPosition = FormStartPosition.CenterScreen;

			// The name box is capped at SCHEMNAMEBUFFLEN characters because its text is copied
			// into schemnamebuff.
			f.textBox8.MaxLength = SCHEMNAMEBUFFLEN;
			if (mode == 0)
			{
				f.textBox1.Text = "0.1";
				f.textBox2.Text = "0.1";
				f.textBox3.Text = "1";
				f.textBox4.Text = "8";
				f.textBox7.Text = "8";
				f.textBox8.Text = "Name";
				f.radioButton1.Checked = true;
			}
			if (mode != 0)
			{
				f.textBox1.Text = "2.54";
				f.textBox2.Text = "2.54";
				f.textBox3.Text = "1";
				f.textBox4.Text = "8";
				f.textBox7.Text = "8";
				f.textBox8.Text = "Name";
				f.radioButton1.Checked = true;
			}

			if (mode == 0) f.label1.Text = "Inches";
			else f.label1.Text = "Millimetres";
			int i,j,k,l,m,n,o,p,q,r,s,t,u,v,w,y,ax,ay;
			string aa;
			Form32 f32;

			// Both size lists get 2001 entries, one per index 0 to 2000, and the selected index
			// itself becomes the pad size in internal units. The text is only a label: in
			// millimetre mode, index 75 reads as 75×2.54×10/1000 = 1.905.
			if (mode == 0)
			{
				x = 0;
				while (true)
				{
					aa = decstring(x);
					f.comboBox1.Items.Add(aa);
					f.comboBox2.Items.Add(aa);

					if (x < 2000) x++;
					else break;
				}
				f.comboBox1.SelectedIndex = 75;
				f.comboBox2.SelectedIndex = 75;
			}
			else
			{
				x = 0;
				while (true)
				{
					doublenumber = (double)x * 2.54 * 10.0;
					aa = Convert.ToString(doublenumber / 1000.0);
					f.comboBox1.Items.Add(aa);
					f.comboBox2.Items.Add(aa);
					if (x < 2000) x++;
					else break;
				}
				f.comboBox1.SelectedIndex = 100;
				f.comboBox2.SelectedIndex = 75;
			}
			// DropDownList stops free typing, so the user can only pick an entry and SelectedIndex
			// stays a list index.
			f.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
			f.comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
			// Each reference type occupies 8 bytes of reftypes starting at x*8, and a 255 byte
			// ends a shorter name early. Entries 0 through mode_movevalue are listed in order, so
			// the listBox1 index is stored directly as reftype.
			x = 0;
			while (true)
			{
				aa = "";
				y = 0;
				while (true)
				{
					if (reftypes[x * 8 + y] == 255) break;
					aa = aa + Convert.ToChar(reftypes[x * 8 + y]);
					if (y < 7) y++;
					else break;
				}
				f.listBox1.Items.Add(aa);

				if (x < mode_movevalue) x++;
				else break;
			}

			f.listBox1.SelectedIndex = 0;

			f.textBox1.SelectAll();
			f.textBox1.Focus();

		// Every failed check jumps back here. f keeps the text already entered, so the user only
		// corrects the rejected field.
		callagain:

			f.ShowDialog();
			if (f.dr == 0)
			{
				f.Close();
				return;
			}
			reftype = f.listBox1.SelectedIndex;
			schemnamebuff = f.textBox8.Text;
			try
			{
				// Any conversion failure lands in the catch and reopens the dialog. The size lists
				// need no parsing because their index is the value.
				doublenumber = System.Convert.ToDouble(f.textBox1.Text);
				xpitch = doublenumber;
				doublenumber = System.Convert.ToDouble(f.textBox2.Text);
				ypitch = doublenumber;
				number = System.Convert.ToInt32(f.textBox3.Text);
				layer = number;
				doublenumber = (double)f.comboBox1.SelectedIndex;
				padwidth = (int)doublenumber;
				doublenumber = (double)f.comboBox2.SelectedIndex;
				padheight = (int)doublenumber;
				number = System.Convert.ToInt32(f.textBox4.Text);
				x = number;
				number = System.Convert.ToInt32(f.textBox7.Text);
				y = number;
			}
			catch (Exception)
			{
				System.Windows.Forms.MessageBox.Show("Bad number.");
				goto callagain;
			}
			// Both branches give pitch in the same unit: 0.1 inch ×1000 = 100, and 2.54 mm
			// ×100/2.54 = 100. The inch branch truncates here, while the millimetre branch keeps
			// the fraction (1.27 mm gives 50.0) until each coordinate is cast.
			if (mode == 0)
			{
				xpitchi = (int)(xpitch * 1000.0);
				ypitchi = (int)(ypitch * 1000.0);
				padwidthi = (int)(padwidth);
				padheighti = (int)(padheight);
			}
			else
			{
				xpitchi = xpitch * 100.0 / 2.54;
				ypitchi = ypitch * 100.0 / 2.54;
				padwidthi = (int)(padwidth);
				padheighti = (int)(padheight);
			}
			// The checks run in order on the converted values, and the first failure shows its
			// message and reopens the dialog.
			if (xpitchi > 5000 || xpitchi < 1)
			{
				System.Windows.Forms.MessageBox.Show("Vertical pitch out of range.");
				goto callagain;
			}
			if (ypitchi > 5000 || ypitchi < 1)
			{
				System.Windows.Forms.MessageBox.Show("Horizontal pitch out of range.");
				goto callagain;
			}
			if (layer > 128 || layer < 1)
			{
				System.Windows.Forms.MessageBox.Show("Layer out of range.");
				goto callagain;
			}
			if (padwidthi > 2000 || padwidthi < 1)
			{
				System.Windows.Forms.MessageBox.Show("Pad width out of range.");
				goto callagain;
			}
			if (padheighti > 2000 || padheighti < 1)
			{
				System.Windows.Forms.MessageBox.Show("Pad height out of range.");
				goto callagain;
			}
			if (y > 300 || y < 1)
			{
				System.Windows.Forms.MessageBox.Show("Number of pads in column out of range.");
				goto callagain;
			}
			if (x > 300 || x < 1)
			{
				System.Windows.Forms.MessageBox.Show("Number of pads in row out of range.");
				goto callagain;
			}
			// first draw the pads

			cwlayer = 0;
			// radioButton2 adds set12 to the layer stored in each pad record, while the pin
			// records keep the plain layer.
			if (f.radioButton2.Checked) cwlayer = set12;
			i = 1; // the next pad
			l = 1;
			k = 1;
			xmin = MIDDLELIMIT;
			ymin = MIDDLELIMIT;

			for (xx = 0; xx < y; xx++)
			{
				for (yy = 0; yy < x; yy++)
				{
					// pads
					if (mmu(mode_newseperator, 7) != 1)
					{
						System.Windows.Forms.MessageBox.Show("No room for new pad.", "New pad.");
						return;
					}

					xmax = (int)(MIDDLELIMIT + yy * ypitchi);
					ymax = (int)(MIDDLELIMIT + xx * xpitchi);
					if (xmax > UPPERLIMIT || xmax < LOWERLIMIT ||
						ymax > UPPERLIMIT || ymax < LOWERLIMIT)
					{
						System.Windows.Forms.MessageBox.Show("Pad out of bounds.");
						return;
					}

					// A pad record is six slots: x, y, layer, hole, width, height. NETNAMEMAPLEN
					// goes in the seventh slot as an end marker. Because i only advances by 6, the
					// next pad overwrites it, so the marker survives only after the last pad.
					padata[i] = xmax;
					padata[i + 1] = ymax;
					padata[i + 2] = layer + cwlayer;
					padata[i + 3] = 0;
					padata[i + 4] = padwidthi;
					padata[i + 5] = padheighti;
					padata[i + 6] = NETNAMEMAPLEN;
					i = i + 6;

					if (mmu(mode_shifttrack, 3) != 1)
					{
						System.Windows.Forms.MessageBox.Show("No room for new pin.", "New pin.");
						return;
					}
					// A pin record holds ten slots and then a 255 separator. The slots are the pad
					// centre and layer, a point half a pad left and up from the centre, the pin
					// number l, and a point half a pad right at that same height. The 65535
					// written after the separator ends condata and is overwritten by the next
					// pin's first slot.
					condata[k + 0] = (int)(MIDDLELIMIT + ypitchi * yy);
					condata[k + 1] = (int)(MIDDLELIMIT + xpitchi * xx);
					condata[k + 2] = layer;
					condata[k + 3] = 0;
					condata[k + 4] = (int)(MIDDLELIMIT + ypitchi * yy - padwidthi / 2);
					condata[k + 5] = (int)(MIDDLELIMIT + xpitchi * xx - padheighti / 2);
					condata[k + 6] = l;
					condata[k + 7] = 0;
					condata[k + 8] = (int)(MIDDLELIMIT + yy * ypitchi + padwidthi / 2);
					condata[k + 9] = (int)(MIDDLELIMIT + xx * xpitchi - padheighti / 2);
					k = k + 10;
					condata[k] = 255;
					k = k + 1;
					condata[k] = 65535;
					l++;
				}
			}

			// add track
			// track line start
			xmin = 65535;
			ymin = 65535;
			xmax = 0;
			ymax = 0;
			i = 1;
			while (true)
			{
				if (padata[i] == NETNAMEMAPLEN) break;
				xx = (int)(padata[i] - ypitchi);
				yy = (int)(padata[i + 1] - xpitchi);
				if (xmin > xx) xmin = xx;
				if (ymin > yy) ymin = yy;
				xx = (int)(padata[i] + ypitchi);
				yy = (int)(padata[i + 1] + xpitchi);
				if (xmax < xx) xmax = xx;
				if (ymax < yy) ymax = yy;
				i = i + 6;
			}
			// Six points of four slots trace the box. The path runs from the xmin,ymin corner
			// region through the other three corners and back, with that corner cut by
			// SCHEMNAMEBUFFLEN on each axis. Only the first point carries reset1 and 0 in its last
			// two slots; the others carry 0 and 5.
			i = 1;
			trackdata[i + 0] = xmin;
			trackdata[i + 1] = ymin + SCHEMNAMEBUFFLEN;
			trackdata[i + 2] = reset1;
			trackdata[i + 3] = 0;
			i = i + 4;
			trackdata[i + 0] = xmin;
			trackdata[i + 1] = ymax;
			trackdata[i + 2] = 0;
			trackdata[i + 3] = 5;
			i = i + 4;
			trackdata[i + 0] = xmax;
			trackdata[i + 1] = ymax;
			trackdata[i + 2] = 0;
			trackdata[i + 3] = 5;
			i = i + 4;
			trackdata[i + 0] = xmax;
			trackdata[i + 1] = ymin;
			trackdata[i + 2] = 0;
			trackdata[i + 3] = 5;
			i = i + 4;
			trackdata[i + 0] = xmin + SCHEMNAMEBUFFLEN;
			trackdata[i + 1] = ymin;
			trackdata[i + 2] = 0;
			trackdata[i + 3] = 5;
			i = i + 4;
			trackdata[i + 0] = xmin;
			trackdata[i + 1] = ymin + SCHEMNAMEBUFFLEN;
			trackdata[i + 2] = 0;
			trackdata[i + 3] = 5;
			i = i + 4;
			// track line end
			trackdata[i + 0] = reset0;
			trackdata[i + 1] = NETNAMEMAPLEN;

			// The reference point is offset by SCHEMNAMEBUFFLEN from the cut corner's xmin and
			// ymin.
			refy = ymin - SCHEMNAMEBUFFLEN;
			refx = xmin + SCHEMNAMEBUFFLEN;

			adjustzoom();

			this.Invalidate();

			Form32 suf = new Form32();
			suf.ShowDialog();
			// A dr of 1 reopens the dialog, and 2 prints and then reopens; any other value closes
			// f. On a repeat, all three arrays are rewritten from index 1.
			if (suf.dr == 1)
			{
				goto callagain;
			}
			
			if (suf.dr == 2)
			{
				wizardprint();
				goto callagain;
			}

			f.Close();


		}



		/// <summary>
		/// Places cwpads pads evenly on a circle around MIDDLELIMIT on both axes and gives each pad
		/// a pin running outward. It can renumber the pins in reverse and draws a round outline
		/// just outside the pin ends. Hole size comes from a third list, and sizes are
		/// range-checked both before and after conversion to int.
		/// </summary>
		private void circlepackageclick(object sender, System.EventArgs e)
		{

			int i,j,k,l,m,n,o,p,q,r,s,t,u,v,w,x,y,xx,yy;
			int mode;
			int radiusi,cwlayer,cwlayer2,cwhole,cwreverse,cwpads;
			int cwpadwidthi,cwpadheighti;
			int xmax,chompx;
			double cwpadwidth,cwpadheight,cwhole2,radius,radiusd;
			string cwlayers,xpitchs,ypitchs,cwpadpitchs;

			double doublenumber;
			string temp2;
			double xpitch,ypitch,theta,yy2,xx2,xx3;
			double xtemp,ytemp,xtemp2,ytemp2;
			string temp4;

			copymaintozero();
			changefunction0();
			clearlot();
			redraw();

			// get mode
			Form29 pp = new Form29();
			pp.StartPosition = FormStartPosition.CenterScreen;
			pp.radioButton1.Checked = true;
			pp.ShowDialog();
			if (pp.dr == 0) return;
			mode = 1;
			if (pp.radioButton1.Checked) mode = 0;

			Form25 f = new Form25();
			f.StartPosition = FormStartPosition.CenterScreen;
			f.textBox1.Select();
			f.textBox8.MaxLength = SCHEMNAMEBUFFLEN;
			if (mode == 0)
			{
				f.textBox1.Text = "0.32";
				f.textBox2.Text = "128";
				f.textBox6.Text = "10";
				f.textBox8.Text = "Name";
			}
			else
			{
				f.textBox1.Text = "8";
				f.textBox2.Text = "128";
				f.textBox6.Text = "10";
				f.textBox8.Text = "Name";
			}

			if (mode == 0) f.label9.Text = "Inches";
			else f.label9.Text = "Millimetres";
			if (mode == 0)
			{
				x = 0;
				while (true)
				{
					temp2 = decstring(x);
					f.comboBox1.Items.Add(temp2);
					f.comboBox2.Items.Add(temp2);
					f.comboBox3.Items.Add(temp2);
					if (x < 2000) x++;
					else break;
				}
				f.comboBox1.SelectedIndex = 100;
				f.comboBox2.SelectedIndex = 100;
				f.comboBox3.SelectedIndex = 60;
			}
			else
			{
				// In millimetre mode, each entry's text comes from decstring of x×25.4 truncated.
				// As in inch mode, the index, not the text, is the size.
				x = 0;
				while (true)
				{
					j = (int)(x * 2.54 * 10.0);
					temp2 = decstring(j);
					f.comboBox1.Items.Add(temp2);
					f.comboBox2.Items.Add(temp2);
					f.comboBox3.Items.Add(temp2);
					if (x < 2000) x++;
					else break;
				}
				f.comboBox1.SelectedIndex = 100;
				f.comboBox2.SelectedIndex = 100;
				f.comboBox3.SelectedIndex = 60;
			}
			f.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
			f.comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
			f.comboBox3.DropDownStyle = ComboBoxStyle.DropDownList;
			x = 0;
			while (true)
			{
				temp2 = "";
				y = 0;
				while (true)
				{
					if (reftypes[x * 8 + y] == 255) break;
					temp2 = temp2 + Convert.ToChar(reftypes[x * 8 + y]);
					if (y < 7) y++;
					else break;
				}
				f.listBox1.Items.Add(temp2);

				if (x < mode_movevalue) x++;
				else break;
			}

			f.listBox1.SelectedIndex = 0;
			f.textBox1.SelectAll();
			f.textBox1.Focus();

		callagain:

			f.ShowDialog();
			if (f.dr == 0)
			{
				f.Close();
				return;
			}
			reftype = f.listBox1.SelectedIndex;
			schemnamebuff = f.textBox8.Text;
			try
			{
				doublenumber = System.Convert.ToDouble(f.textBox1.Text);
				radius = doublenumber;
				j = System.Convert.ToInt32(f.textBox2.Text);
				cwlayer = j;
				doublenumber = (double)f.comboBox1.SelectedIndex;
				cwpadwidth = doublenumber;
				doublenumber = (double)f.comboBox2.SelectedIndex;
				cwpadheight = doublenumber;
				doublenumber = (double)f.comboBox3.SelectedIndex;
				cwhole2 = doublenumber;
				j = System.Convert.ToInt32(f.textBox6.Text);
				cwpads = j;
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("Bad number.");
				goto callagain;
			}

			// checkBox1 turns on reverse numbering. set12 is added to the pad layer when checkBox2
			// is left unchecked.
			cwreverse = 0;
			if (f.checkBox1.Checked) cwreverse = 1;
			cwlayer2 = 0;
			if (!f.checkBox2.Checked) cwlayer2 = set12;

			if (radius <= 0)
			{
				System.Windows.Forms.MessageBox.Show("Circle radius out of range.");
				goto callagain;
			}
			if (cwlayer > 128 || cwlayer < 1)
			{
				System.Windows.Forms.MessageBox.Show("Layer out of range.");
				goto callagain;
			}
			if (cwpadwidth <= 0)
			{
				System.Windows.Forms.MessageBox.Show("Width out of range.");
				goto callagain;
			}
			if (cwpadheight <= 0)
			{
				System.Windows.Forms.MessageBox.Show("Height out of range.");
				goto callagain;
			}
			if (cwhole2 < 0)
			{
				System.Windows.Forms.MessageBox.Show("Hole size out of range.");
				goto callagain;
			}
			// The hole must be strictly smaller than both pad sides, so a 60 hole needs a pad of
			// at least 61 by 61.
			if (cwhole2 >= cwpadwidth || cwhole2 >= cwpadheight)
			{
				System.Windows.Forms.MessageBox.Show("Hole size greater than width or height.");
				goto callagain;
			}
			// At least 2 and at most 100 pads are accepted.
			if (cwpads > 100 || cwpads < 2)
			{
				System.Windows.Forms.MessageBox.Show("Number of pads out of range.");
				goto callagain;
			}


			// The radius becomes internal units: 0.32 inch gives 320, and 8 mm gives 314, because
			// 800/2.54 = 314.96 is truncated.
			if (mode == 0)
			{
				radiusi = (int)(radius * 1000.0);
				cwpadwidthi = (int)cwpadwidth;
				cwpadheighti = (int)cwpadheight;
				cwhole = (int)cwhole2;
			}
			else
			{
				radiusi = (int)(radius * 100.0/2.54);
				cwpadwidthi = (int)cwpadwidth;
				cwpadheighti = (int)cwpadheight;
				cwhole = (int)cwhole2;
			}
			if (cwpadwidthi > 2000)
			{
				System.Windows.Forms.MessageBox.Show("Pad width out of range");
				goto callagain;
			}
			if (cwpadheighti > 2000)
			{
				System.Windows.Forms.MessageBox.Show("Pad height out of range");
				goto callagain;
			}
			if (cwhole > 2000)
			{
				System.Windows.Forms.MessageBox.Show("Hole size out of range");
				goto callagain;
			}



			// draw the pads
			radiusd = (double)radiusi;
			i = 1;
			k = 1;
			yy2 = 0;
			xx2 = 0;
			while (true)
			{
				ytemp = Math.Sin(yy2*0.0174532925199432957)*(double)radiusd;
				xtemp = Math.Cos(yy2*0.0174532925199432957)*(double)radiusd;

				changefunction0();
				if (mmu(mode_newseperator, 7) != 1)
				{
					System.Windows.Forms.MessageBox.Show("No room for new pad.", "New pad.");
					return;
				}
				padata[i] = (int)ytemp + MIDDLELIMIT;
				padata[i + 1] = (int)xtemp + MIDDLELIMIT;
				padata[i + 2] = cwlayer + cwlayer2;
				padata[i + 3] = cwhole;
				padata[i + 4] = cwpadwidthi;
				padata[i + 5] = cwpadheighti;
				padata[i + 6] = NETNAMEMAPLEN;
				i = i + 6;

				// xx2 counts pads placed as a whole-number double, so the equality test is exact
				// and exactly cwpads pads are written. The next angle is computed only when
				// another pad follows.
				xx2 = xx2 + 1.0;
				if (xx2 == cwpads)
				{
					break;
				}
				yy2 = xx2 * (double)360 / cwpads; 
			}





			// add connections
			l = 1;
			i = 1;
			k = 1;
			yy2 = 0;
			xx2 = 0;
			while (true)
			{
				// Each pin's outer end lies on the same ray at radius + 100 + half the larger pad
				// side, halved in integer arithmetic. With radius 320 and 100 by 100 pads, that is
				// 470.
				if (cwpadheighti > cwpadwidthi) xx = cwpadheighti;
				else xx = cwpadwidthi;
				ytemp = Math.Sin(yy2 * 0.0174532925199432957) * (double)radiusd;
				xtemp = Math.Cos(yy2 * 0.0174532925199432957) * (double)radiusd;
				ytemp2 = Math.Sin(yy2 * 0.0174532925199432957) * ((double)radiusd + 100.0 + xx / 2);
				xtemp2 = Math.Cos(yy2 * 0.0174532925199432957) * ((double)radiusd + 100.0 + xx / 2);

				changefunction0();
				if (mmu(mode_shifttrack, 7) != 1)
				{
					System.Windows.Forms.MessageBox.Show("No room for new pin.", "New pin.");
					return;
				}
				// Slots 4 and 5 hold the outer end, and slots 8 and 9 repeat the pad centre. Pins
				// are numbered 1 to cwpads in pad order, with the same 255 and 65535 markers as
				// the grid wizard.
				condata[k + 0] = (int)ytemp + MIDDLELIMIT;
				condata[k + 1] = (int)xtemp + MIDDLELIMIT;
				condata[k + 2] = cwlayer;
				condata[k + 3] = 0;
				condata[k + 4] = (int)ytemp2 + MIDDLELIMIT;
				condata[k + 5] = (int)xtemp2 + MIDDLELIMIT;
				condata[k + 6] = l;
				condata[k + 7] = 0;
				condata[k + 8] = (int)ytemp + MIDDLELIMIT;
				condata[k + 9] = (int)xtemp + MIDDLELIMIT;
				k = k + 10;
				condata[k] = 255;
				k = k + 1;
				condata[k] = 65535;
				l++;
				xx2 = xx2 + 1.0;
				if (xx2 == cwpads) break;
				yy2 = xx2 * (double)360 / cwpads; 
			}

			// carry out renumbering if necessary


			if (cwreverse != 0)
			{
				// The first record is skipped, so pin 1 keeps number 1, and the rest are numbered
				// from cwpads downward. With 10 pads, the second record gets 10 and the last gets
				// 2. After each 10-slot step, condatapast255 is called before the next record is
				// read, and the loop stops at the 65535 marker.
				k = 1;
				k = k + 10;
				k = condatapast255(k);
				l = (int)cwpads;
				while (true)
				{
					if (condata[k] == 65535) break;
					condata[k + 6] = l;
					l--;
					k = k + 10;
					k = condatapast255(k);
				}
			}



			// track add
			xmax = 0;
			k = 1;
			while (true)
			{
				if (condata[k] == 65535) break;
				x = condata[k + 4] - MIDDLELIMIT;
				y = condata[k + 5] - MIDDLELIMIT;
				x = doublehypot(x, y);
				if (x > xmax) xmax = x;
				k = k + 10;
				k = condatapast255(k);
			}
			xmax = xmax + SCHEMNAMEBUFFLEN;

			if (mmu(160, 1) != 1)
			{
				System.Windows.Forms.MessageBox.Show("No room for track.");
				return;
			}
			else
			{
				// chompx steps 0, 10, up to 360, giving 37 points. The sindx and cosdx results are
				// multiplied by xmax before dividing by 255, so the integer division drops less.
				// Only the first point carries reset1.
				k = 1;
				chompx = 0;
				while (true)
				{
					yy = chompx;
					y = sindx(yy);
					y = y * xmax;
					y = y / 255;
					trackdata[k + 1] = y + MIDDLELIMIT;
					x = cosdx(yy);
					x = x * xmax;
					x = x / 255;
					trackdata[k + 0] = x + MIDDLELIMIT;
					if (chompx == 0) trackdata[k + 2] = reset1;
					else trackdata[k + 2] = 0;
					trackdata[k + 3] = 5;
					k = k + 4;

					chompx = chompx + 10;
					if (chompx > 360) break;
				}
				// The same reset0 and NETNAMEMAPLEN pair ends the track list.
				trackdata[k + 0] = reset0;
				trackdata[k + 1] = NETNAMEMAPLEN;

				refx = 31900;
				adjustzoom();

				redraw();

			}


			Form32 suf = new Form32();
			
			suf.ShowDialog();
			// Here a dr of 2 prints and reopens, any other non-zero dr reopens, and only 0 closes
			// f.
			if (suf.dr == 2)
			{
				wizardprint();
				goto callagain;
			}
			if (suf.dr != 0)
			{
				goto callagain;
			}
			
			

			f.Close();


		}

		/// <summary>
		/// Builds two facing columns of y pads each, with the hole taken from comboBox3. The left
		/// column sits at x = MIDDLELIMIT and the right at MIDDLELIMIT+ypitchi, and rows step by
		/// xpitchi starting at MIDDLELIMIT+100. Pins run 1 to y through the left rows in order,
		/// then y+1 to 2y through the right rows from last to first.
		/// </summary>
		private void dilpackageclick(object sender, System.EventArgs e)
		{

			double xpitch,ypitch,xpitch1;
			int layer,padwidth,padheight,number,circlewidth,hole;
			int i,k,l,x,y,xmax,xmin,ymax,ymin,xx,yy;
			int cwlayer,cwlayer2,cwhole;
			string xpitchs,ypitchs;
			uint xxx;

			double doublenumber;
			double xpitchi,ypitchi;
			int xpitchi1,padwidthi,padheighti;
			string temp2;
			double radiusd,theta,xtemp,ytemp;


			copymaintozero();
			changefunction0();
			clearlot();
			this.Invalidate();

			// get mode
			Form29 pp = new Form29();
			pp.StartPosition = FormStartPosition.CenterScreen;
			pp.radioButton1.Checked = true;
			pp.ShowDialog();
			if (pp.dr == 0) return;
			int mode = 1;
			if (pp.radioButton1.Checked) mode = 0;

			Form26 f = new Form26();
			f.StartPosition = FormStartPosition.CenterScreen;
			f.textBox8.MaxLength = SCHEMNAMEBUFFLEN;
			// xpitch is the spacing within a column and ypitch the distance between columns, so
			// the defaults 0.1 and 0.3 inch become 100 and 300.
			if (mode == 0)
			{
				f.textBox1.Text = "0.1";
				f.textBox2.Text = "0.3";
				f.textBox3.Text = "128";
				f.textBox7.Text = "8";
				f.textBox8.Text = "Name";
				f.radioButton1.Checked = true;
			}
			if (mode != 0)
			{
				f.textBox1.Text = "2.54";
				f.textBox2.Text = "7.62";
				f.textBox3.Text = "128";
				f.textBox7.Text = "8";
				f.textBox8.Text = "Name";
				f.radioButton1.Checked = true;
			}

			if (mode == 0) f.label1.Text = "Inches";
			else f.label1.Text = "Millimetres";
			if (mode == 0)
			{
				x = 0;
				while (true)
				{
					temp2 = decstring(x);
					f.comboBox1.Items.Add(temp2);
					f.comboBox2.Items.Add(temp2);
					f.comboBox3.Items.Add(temp2);
					if (x < 2000) x++;
					else break;
				}
				f.comboBox1.SelectedIndex = 75;
				f.comboBox2.SelectedIndex = 75;
				// The hole list is preselected at index mode_editpad, and as with the pad sizes
				// the index is the value.
				f.comboBox3.SelectedIndex = mode_editpad;
			}
			else
			{
				x = 0;
				while (true)
				{
					yy = (int)(x * 2.54 * 10.0);
					temp2 = decstring(yy);
					f.comboBox1.Items.Add(temp2);
					f.comboBox2.Items.Add(temp2);
					f.comboBox3.Items.Add(temp2);
					if (x < 2000) x++;
					else break;
				}
				f.comboBox1.SelectedIndex = 100;
				f.comboBox2.SelectedIndex = 75;
				f.comboBox3.SelectedIndex = mode_editpad;
			}
			f.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
			f.comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
			f.comboBox3.DropDownStyle = ComboBoxStyle.DropDownList;
			x = 0;
			while (true)
			{
				temp2 = "";
				y = 0;
				while (true)
				{
					if (reftypes[x * 8 + y] == 255) break;
					temp2 = temp2 + Convert.ToChar(reftypes[x * 8 + y]);
					if (y < 7) y++;
					else break;
				}
				f.listBox1.Items.Add(temp2);

				if (x < mode_movevalue) x++;
				else break;
			}

			f.listBox1.SelectedIndex = 0;

			f.textBox1.SelectAll();
			f.textBox1.Focus();

		callagain:

			f.ShowDialog();
			if (f.dr == 0)
			{
				f.Close();
				return;
			}
			schemnamebuff = f.textBox8.Text;
			reftype = f.listBox1.SelectedIndex;
			try
			{
				doublenumber = System.Convert.ToDouble(f.textBox1.Text);
				xpitch = doublenumber;
				doublenumber = System.Convert.ToDouble(f.textBox2.Text);
				ypitch = doublenumber;
				number = System.Convert.ToInt32(f.textBox3.Text);
				layer = number;
				doublenumber = (double)f.comboBox1.SelectedIndex;
				padwidth = (int)doublenumber;
				doublenumber = (double)f.comboBox2.SelectedIndex;
				padheight = (int)doublenumber;
				doublenumber = (double)f.comboBox3.SelectedIndex;
				hole = (int)doublenumber;
				number = System.Convert.ToInt32(f.textBox7.Text);
				y = number;
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("Bad number.");
				goto callagain;
			}
			if (mode == 0)
			{
				xpitchi = (int)(xpitch*1000.0);
				ypitchi = (int)(ypitch*1000.0);
				padwidthi = (int)(padwidth);
				padheighti = (int)(padheight);
			}
			else
			{
				xpitchi = xpitch *100.0/2.54;
				ypitchi = ypitch*100.0/2.54;
				padwidthi = (int)(padwidth);
				padheighti = (int)(padheight);
			}
			// Spacing within a column is capped at 1000, while the distance between columns may
			// reach 5000.
			if (xpitchi > 1000 || xpitchi < 1)
			{
				System.Windows.Forms.MessageBox.Show("Vertical pitch out of range.");
				goto callagain;
			}
			if (ypitchi > 5000 || ypitchi < 1)
			{
				System.Windows.Forms.MessageBox.Show("Horizontal pitch out of range.");
				goto callagain;
			}
			if (layer > 128 || layer < 1)
			{
				System.Windows.Forms.MessageBox.Show("Layer out of range.");
				goto callagain;
			}
			if (padwidthi > 2000 || padwidthi < 1)
			{
				System.Windows.Forms.MessageBox.Show("Pad width out of range.");
				goto callagain;
			}
			if (padheighti > 2000 || padheighti < 1)
			{
				System.Windows.Forms.MessageBox.Show("Pad height out of range.");
				goto callagain;
			}
			if (hole > 2000 || hole < 0)
			{
				System.Windows.Forms.MessageBox.Show("Hole size out of range.");
				goto callagain;
			}
			if (hole >= padwidthi || hole >= padheighti)
			{
				System.Windows.Forms.MessageBox.Show("Hole size greater than width or height.");
				goto callagain;
			}
			if (y > 100 || y < 1)
			{
				System.Windows.Forms.MessageBox.Show("Number of pads out of range.");
				goto callagain;
			}

			// draw the pads

			cwlayer2 = 0;
			if (f.radioButton2.Checked) cwlayer2 = set12;
			i = 1; // the next pad
			k = 1;
			l = 1;

			// left column
			xx = 0;
			// yy stays 0, so yy*ypitchi adds nothing and every left pad shares x = MIDDLELIMIT.
			// Unlike the grid wizard, a failed bounds check here clears everything and repaints
			// before returning.
			while (true)
			{
				yy = 0;

				// pads
				if (mmu(mode_newseperator, 7) != 1)
				{
					System.Windows.Forms.MessageBox.Show("No room for new pad.", "New pad.");
					return;
				}

				xmax = (int)(MIDDLELIMIT + yy * ypitchi);
				ymax = (int)(MIDDLELIMIT + xx * xpitchi + 100);
				if (xmax > UPPERLIMIT || xmax < LOWERLIMIT ||
					ymax > UPPERLIMIT || ymax < LOWERLIMIT)
				{
					System.Windows.Forms.MessageBox.Show("Pad out of bounds.");
					clearlot();
					this.Invalidate();
					return;
				}

				padata[i] = xmax;
				padata[i + 1] = ymax;
				padata[i + 2] = layer + cwlayer2;
				padata[i + 3] = hole;
				padata[i + 4] = padwidthi;
				padata[i + 5] = padheighti;
				padata[i + 6] = NETNAMEMAPLEN;
				i = i + 6;

				if (mmu(mode_shifttrack, 3) != 1)
				{
					System.Windows.Forms.MessageBox.Show("No room for new pin.", "New pin.");
					return;
				}
				// The left pin starts at the pad centre. Its slot 4 point is 50 left of the centre
				// and its slot 8 point is half a pad plus 50 to the right, all at the row's y.
				condata[k + 0] = xmax;
				condata[k + 1] = (int)(MIDDLELIMIT + xpitchi * xx + 100);
				condata[k + 2] = layer;
				condata[k + 3] = 0;
				condata[k + 4] = xmax - 50;
				condata[k + 5] = (int)(MIDDLELIMIT + xpitchi * xx + 100);
				condata[k + 6] = l;
				condata[k + 7] = 0;
				condata[k + 8] = xmax + padwidthi / 2 + 50;
				condata[k + 9] = (int)(MIDDLELIMIT + xpitchi * xx + 100);
				k = k + 10;
				condata[k] = 255;
				k = k + 1;
				condata[k] = 65535;
				l++;

				xx = xx + 1;
				if (xx == y) break;
			}

			// right column
			xx = 0;
			while (true)
			{
				yy = 0;

				// pads
				if (mmu(mode_newseperator, 7) != 1)
				{
					System.Windows.Forms.MessageBox.Show("No room for new pad.", "New pad.");
					return;
				}

				// yy is again 0, so the right column sits exactly ypitchi to the right of the left
				// one.
				xmax = (int)(MIDDLELIMIT + yy * ypitchi + ypitchi);
				ymax = (int)(MIDDLELIMIT + xx * xpitchi + 100);
				if (xmax > UPPERLIMIT || xmax < LOWERLIMIT ||
					ymax > UPPERLIMIT || ymax < LOWERLIMIT)
				{
					System.Windows.Forms.MessageBox.Show("Pad out of bounds.");
					clearlot();
					this.Invalidate();
					return;
				}

				padata[i] = xmax;
				padata[i + 1] = ymax;
				padata[i + 2] = layer + cwlayer2;
				padata[i + 3] = hole;
				padata[i + 4] = padwidthi;
				padata[i + 5] = padheighti;
				padata[i + 6] = NETNAMEMAPLEN;
				i = i + 6;

				// The pin uses row (y−1)−xx while the pad uses row xx, so pin y+1 lands on the
				// last row and pin 2y on the first. With y = 4, pin 5 is at row 3 and pin 8 at row
				// 0. Its slot 4 point is half a pad plus 50 to the right of the column, and slot 8
				// is the same distance to the left.
				condata[k + 0] = (int)(MIDDLELIMIT + ypitchi);
				condata[k + 1] = (int)(MIDDLELIMIT + ((y - 1) - xx) * xpitchi + 100);
				condata[k + 2] = layer;
				condata[k + 3] = 0;
				condata[k + 4] = (int)(MIDDLELIMIT + ypitchi + padwidthi / 2 + 50);
				condata[k + 5] = (int)(MIDDLELIMIT + ((y - 1) - xx) * xpitchi + 100);
				condata[k + 6] = l;
				condata[k + 7] = 0;
				condata[k + 8] = (int)(MIDDLELIMIT + ypitchi - padwidthi / 2 - 50);
				condata[k + 9] = (int)(MIDDLELIMIT + ((y - 1) - xx) * xpitchi + 100);
				k = k + 10;
				condata[k] = 255;
				k = k + 1;
				condata[k] = 65535;
				l++;

				xx = xx + 1;
				if (xx == y) break;
			}


			// add track
			// track line start
			xmin = 65535;
			ymin = 65535;
			xmax = 0;
			ymax = 0;
			i = 1;
			while (true)
			{
				if (padata[i] == NETNAMEMAPLEN) break;
				xx = padata[i] - padata[i + 4] / 2 - mode_movevalue;
				yy = padata[i + 1] - padata[i + 5] / 2 - mode_movevalue;
				if (xmin > xx) xmin = xx;
				if (ymin > yy) ymin = yy;
				xx = padata[i] + padata[i + 4] / 2 + mode_movevalue;
				yy = padata[i + 1] + padata[i + 5] / 2 + mode_movevalue;
				if (xmax < xx) xmax = xx;
				if (ymax < yy) ymax = yy;
				i = i + 6;
			}
			// This is the same six-point outline with a cut corner as in the grid wizard, built
			// from this box.
			i = 1;
			trackdata[i + 0] = xmin;
			trackdata[i + 1] = ymin + SCHEMNAMEBUFFLEN;
			trackdata[i + 2] = reset1;
			trackdata[i + 3] = 0;
			i = i + 4;
			trackdata[i + 0] = xmin;
			trackdata[i + 1] = ymax;
			trackdata[i + 2] = 0;
			trackdata[i + 3] = 5;
			i = i + 4;
			trackdata[i + 0] = xmax;
			trackdata[i + 1] = ymax;
			trackdata[i + 2] = 0;
			trackdata[i + 3] = 5;
			i = i + 4;
			trackdata[i + 0] = xmax;
			trackdata[i + 1] = ymin;
			trackdata[i + 2] = 0;
			trackdata[i + 3] = 5;
			i = i + 4;
			trackdata[i + 0] = xmin + SCHEMNAMEBUFFLEN;
			trackdata[i + 1] = ymin;
			trackdata[i + 2] = 0;
			trackdata[i + 3] = 5;
			i = i + 4;
			trackdata[i + 0] = xmin;
			trackdata[i + 1] = ymin + SCHEMNAMEBUFFLEN;
			trackdata[i + 2] = 0;
			trackdata[i + 3] = 5;
			i = i + 4;
			// track line end
			trackdata[i + 0] = reset0;
			trackdata[i + 1] = NETNAMEMAPLEN;

			// smadjustpinnoposleft is called once for each row index 0 to y−1 with the outline's
			// left edge. Since y is at least 1, the first call always happens.
			xx = 0;
			while (true)
			{
				smadjustpinnoposleft(xx, xmin);
				xx++;
				if (xx >= y) break;
			}

			// The reference point is at the first pad's base y, half a pad width left of the left
			// column's centre.
			refy = MIDDLELIMIT;
			refx = MIDDLELIMIT - padwidthi / 2;

			adjustzoom();

			this.Invalidate();

			Form32 suf = new Form32();
			
			suf.ShowDialog();
			// A dr of 2 prints and reopens, 1 reopens, and any other value closes f.
			if (suf.dr == 2)
			{
				wizardprint();
				goto callagain;
			}
			if (suf.dr == 1)
			{
				goto callagain;
			}
			
			
			f.Close();



		}

	}
}

/*
 * Event handlers for editing the current pin and the reference designator, and the routines that
 * print the whole symbol. The handlers share word arrays kept on the form: condata holds pins as
 * 10 header words followed by a 0xff-terminated name, with the pin being edited at conmaxadd;
 * padata holds pads in 6-word records; reftypes holds 26 reference prefixes of 8 bytes each. The
 * pin edits call copymaintozero before changing any data and end by re-centring middlex/middley
 * and calling Invalidate. Printing starts at pd_PrintPage and goes through printredraw, which
 * walks tracks, the reference, texts, pads and pins in that order. Each item is clipped against
 * the bstartx..bendx, bstarty..bendy block, scaled with printscalemx/printscalemy and drawn in
 * black.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Drawing.Printing;

namespace pcbsymb52
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Moves the current pin so its origin (words 0 and 1) lands on the nearest pad, measured
		/// as Manhattan distance |dx| + |dy|. Words 4/5 and 8/9 are shifted by the same delta, so
		/// the pin keeps its shape.
		/// </summary>
		void pinalignclick(object sender, System.EventArgs e)
		{
			int deltax;
			int deltay;
			// The pad list starts at index 1 and ends with 0xffff, so 0xffff in the first slot
			// means there are no pads.
			if (padata[1] == 0xffff)
			  {
				 MessageBox.Show("No pad to align to.");
				 return;
			  }
			copymaintozero();
			int j;
			int k = conmaxadd;
			int i = 1;
			// Starting at 0xffff means a pad 65535 or more away is never chosen; if no pad is
			// closer, smallest32pos stays 1 and the first pad is used.
			int smallest32 = 0xffff;
			int smallest32pos = 1;
			while(true)
			 {
				if (padata[i] == 0xffff) break;
				int j2 = abs(padata[i] - condata[conmaxadd]);
				j2 += abs(padata[i + 1] - condata[conmaxadd + 1]);
				if (j2 < smallest32)
				  {
					 smallest32 = j2;
					 smallest32pos = i;
				  }
				 // Pad records are 6 words long, with x and y in the first two.
				 i+= 6;
			 }
			// Example: a pin at (100,200) with pads at (110,190), distance 20, and (500,500),
			// distance 700, picks the first pad and gives a delta of (10,-10), which is added to
			// all three point pairs below.
			deltax = padata[smallest32pos] - condata[conmaxadd];
			deltay = padata[smallest32pos + 1] - condata[conmaxadd + 1];
			condata[conmaxadd] = condata[conmaxadd] + deltax;
			condata[conmaxadd + 1] = condata[conmaxadd + 1] + deltay;
			condata[conmaxadd + 4] = condata[conmaxadd + 4] + deltax;
			condata[conmaxadd + 5] = condata[conmaxadd + 5] + deltay;
			condata[conmaxadd + 8] = condata[conmaxadd + 8] + deltax;
			condata[conmaxadd + 9] = condata[conmaxadd + 9] + deltay;
			setpinoriginxy();
			// Centres the view on the pin's new origin.
			middlex = condata[conmaxadd];
			middley = condata[conmaxadd + 1];
			Invalidate();
		}

		/// <summary>
		/// Centres the view on the reference point refx, refy and calls setreforiginxy before
		/// repainting.
		/// </summary>
		void refcurrclick(object sender, System.EventArgs e)
		{
			middlex = refx;
			middley = refy;
			setreforiginxy();
			Invalidate();
		}

		void refmoveclick(object sender, System.EventArgs e)
		{
			// Only switches mode and prompts the user; the new position is taken later, on a left
			// click made while in mode_movereference.
			mode = mode_movereference;
			statusbar1str = "Move cursor to position for reference then click left mouse button.";
			sb1update();
		}
		/// <summary>
		/// Edits the 26 reference prefixes in a Form21 dialog. reftypes stores them in 8-byte slots
		/// at offsets 0, 8, … 200, each ended by 0xff.
		/// </summary>
		void refchangeclick(object sender, System.EventArgs e)
		{
			int i;
			int j;
			Form21 myform21 = new Form21();
			// A limit of 7 characters leaves the eighth byte of each slot for the 0xff terminator,
			// so a full-length entry never runs into the next slot.
			myform21.textBox1.MaxLength=7;
			myform21.textBox2.MaxLength=7;
			myform21.textBox3.MaxLength=7;
			myform21.textBox4.MaxLength=7;
			myform21.textBox5.MaxLength=7;
			myform21.textBox6.MaxLength=7;
			myform21.textBox7.MaxLength=7;
			myform21.textBox8.MaxLength=7;
			myform21.textBox9.MaxLength=7;
			myform21.textBox10.MaxLength=7;
			myform21.textBox11.MaxLength=7;
			myform21.textBox12.MaxLength=7;
			myform21.textBox13.MaxLength=7;
			myform21.textBox14.MaxLength=7;
			myform21.textBox15.MaxLength=7;
			myform21.textBox16.MaxLength=7;
			myform21.textBox17.MaxLength=7;
			myform21.textBox18.MaxLength=7;
			myform21.textBox19.MaxLength=7;
			myform21.textBox20.MaxLength=7;
			myform21.textBox21.MaxLength=7;
			myform21.textBox22.MaxLength=7;
			myform21.textBox23.MaxLength=7;
			myform21.textBox24.MaxLength=7;
			myform21.textBox25.MaxLength=7;
			myform21.textBox26.MaxLength=7;

			// Each box is filled from its slot up to the 0xff; a slot whose first byte is 0xff
			// gives an empty box.
			j = 0;
			myform21.textBox1.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox1.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 8;
			myform21.textBox2.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox2.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 16;
			myform21.textBox3.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox3.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 24;
			myform21.textBox4.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox4.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 32;
			myform21.textBox5.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox5.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 40;
			myform21.textBox6.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox6.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 48;
			myform21.textBox7.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox7.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 56;
			myform21.textBox8.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox8.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 64;
			myform21.textBox9.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox9.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 72;
			myform21.textBox10.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox10.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 80;
			myform21.textBox11.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox11.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 88;
			myform21.textBox12.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox12.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 96;
			myform21.textBox13.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox13.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 104;
			myform21.textBox14.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox14.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 112;
			myform21.textBox15.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox15.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 120;
			myform21.textBox16.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox16.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 128;
			myform21.textBox17.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox17.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 136;
			myform21.textBox18.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox18.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 144;
			myform21.textBox19.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox19.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 152;
			myform21.textBox20.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox20.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 160;
			myform21.textBox21.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox21.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 168;
			myform21.textBox22.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox22.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 176;
			myform21.textBox23.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox23.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 184;
			myform21.textBox24.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox24.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 192;
			myform21.textBox25.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox25.Text += ((char)reftypes[j]);
				j++;
			 }
			j = 200;
			myform21.textBox26.Text = "";
			while (reftypes[j] != 0xff)
			 {
				myform21.textBox26.Text += ((char)reftypes[j]);
				j++;
			 }

			// The dialog is shown again until it is cancelled or accepted with no duplicates. The
			// same form instance is reused, so the user's edits stay in the boxes on each retry.
			while(true)
			{

			myform21.ShowDialog();
			// Cancelling leaves reftypes unchanged.
			if (myform21.dr == 0) break;

			// Entries are built in reftypes2 first, so reftypes is overwritten only after the
			// duplicate check passes. Casting each char to byte keeps only its low 8 bits.
			j = 0;
			for (i = 0; i <= myform21.textBox1.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox1.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 8;
			for (i = 0; i <= myform21.textBox2.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox2.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 16;
			for (i = 0; i <= myform21.textBox3.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox3.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 24;
			for (i = 0; i <= myform21.textBox4.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox4.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 32;
			for (i = 0; i <= myform21.textBox5.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox5.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 40;
			for (i = 0; i <= myform21.textBox6.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox6.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 48;
			for (i = 0; i <= myform21.textBox7.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox7.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 56;
			for (i = 0; i <= myform21.textBox8.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox8.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 64;
			for (i = 0; i <= myform21.textBox9.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox9.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 72;
			for (i = 0; i <= myform21.textBox10.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox10.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 80;
			for (i = 0; i <= myform21.textBox11.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox11.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 88;
			for (i = 0; i <= myform21.textBox12.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox12.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 96;
			for (i = 0; i <= myform21.textBox13.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox13.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 104;
			for (i = 0; i <= myform21.textBox14.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox14.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 112;
			for (i = 0; i <= myform21.textBox15.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox15.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 120;
			for (i = 0; i <= myform21.textBox16.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox16.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 128;
			for (i = 0; i <= myform21.textBox17.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox17.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 136;
			for (i = 0; i <= myform21.textBox18.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox18.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 144;
			for (i = 0; i <= myform21.textBox19.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox19.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 152;
			for (i = 0; i <= myform21.textBox20.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox20.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 160;
			for (i = 0; i <= myform21.textBox21.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox21.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 168;
			for (i = 0; i <= myform21.textBox22.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox22.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 176;
			for (i = 0; i <= myform21.textBox23.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox23.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 184;
			for (i = 0; i <= myform21.textBox24.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox24.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 192;
			for (i = 0; i <= myform21.textBox25.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox25.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;
			j = 200;
			for (i = 0; i <= myform21.textBox26.Text.Length - 1; i++)
			{
				reftypes2[j] = (byte)myform21.textBox26.Text[i];
				j++;
			}
			reftypes2[j] = 0xff;



// checking for duplicates in references

			for (i = 0; i < 26; i++)
			 for (int l = 0; l < 26; l++)
			  {
				// Every ordered pair of slots is compared. The first duplicate found shows a
				// message and jumps to the end of the loop body, which reopens the dialog.
				if (i == l) continue;
				int m = i*8;
				string reference1String = "";
				while (reftypes2[m] != 0xff)
				 {
					reference1String += (char)reftypes2[m];
					m++;
				 }
				string reference2String = "";
				m = l*8;
				while (reftypes2[m] != 0xff)
				 {
					reference2String += (char)reftypes2[m];
					m++;
				 }
				// Two empty slots do not count as a duplicate; an empty slot and a filled one
				// differ and pass. Example: "R" in slots 0 and 3 reports "reference duplicated:
				// R".
				if (reference1String == "" && reference2String == "") continue;
				if (reference1String != reference2String)continue;
				System.Windows.Forms.MessageBox.Show("Not recommended, reference duplicated: " + reference1String);
				goto checktextagain;
			 }

			// 208 bytes is 26 slots of 8 bytes each.
			for (i = 0; i < 208; i++) reftypes[i] = reftypes2[i];
			Invalidate();

			break;

checktextagain:;
			} // end of while(true)


			
		}
		/// <summary>
		/// Edits the current pin's angle, size, layer, pin number and name in Form14. The pin is
		/// then removed and rebuilt after the last record, because the record's length depends on
		/// its name.
		/// </summary>
		void pinattrclick(object sender, System.EventArgs e)
		{
			int i, j, k;
			char ch;
			int layern;
			int sizen;
			int anglen;
			int pinnumbern;
			int[] cttemp00 = new int[105];

			// Packing: layer in the low byte of word 2, size in the low 2 bits of word 3, pin
			// number as the whole of word 6, and angle in quarter turns in the low 2 bits of word
			// 7.
			layern = condata[conmaxadd + 2] & 0xff;
			sizen = condata[conmaxadd + 3] & 3;
			anglen = condata[conmaxadd + 7] & 3;
			pinnumbern = condata[conmaxadd + 6];
			string st;
			int anglenoriginal = anglen;
			i = conmaxadd;
			j = 1;
			// The 10 header words are saved in cttemp00[1..10] before erasecon removes the record.
			for (k = 1; k <= 10; k++)
			 {
				cttemp00[j] = condata[i];
				i++;
				j++;
			 }
			i = conmaxadd + 10;
			st = "";
			while (condata[i] != 0xff)
			 {
				 ch = (char)condata[i];
				 st += ch;
				 i++;
			 }
			// Any result other than 1 from mmu(210, 3) aborts with no change.
			if (mmu(210, 3) != 1)
			 {
				 MessageBox.Show ("No room to change pin name.", "Edit Pin", MessageBoxButtons.OK);
				 return;
			 }
			Form14 myForm1 = new Form14();
			myForm1.textBox2.MaxLength=3;
			myForm1.textBox4.MaxLength=5;
			myForm1.textBox5.MaxLength=100;
			myForm1.comboBox1.Items.Add("0");
			myForm1.comboBox1.Items.Add("90");
			myForm1.comboBox1.Items.Add("180");
			myForm1.comboBox1.Items.Add("270");
			// Combo index 0–3 maps to 0, 90, 180 and 270 degrees; the size combo index is the size
			// value itself.
			myForm1.comboBox1.SelectedIndex = anglen;
			myForm1.comboBox2.Text = Convert.ToString(sizen);
			myForm1.comboBox2.Items.Add("0");
			myForm1.comboBox2.Items.Add("1");
			myForm1.comboBox2.Items.Add("2");
			myForm1.comboBox2.Items.Add("3");
			myForm1.comboBox2.SelectedIndex = sizen;
			myForm1.textBox2.Text = Convert.ToString(layern);
			myForm1.textBox4.Text = Convert.ToString(pinnumbern);
			myForm1.textBox5.Text = st;
			myForm1.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
			myForm1.comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
			// Each continue below reopens the dialog with the user's entries; only dr == 0 leaves
			// without changing anything.
			while(true)
			 {

			myForm1.ShowDialog();
			
			if (myForm1.dr == 0) return;

			switch(myForm1.comboBox1.Text)
			 {
				 case ("0"):
					anglen = 0;
					break;
				 case ("90"):
					anglen = 1;
					break;
				 case ("180"):
					anglen = 2;
					break;
				 case ("270"):
					anglen = 3;
					break;
				 default:
					MessageBox.Show("Angle out of range");
					continue;
			 }

			switch(myForm1.comboBox2.Text)
			 {
				 case ("0"):
					sizen = 0;
					break;
				 case ("1"):
					sizen = 1;
					break;
				 case ("2"):
					sizen = 2;
					break;
				 case ("3"):
					sizen = 3;
					break;
				 default:
					MessageBox.Show("Size out of range");
					continue;
			 }

			try
			  {
				  st = myForm1.textBox5.Text;
				  // Text that is not a number, or is too large for an int, makes Convert.ToInt32
				  // throw, and the catch reports it.
				  layern = Convert.ToInt32(myForm1.textBox2.Text);
				  pinnumbern = Convert.ToInt32(myForm1.textBox4.Text);
			  }
			catch
			  {
				 MessageBox.Show("Bad number.");
				 continue;
			  }

			// Layer is limited to 1–128 so it fits the low byte written below; pin number is
			// limited to 1–0x7fff.
			if (layern < 1 || layern > 128)
			  {MessageBox.Show("Layer out of range.");continue;}

			if (pinnumbern < 1 || pinnumbern > 0x7fff)
			  {MessageBox.Show("Pin number out of range.");continue;}
			break;
			 }

			copymaintozero();
			erasecon(conmaxadd);
			// Finds the end of the pin list: each step skips 10 header words, then condatapast255
			// moves past the name, until the 0xffff end marker.
			j = 1;
			while (condata[j] != 0xffff) j = condatapast255(j + 10);
			conmaxadd = j;
			i = 1;
			for (k = 1; k <= 10; k++)
			 {
				condata[j] = cttemp00[i];
				i++;
				j++;
			 }
			for (k = 0; k <= st.Length - 1; k++)
			 {
				 // The name is stored one char per word, using its full char value.
				 condata[j] = st[k];
				 j++;
			 }
			// 0xff ends the name, and 0xffff marks the new end of the list.
			condata[j] = 0xff;
			condata[j + 1] = 0xffff;


// Each field is cleared and set in its own low bits only, so the other bits of each word are kept.
condata[conmaxadd + 7] = condata[conmaxadd + 7] & 0xfffc;
condata[conmaxadd + 7] = condata[conmaxadd + 7] | anglen;


condata[conmaxadd + 2] = condata[conmaxadd + 2] & 0xff00;
condata[conmaxadd + 2] = condata[conmaxadd + 2] | (byte)layern;


condata[conmaxadd + 3] = condata[conmaxadd + 3] & 0xfffc;
condata[conmaxadd + 3] = condata[conmaxadd + 3] | sizen;


condata[conmaxadd + 6] = pinnumbern;

			// Points are rotated only when the angle changed.
			if (anglen == anglenoriginal) goto skiprot;

			tx1 = condata[conmaxadd + 4];
			ty1 = condata[conmaxadd + 5];


// The turn is the difference modulo 4. Example: going from 270 (3) to 90 (1) gives (1-3)&3 = 2, a
// half turn about the origin in words 0 and 1.
angle = (anglen - anglenoriginal) & 3;

orgx = condata[conmaxadd];
orgy = condata[conmaxadd + 1];

// funcanglety1tx1 reads tx1, ty1, orgx, orgy and angle as set above and returns its result in tx1,
// ty1, which are written back to words 4 and 5.
funcanglety1tx1();


			condata[conmaxadd + 4] = tx1;
			condata[conmaxadd + 5] = ty1;
			tx1 = condata[conmaxadd + 8];
			ty1 = condata[conmaxadd + 9];

			
// The same turn is applied to the second point pair, words 8 and 9.
angle = (anglen - anglenoriginal) & 3;

orgx = condata[conmaxadd];
orgy = condata[conmaxadd + 1];

funcanglety1tx1();
			
			condata[conmaxadd + 8] = tx1;
			condata[conmaxadd + 9] = ty1;

			
skiprot:

			getpinattributes();
			pininfo();
			setpinoriginxy();
			middlex = condata[conmaxadd];
			middley = condata[conmaxadd + 1];
			Invalidate();
			myForm1.Close();
		}

		/// <summary>
		/// Copies the current pin's layer into the low byte of word 2 of every pin, keeping each
		/// word's high byte.
		/// </summary>
		void pincopylayerallclick(object sender, System.EventArgs e)
		{
			copymaintozero();
			int thislayer = condata[conmaxadd + 2] & 0xff;
			// Walks every pin: skip 10 header words, then condatapast255 moves past the name,
			// stopping at 0xffff.
			for (int i = 1; condata[i] != 0xffff; i += 10, i = condatapast255(i))
			 {
				 condata[i + 2] = condata[i + 2] & 0xff00;
				 condata[i + 2] = condata[i + 2] | thislayer;
			 }
			Invalidate();
		}

		void pd_PrintPage(object sender, PrintPageEventArgs e)
		{

			printredraw(e);
		}

		/// <summary>
		/// Prints every item of the symbol onto one page.
		/// </summary>
		void printredraw(PrintPageEventArgs e)
		{
			// A printer Graphics draws in hundredths of an inch by default; scaling by 0.1 makes
			// one drawing unit a thousandth of an inch.
			e.Graphics.ScaleTransform((float).1,(float).1);
			// The print divisors are set before any printscalemx/printscalemy call below.
			xprintdiv = 1000;
			yprintdiv = 1000;
			correctblockcoords();							//correct xy min, max data
			
			// Tracks are chains of 4-word points; each chain ends with 0xfffe, and the whole list
			// ends with 0xffff. Each segment joins point i to point i+4, with its width taken from
			// word 3 of the second point. Example: a chain of three points at 1 draws 1→5 and 5→9;
			// trackdata[13] is 0xfffe, and i+5 = 14 starts the next chain.
			for (int i = 1; trackdata[i] != 0xffff; i = i + 4 + 1)
			 {
				 while (trackdata[i + 4] != 0xfffe)
				  {
					tx1 = trackdata[i];
					ty1 = trackdata[i + 1];
					tx2 = trackdata[4 + i];
					ty2 = trackdata[4 + i + 1];
					radius = (int) trackdata[i + 4 + 3];

					printdrawtrack(e);

					i += 4;
				  }
			 }
			// Later items are painted over earlier ones, so pads and pins cover tracks and text.
			printdrawref(e);
			for (int j = 1; textdata[j] != 0xffff; j += 6, j = textdatapast255(j)) printdrawonetext(e, j);
			for (int j = 1; padata[j] != 0xffff; j += 6)
			 {
				printdrawonepad(e, j);
			 }

			for (int i = 1; condata[i]!= 0xffff; i += 10, i = condatapast255(i))
				printdrawonecon(e, i);
		}

		void printdrawtrack(PrintPageEventArgs e)
		{
			printtruncate();

			// check if block on screen
			if (tx1 < bstartx && tx2 < bstartx) return;
			// A segment is skipped only when both ends lie beyond the same edge of the block; a
			// segment that crosses the block is kept and adjusted next.
			if (tx1 > bendx && tx2 > bendx) return;
			if (ty1 < bstarty && ty2 < bstarty) return;
			if (ty1 > bendy && ty2 > bendy) return;
				
			// check for 1 xy point outside block
			adjusttx1ty1tx2ty2();

			// The line width is scaled with the x scale.
			radius = printscalemx(radius);
			tx1 = printscalemx(tx1);
			ty1 = printscalemy(ty1);
			tx2 = printscalemx(tx2);
			ty2 = printscalemy(ty2);
			
			Pen mypen1 = new Pen(Color.Black);
			mypen1.Width = radius;
			e.Graphics.DrawLine(mypen1, tx1, ty1, tx2, ty2);
			// Filled circles with diameter equal to the width, placed at both ends, give the line
			// round caps.
			SolidBrush myb1 = new SolidBrush(Color.Black);
			e.Graphics.FillEllipse(myb1, tx1 - radius / 2,ty1 - radius / 2, radius, radius);
			e.Graphics.FillEllipse(myb1, tx2 - radius / 2,ty2 - radius / 2, radius, radius);
		}

		/// <summary>
		/// Draws an X with half-size mode_movevalue on the reference point, then the reference
		/// prefix text.
		/// </summary>
		void printdrawref(PrintPageEventArgs e)
		{
			int ecx, ebx;
			ecx = refx;
			ebx = mode_movevalue;
			ecx -= ebx;
			x1 = ecx;
			ecx = refx;
			ebx = mode_movevalue;
			ecx += ebx;
			x2 = ecx;
			ecx = refy;
			ebx = mode_movevalue;
			ecx -= ebx;
			y1 = ecx;
			ecx = refy;
			ebx = mode_movevalue;
			ecx += ebx;
			y2 = ecx;
			// The first diagonal runs from (refx-m, refy-m) to (refx+m, refy+m); the second, drawn
			// below, runs from (refx-m, refy+m) to (refx+m, refy-m).
			printdrawline(x1, y1, x2, y2, 1, e);
			ecx = refx;
			ebx = mode_movevalue;
			ecx -= ebx;
			x1 = ecx;
			ecx = refx;
			ebx = mode_movevalue;
			ecx += ebx;
			x2 = ecx;
			ecx = refy;
			ebx = mode_movevalue;
			ecx += ebx;
			y1 = ecx;
			ecx = refy;
			ebx = mode_movevalue;
			ecx -= ebx;
			y2 = ecx;
			printdrawline(x1, y1, x2, y2, 1, e);
			thistextsize = globalrefsize;
			thistextwidth = globalrefwidth;
			textx = refx;
			texty = refy;
			orgtextx = refx;
			orgtexty = refy;
			tangle1 = 0;
			// Reads slot reftype*8 up to its 0xff, placing each char divsize(200) to the right of
			// the previous one.
			ecx = reftype;
			ecx = ecx * 8; //8chars per ref
			while (true)
			  {
				ebx = reftypes[ecx];
				if (ebx == 0xff) break;
				thistextflip = 0;
				printw1textchar(e, ebx, globalrefwidth);
				textx = (textx + divsize(200));
				ecx = ecx + 1;
			  }
			ebx = 123;
			printpinsax2dec(e, ebx, globalrefwidth);
		}

		/// <summary>
		/// Text record layout: words 0 and 1 are the position, bit 2048 of word 2 mirrors the text,
		/// word 3 is size, the low 2 bits of word 4 are the angle, word 5 is line width, and the
		/// chars start at word 6 and end with 0xff.
		/// </summary>
		void printdrawonetext(PrintPageEventArgs e, int ebx)
		{
			thistextflip = 0;
			if ((textdata[ebx + 2] & 2048) != 0) thistextflip = 1;
			textx = textdata[ebx + 0];
			texty = textdata[ebx + 1];
			orgtextx = textdata[ebx + 0];
			orgtexty = textdata[ebx + 1];
			// toriginx1/toriginy1 are the rotation origin that PRINTtextchar uses for every char
			// of this text.
			toriginx1 = textdata[ebx + 0];
			toriginy1 = textdata[ebx + 1];
			thistextwidth = textdata[ebx + 5];
			thistextsize = textdata[ebx + 3];
			tangle1 = textdata[ebx + 4] & 3;
			ebx = ebx + 6;			// pointer to the start of the actual text string
			while (true) 
			 {
				if (textdata[ebx]== 0xff) break;
				PRINTtextchar(e, textdata[ebx]);
				textx = (textx + divsize(200));
				ebx = ebx + 1;
			 }
		}

		/// <summary>
		/// Draws one char from the stroke font in textdata2. Each char has 32 words; each word
		/// packs x in its low byte and y in its high byte. Words are taken in pairs as the two ends
		/// of one line, and a low byte of 255 ends the char.
		/// </summary>
		void PRINTtextchar(PrintPageEventArgs e, int inputchar)
		{
			inputchar = inputchar - 32;				// range is now 0 - 95
			if(inputchar < 0 || inputchar > 96) return;
			// n and m are half of divsize(150) and divsize(200); x is shifted left by n and y down
			// by m relative to textx, texty.
			int n = 150;
			n = divsize(n);
			n /= 2;
			int m = 200;
			m = divsize(m);
			m /= 2;
			int i = inputchar * 32;					// 32 locations per entry
			int j, tx;
			while(((byte)textdata2[i])!= 255)
			  {
				j = textdata2[i] & 0xff;
				tx1 = (int)divsize(j);
				tx1 = (tx1 + textx);
				tx1 = (tx1 - n);
				orgx = toriginx1;		//should be set before call
				orgy = toriginy1;
				angle = tangle1;
				// The y from the high byte is negated, so larger font y values are drawn higher on
				// the page.
				ty1 = textdata2[i] / 0x100;
				ty1 = (-(int)divsize(ty1));
				ty1 = (ty1 + texty);
				ty1 = (ty1 + m);
				j = textdata2[i + 1] & 0xff;
				j = (int)divsize(j);
				j = (j + textx);
				j = (j - n);
				tx = j;
				j = textdata2[i + 1];
				j = j / 0x100;
				j = (int)divsize(j);
				j = -j;
				j = j + texty;
				j = (j + m);
				ty2 = j;
				tx2 = tx;
				// When flipped, both ends are mirrored about orgtextx before the rotation.
				if(thistextflip != 0)
				 {
					tx1 = tx1 - orgtextx;
					tx1 = -tx1;
					tx1 = tx1 + orgtextx;
					tx2 = tx2 - orgtextx;
					tx2 = -tx2;
					tx2 = tx2 + orgtextx;
				 }
				// Both ends are rotated by tangle1 about toriginx1, toriginy1.
				funcanglety1tx1();
				funcanglety2tx2();
				radius = 1;
			printdrawline(tx1, ty1, tx2, ty2, thistextwidth, e);
				i = i + 2;
			  }
		}

		/// <summary>
		/// Pad record layout: words 0 and 1 are the centre, bit 0x1000 of word 2 selects a
		/// rectangle, word 3 is the hole size (0 means no hole), and words 4 and 5 are the x and y
		/// size.
		/// </summary>
		void printdrawonepad(PrintPageEventArgs e, int ebx)
		{
		// find out if block on screen
			int x = padata[ebx];	//find out if on block
			int y = padata[ebx + 1];	
			// A pad is skipped when its centre lies outside the block, even if part of the pad is
			// inside.
			if (x < bstartx) return;	//if(on left border) return
			if (x > bendx) return;		//if(on right border) return
			if (y < bstarty) return;	//if(on bottom) return
			if (y > bendy) return;	//if(on top) return
			// The centre is made relative to the block start before scaling.
			x -= bstartx;
			y -= bstarty;
			int xs=padata[ebx + 4];
			int smx = printscalemx(xs);
			int pressflag = padata[ebx + 3];
				int savepressflag = pressflag;
			 pressflag = printscalemx(pressflag);
			int ys = padata[ebx + 5];
			int smy = printscalemy(ys);			

		x = printscalemx(x);
		y = printscalemy(y);

		if((padata[ebx + 2] & 0x1000) != 0)
		  {
			SolidBrush myb1 = new SolidBrush(Color.Black);
			e.Graphics.FillRectangle(myb1, new Rectangle(x-smx/2,y-smy/2,smx,smy));
		  }

		if((padata[ebx + 2] & 0x1000) == 0)
		 {

		// Other pads are drawn as a stadium: a line as thick as the short side, with a circle at
		// each end. Example: smx=40, smy=10 draws a line from x-15 to x+15 and circles of diameter
		// 10 at x-20 and x+10, covering x-20 to x+20.
		if(smx >= smy)
		  {
			// Equal sizes take this branch, and the two end circles then overlap to form an
			// essentially round pad.
			if(smx == smy) smx++;
			Pen mypen1 = new Pen(Color.Black);
			mypen1.Width = smy;
			e.Graphics.DrawLine(mypen1,
			x-(smx/2 - smy/2),
			y,
			 x+(smx/2 - smy/2),
			 y);
						mypen1.Dispose();
						SolidBrush myb1 = new SolidBrush(Color.Black);
						e.Graphics.FillEllipse(myb1, (x + smx/2 - smy), y - (smy / 2), smy, smy);
						SolidBrush myb11= new SolidBrush(Color.Black);
						e.Graphics.FillEllipse(myb11, x - smx/2, y - (smy / 2), smy, smy);
		  }
		else
		  {
			Pen mypen1 = new Pen(Color.Black);
			mypen1.Width = smx;
			e.Graphics.DrawLine(mypen1, x, y - (smy / 2 - smx / 2), x, y + (smy / 2 - smx / 2));
						mypen1.Dispose();
						SolidBrush myb1 = new SolidBrush(Color.Black);
						e.Graphics.FillEllipse(myb1, x - (smx / 2), (y + smy / 2 - smx), smx, smx);
						SolidBrush myb11 = new SolidBrush(Color.Black);
						e.Graphics.FillEllipse(myb11, x - (smx / 2), y - smy / 2, smx, smx);
		  }
		 }

				// A nonzero word 3 paints a white circle of that scaled diameter over the pad.
				if((savepressflag)!=0)
				 {
					SolidBrush myb1 = new SolidBrush(Color.White);
					e.Graphics.FillEllipse(myb1, x - (pressflag / 2), y - (pressflag / 2), pressflag, pressflag);
				 }

			
		}
	}
}

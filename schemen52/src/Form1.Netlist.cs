/*
 * Adds netlist export, net-name search, symbol disconnection, snapshot restore and registry path
 * loading to the main form. Track data in trackdata is a run of records starting at index 1. Each
 * record is a 16-word name, then 9-word entries up to a reset0 word, and 65535 ends the list.
 * netlist, addnetname, findnetname and disconnectsymbolclick all walk this layout. Entries whose
 * offset-3 word has the set8 bit are written to the netlist as references, and
 * disconnectsymbolclick clears that bit. readregistry fills drivestring, which netlist uses for
 * its starting folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
namespace schemen52
{
	public partial class Form1 : Form
	{
		static int com=96;
		/// <summary>
		/// Does nothing when the first word of symboldatam00 is 255. Otherwise it calls
		/// copymaintozero, loads the m00 snapshot into the working arrays, then moves m11 to m00,
		/// m22 to m11, m33 to m22 and m44 to m33. The m44 arrays are left as they were, so after
		/// one call m33 and m44 hold the same data.
		/// </summary>
		void copyzerotomainy()
		{
			if (symboldatam00[0]==255) return;
			copymaintozero();
			
			Array.Copy(symboldatam00,symboldata,symboldata.Length);
			Array.Copy(trackdatam00,trackdata,trackdata.Length);
			Array.Copy(textdatam00,textdata,textdata.Length);
			Array.Copy(slibrarym00,slibrary,slibrary.Length);
			
			
			Array.Copy(symboldatam11,symboldatam00,symboldata.Length);
			Array.Copy(trackdatam11,trackdatam00,trackdata.Length);
			Array.Copy(textdatam11,textdatam00,textdata.Length);
			Array.Copy(slibrarym11,slibrarym00,slibrary.Length);
			
			Array.Copy(symboldatam22,symboldatam11,symboldata.Length);
			Array.Copy(trackdatam22,trackdatam11,trackdata.Length);
			Array.Copy(textdatam22,textdatam11,textdata.Length);
			Array.Copy(slibrarym22,slibrarym11,slibrary.Length);

			Array.Copy(symboldatam33,symboldatam22,symboldata.Length);
			Array.Copy(trackdatam33,trackdatam22,trackdata.Length);
			Array.Copy(textdatam33,textdatam22,textdata.Length);
			Array.Copy(slibrarym33,slibrarym22,slibrary.Length);
			
			Array.Copy(symboldatam44,symboldatam33,symboldata.Length);
			Array.Copy(trackdatam44,trackdatam33,trackdata.Length);
			Array.Copy(textdatam44,textdatam33,textdata.Length);
			Array.Copy(slibrarym44,slibrarym33,slibrary.Length);
			
			
			
		}
		/// <summary>
		/// Both restore handlers set mode 3 and call changefunction0 after copying. Only then do
		/// they redraw, so the restored arrays are what gets shown.
		/// </summary>
		void controlzrestore()
		{
			copyzerotomain();
			mode=3;
			changefunction0();
			redraw();
		}
		void controlyrestore()
		{
			copyzerotomainy();
			mode=3;
			changefunction0();
			redraw();
		}
		
		/// <summary>
		/// Names not ending in .netlist reopen the save dialog.
		/// </summary>
		void netlist(object sender,EventArgs e)
		{
			if (trackdata[1]==65535) {MessageBox.Show("No tracks to make a netlist from.");return;}
		again:;	
		
		int i,j;
		string k,filetosave1;
			SaveFileDialog s = new SaveFileDialog();
			s.InitialDirectory = drivestring+@"pcbcad52\output\";
			s.Filter="Netlist files |*.netlist";
			if (Convert.ToString(s.ShowDialog())!="OK") return ;
			filetosave1=s.FileName;
			if(getfileextension(filetosave1)!=".netlist") goto again;
			// Copies trackdata up to and including the first 65535. addnetname zeroes the first
			// word of each record it has written in this copy, while the names stay intact in
			// trackdata.
			i=1;while(trackdata[i]!=65535)
			{
				ntrackdata[i]=trackdata[i];
				i++;
			}
			ntrackdata[i]=trackdata[i];
			 StreamWriter Fichier =new StreamWriter(filetosave1);
			i=1;while(ntrackdata[i]!=65535)
			{
				k="";
				// A zero first word marks a record whose name was already emitted, so records
				// sharing a name become a single signal.
				if (ntrackdata[i]==0) goto skipname;
				// The name is read from trackdata because the copy may already have its first word
				// zeroed.
				for(j=0;j<16;j++) k+=((char)trackdata[i+j]).ToString();
				if (ntrackdata[i]!=0) addnetname(k,i,Fichier);
						 skipname:;	i+=16;
						while (ntrackdata[i]!=reset0) i+=9;
						i++;
			}
			Fichier.Close();
			MessageBox.Show("Netlist file created:"+filetosave1);
		}
		/// <summary>
		/// Writes "*Signal* " and the name with its spaces dropped, followed by CRLF. It then scans
		/// every record in ntrackdata with the same 16-character name and zeroes its first word.
		/// For each of that record's entries flagged with set8, it writes a reference and a space.
		/// </summary>
		void addnetname(String netname1,int si,StreamWriter sw)
{
			String netname=netname1;
			int l,it,c,s2; 
			String st,s3;
sw.Write("*Signal* ");	
{
			for(l=0;l<16;l++) if(netname1[l]!=' ') sw.Write(netname1[l]);
				sw.Write('\r');
		sw.Write('\n');
				}
			it=1;while(ntrackdata[it]!=65535)
 			  {
				// The first matching record is the one netlist passed in, since its name words are
				// still intact at this point.
				s3="";for(l=0;l<16;l++) s3+=((char)ntrackdata[it+l]).ToString();
				
				if(s3!=netname1) goto notmatched;
				ntrackdata[it]=0;
				c=(it+16);
		next:;				if(ntrackdata[c]==reset0) goto notmatched;
						if((ntrackdata[c+3]&set8)!=0)
						{
						// The low byte of word 3 selects an 8-word slot in reftypes, and its
						// characters are written until a 255. For example, low byte 2 starts at
						// reftypes[16]. With word 4 equal to 3 and word 5 equal to 7, the output
						// is that prefix followed by "3.7 ".
						s2=ntrackdata[c+3]&255;
						s2*=8;
						while(reftypes[s2]!=255)
						{
							sw.Write((char)reftypes[s2]);
							s2++;
						}			
		
		st="";
					s2=ntrackdata[c+4];
					st=Convert.ToString(s2);
					for(l=0;l<st.Length;l++)  sw.Write(st[l]);
					sw.Write(".");					
			st=Convert.ToString(ntrackdata[c+5]);
			for(l=0;l<st.Length;l++)  sw.Write(st[l]);
			sw.Write(" ");
			}
						c+=9;
			goto next;
		notmatched:;			it+=16;
				while(ntrackdata[it]!=reset0) it+=9;
						it++;
			}
				sw.Write('\r');
		sw.Write('\n');
}
		/// <summary>
		/// Keeps schematicfname up to its last '.' and appends ext, so ext must carry its own dot.
		/// For example, "a.b.sch" with ".net" gives "a.b.net". A name with no dot leaves i at 0, so
		/// the whole name becomes ext.
		/// </summary>
		void ChangeFileExt(string ext)
		{
			int i=0;
			string k;
			k="";
			for (int j= 0; j<=(schematicfname.Length-1); j++)
			{
				if (schematicfname[j]=='.') i=j;
			}
			for (int j= 0; j<i; j++)
			{
				k+=schematicfname[j].ToString();
			}
			k+=ext;
			schematicfname=k;
		}
	/// <summary>
	/// Reads the selected symbol's type from offset 8 and its number from offset 7. It then clears
	/// the set8 bit on every track entry with the same type (low byte of word 3) and number (word
	/// 4). Those entries are then no longer written by addnetname.
	/// </summary>
	void disconnectsymbolclick(object sender,EventArgs e)
	{
		int i=	symbolmaxadd;
			int reftype=symboldata[i+8];
			int refnumber=symboldata[i+7];
		i=1;while(trackdata[i]!=65535)
			{
			i+=16;
			
while(trackdata[i]!=reset0)
{
			if((trackdata[i+3]&set8)!=0)
			{
				if((trackdata[i+3]&255)!=reftype) goto next2;
				if(trackdata[i+4]!=refnumber) goto next2;
				trackdata[i+3]=trackdata[i+3]&reset8 ;
			}
next2:;		i+=9;
}
i++;
			}
	}
	void findnetname(object sender,EventArgs e)
	{
		int i,j;
		String st1;
		String st2="";
		changefunction0();
		Form19 f= new Form19();
		f.textBox1.Text = "";
		f.textBox1.MaxLength = 16;
		f.textBox1.Focus();
		f.textBox1.SelectAll();
		// Blank names or names with spaces reshow the dialog. Names are capped at 16 characters to
		// match the record name field.
		again:;
		f.textBox1.Focus();
		f.textBox1.SelectAll();
		f.ShowDialog();
		if (f.DialogResult!=DialogResult.OK) return ;
		
		if (f.textBox1.Text.Length==0)
		{MessageBox.Show("Net name cant be blank.","Find netname");goto again;
		 }
		
		for (i=1;i<=(f.textBox1.Text.Length);i++)
		{if(f.textBox1.Text[i-1]==' ')
		{  MessageBox.Show("Net names cant have spaces in them.","Find netname");
			goto again;
		}
		}
		st2="";
		for (i=0;i<f.textBox1.Text.Length;i++)
		{
			st2+=f.textBox1.Text[i].ToString();
		}
		i=1;while(trackdata[i]!=65535)
		{
			st1="";
			// Spaces are skipped so the padded 16-word name can match the typed text. After the
			// loop, i points at the record's first entry.
			for(j=0;j<16;j++)
			{
				if ((ushort)trackdata[i]!=(byte)' ')
				st1+=((char)trackdata[i]).ToString();
				i++;
			}
			if (st1==st2)
			{
				trackmaxadd=i;
				mode=3;
				// The view centres on the first two words of that entry. If Form20 returns OK, the
				// search continues to the next match; any other result stops it.
				middlex=trackdata[i];
				middley=trackdata[i+1];
				unhatchtracks();
				hatchtrackmaxadd();
				zoom=3;
				redraw();
				Form20 f2= new Form20();
				f2.ShowDialog();
				if (f2.DialogResult!=DialogResult.OK)
				{
				  changefunction0();
				  return ;	
				}
			}
		while(trackdata[i]!=reset0) i+=9;
		i++;
		}
			MessageBox.Show("No more found.");  
	}
	/// <summary>
	/// Reads the "drive" value from HKLM SOFTWARE\pcbcad52 into drivestring, and from
	/// SOFTWARE\demo52 into demostring. Each key is tried in the 64-bit view first, then the 32-bit
	/// view, and a missing key gives an empty string. Any exception, including a missing value, is
	/// shown in a message box and leaves that field unchanged.
	/// </summary>
	void readregistry()
    {
        try
        {
            string registryvalue = string.Empty;
            // Check in the 64 bit vesrion if fails, then check the 32bit version.
            RegistryKey SubKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
              RegistryView.Registry64).OpenSubKey("SOFTWARE\\pcbcad52");
            if (SubKey != null)
            {
                registryvalue = SubKey.GetValue("drive").ToString();
                SubKey.Close();
            }
            else
            {
                registryvalue = string.Empty;
                SubKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                RegistryView.Registry32).OpenSubKey("SOFTWARE\\pcbcad52");
                if (SubKey != null)
                {
                    registryvalue = SubKey.GetValue("drive").ToString();
                    SubKey.Close();
                }
            }
            if (registryvalue == null)
            {
                MessageBox.Show("Cant read registry.");
            }
            drivestring=registryvalue;

        }

        catch (Exception err)
        {
            MessageBox.Show(Convert.ToString(err));
        }
        try
        {
            string registryvalue = string.Empty;
            // Check in the 64 bit vesrion if fails, then check the 32bit version.
            RegistryKey SubKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
              RegistryView.Registry64).OpenSubKey("SOFTWARE\\demo52");
            if (SubKey != null)
            {
                registryvalue = SubKey.GetValue("drive").ToString();
                SubKey.Close();
            }
            else
            {
                registryvalue = string.Empty;
                SubKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                RegistryView.Registry32).OpenSubKey("SOFTWARE\\demo52");
                if (SubKey != null)
                {
                    registryvalue = SubKey.GetValue("drive").ToString();
                    SubKey.Close();
                }
            }
            if (registryvalue == null)
            {
                MessageBox.Show("Cant read registry.");
            }
            demostring=registryvalue;

        }

        catch (Exception err)
        {
            MessageBox.Show(Convert.ToString(err));
        }
    }

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Double buffering is turned on so the repeated redraw calls paint without flicker.
		/// </summary>
		void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new SizeF(10F, 25F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(800, 450);
			this.DoubleBuffered = true;
			this.Name = "Form1";
			this.Text = "Form1";
			this.ResumeLayout(false);
		}
	
	}

}

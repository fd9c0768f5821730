/*
 * When the button is clicked, this copies each file in a fixed list to its paired destination.
 * Each source is read byte by byte into a shared buffer, then the destination is deleted,
 * recreated and filled from that buffer. A status line in the text box is updated before each
 * step. A missing source, or a failure to open, delete or write, shows a message and shuts the
 * application down. Once every pair is done, the window closes.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using get50;

namespace get50
   {
	  /// <summary>
	  /// Interaction logic for MainWindow.xaml
	  /// </summary>
	  public partial class MainWindow : Window
	     {
		    /// <summary>
		    /// Entries form source/destination pairs: pair n reads files[2n] and writes
		    /// files[2n+1], so pair 1 copies files[2] to files[3]; the final "last" pair only ends
		    /// the loop.
		    /// </summary>
		    string[]		files		=
		       {
		       "c:\\p52\\schemen52\\schemen52\\bin\\debug\\schemen52.exe", "c:\\pcbcad52\\schemen52.exe",
		       "c:\\p52\\britefen\\britefen\\bin\\debug\\britefen.exe", "c:\\pcbcad52\\britefen.exe", "c:\\p52\\schsymb52\\schsymb52\\bin\\debug\\schsymb52.exe",
		       "c:\\pcbcad52\\schsymb52.exe", "c:\\p52\\pcbsymb52\\pcbsymb52\\bin\\debug\\pcbsymb52.exe", "c:\\pcbcad52\\pcbsymb52.exe",
		       "c:\\p52\\translat52\\translat52\\bin\\debug\\translat52.exe", "c:\\pcbcad52\\translat52.exe", "c:\\p52\\integ52\\integ52\\bin\\debug\\integ52.exe",
		       "c:\\pcbcad52\\integ52.exe", "c:\\p52\\gerber52\\gerber52\\bin\\debug\\gerber52.exe", "c:\\pcbcad52\\gerber52.exe", "c:\\p52\\gv52\\gv52\\bin\\debug\\gv52.exe",
		       "c:\\pcbcad52\\gv52.exe", "c:\\p52\\plist52\\plist52\\bin\\debug\\plist52.exe", "c:\\pcbcad52\\plist52.exe",
		       "c:\\p52\\rean52\\rean52\\bin\\debug\\rean52.exe", "c:\\pcbcad52\\rean52.exe", "c:\\p52\\setup52\\setup52\\bin\\debug\\setup52.exe",
		       "c:\\pcbcad52\\setup52.exe", "c:\\p52\\pcbcad52\\pcbcad52\\bin\\debug\\pcbcad52.exe", "c:\\pcbcad52\\pcbcad52.exe", "C:\\p52\\xna\\project1\\bin\\debug\\net6.0-windows8.0\\xna.exe",
		       "c:\\pcbcad52\\xna.exe", "C:\\p52\\xna\\project1\\bin\\debug\\net6.0-windows8.0\\xna.deps.json", "c:\\pcbcad52\\xna.deps.json", "C:\\p52\\xna\\project1\\bin\\debug\\net6.0-windows8.0\\xna.dll",
		       "c:\\pcbcad52\\xna.dll", "C:\\p52\\xna\\project1\\bin\\debug\\net6.0-windows8.0\\xna.runtimeconfig.json", "c:\\pcbcad52\\xna.runtimeconfig.json", "last", "last"
		       };
		    /// <summary>
		    /// Reused for every pair, so each file's bytes fill indices 0 to length-1 and are
		    /// overwritten by the next file.
		    /// </summary>
		    byte[]			buffer		= new byte[10000000];
		    public MainWindow()
		       {
			          InitializeComponent();
		       }
		    /// <summary>
		    /// Pairs are handled strictly in order, and a failure stops the run, so pairs before it
		    /// stay copied and later ones are untouched.
		    /// </summary>
		    private void Button_Click(object sender, RoutedEventArgs e)
		       {
			          int			loop		= 1;

			          // Counts completed pairs and selects the next pair's indices.
			          int			past		= 0;
			          while(true)
			             {
				                string		filename	= files[past * 2];
				                string		filename1	= files[past * 2 + 1];
				                if(filename == "last")
				                   break;
				                if(File.Exists( filename ) == false)
				                   { System.Windows.Forms.MessageBox.Show( "File does not exist " + filename );
					                     System.Windows.Application.Current.Shutdown(); return; }
				                textBox1.Text = "Loading " + filename;
				                // The click handler runs on the UI thread, so pumping messages
				                // here lets the new status text be drawn before the copy
				                // continues.
				                System.Windows.Forms.Application.DoEvents();
				                FileStream		fs1			= new FileStream( filename, FileMode.Open );
				                fs1.Close();
				                BinaryReader	reader;
				                try
				                   { fs1      = new FileStream( filename, FileMode.Open, FileAccess.Read );
					                     reader	= new BinaryReader( fs1 ); }
				                catch(Exception x1)
				                   { System.Windows.Forms.MessageBox.Show( "Error opening file /n" + Convert.ToString( x1 ) );
					                     System.Windows.Application.Current.Shutdown(); return; }
				                // Taken before reading: the loop below reads exactly this many
				                // bytes, and the write loop reuses the same count.
				                long		length		= fs1.Length;
				                int			buflen		= 0;
				                for(loop = 1; loop <= length; loop++)
				                   { buffer[buflen]	= (byte)fs1.ReadByte();
					                     buflen++; }
				                fs1.Close();
				                textBox1.Text = "Deleting " + filename1;
				                System.Windows.Forms.Application.DoEvents();

				                // File.Delete does not throw for a file that is absent, so only a
				                // destination that exists but cannot be removed reaches the catch.
				                try
				                   { File.Delete( filename1 ); }
				                catch
				                   { System.Windows.Forms.MessageBox.Show( "Cant delete " + filename1 );
					                     System.Windows.Application.Current.Shutdown(); return; }
				                textBox1.Text = "Saving " + filename1;
				                System.Windows.Forms.Application.DoEvents();
				                // FileMode.Create makes the destination file or truncates it if it
				                // still exists.
				                FileStream		fs2			= new FileStream( filename1, FileMode.Create, FileAccess.Write );
				                BinaryWriter	writer		= new BinaryWriter( fs2 );
				                buflen		= 0;
				                for(loop = 1; loop <= length; loop++)
				                   {
					                     try
					                        { fs2.WriteByte( buffer[buflen] ); }
					                     catch
					                        { System.Windows.Forms.MessageBox.Show( "Cant write to " + filename1 );
						                          System.Windows.Application.Current.Shutdown(); return; }
					                     buflen++; }
				                fs2.Close();

				                past++; }
			          // Reached only after the "last" sentinel, meaning every pair was copied
			          // without a shutdown.
			          Close();
		       }
	     }
   }

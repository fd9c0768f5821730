/*
 * Holds the undo-history shift for the drawing data, the restore handlers that reload the data and
 * redraw, small trig and integer square-root helpers, and the reading of two "drive" settings from
 * the machine registry into drivestring and demostring. copyzerotomainy moves the m00 snapshot
 * arrays into the working track, pad, connection and text arrays, then moves each older snapshot
 * one level nearer. Both restore handlers share the same follow-up order: reload data, set mode 3,
 * call changefunction0, then redraw.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace pcbsymb52
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// All copies use the working arrays' lengths, so every snapshot array must be at least
        /// that long or Array.Copy throws. m44 is copied into m33 but is not itself replaced, so
        /// after one call m33 and m44 hold the same data.
        /// </summary>
        private void copyzerotomainy()
        {
            // Runs before the working arrays are overwritten below.
            copymaintozero();
            Array.Copy(trackdatam00, trackdata, trackdata.Length);
            Array.Copy(padatam00, padata, padata.Length);
            Array.Copy(condatam00, condata, condata.Length);
            Array.Copy(textdatam00, textdata, textdata.Length);
            //-------------------------
            Array.Copy(trackdatam11, trackdatam00, trackdata.Length);
            Array.Copy(padatam11, padatam00, padata.Length);
            Array.Copy(condatam11, condatam00, condata.Length);
            Array.Copy(textdatam11, textdatam00, textdata.Length);
            //-------------------------
            Array.Copy(trackdatam22, trackdatam11, trackdata.Length);
            Array.Copy(padatam22, padatam11, padata.Length);
            Array.Copy(condatam22, condatam11, condata.Length);
            Array.Copy(textdatam22, textdatam11, textdata.Length);
            //-------------------------
            Array.Copy(trackdatam33, trackdatam22, trackdata.Length);
            Array.Copy(padatam33, padatam22, padata.Length);
            Array.Copy(condatam33, condatam22, condata.Length);
            Array.Copy(textdatam33, textdatam22, textdata.Length);
            //-------------------------
            Array.Copy(trackdatam44, trackdatam33, trackdata.Length);
            Array.Copy(padatam44, padatam33, padata.Length);
            Array.Copy(condatam44, condatam33, condata.Length);
            Array.Copy(textdatam44, textdatam33, textdata.Length);
        }
        private void controlzrestore()
        {
            // The data is reloaded before redraw so the screen shows the restored arrays.
            copyzerotomain();
            mode = 3;
            changefunction0();
            redraw();
        }
        private  void controlyrestore()
        {
            copyzerotomainy();
            mode = 3;
            changefunction0();
            redraw();
        }
        private double sindx2(double angle)
        {
            // Converts angle by dividing by radians, then scales the sine to the range -255 to
            // 255. Example: if angle/radians is π/2, the result is 255.
            angle /= radians; double woof = Math.Sin(angle); woof *= 255; return woof;
        }
        private double cosdx2(double angle)
        {
            angle /= radians; double woof = Math.Cos(angle); woof *= 255; return woof;
        }
        private int sqrt(int ax)
        {
            // The int cast truncates, so sqrt(10) gives 3.
            double hh = (double)ax; double ii = Math.Sqrt(hh);
            return (int)ii;
        }
        private void readregistry()
        {
            // The two try blocks are independent, so a failure reading the first key still lets
            // the second key be read.
            try
            {
                string st = string.Empty;

                Microsoft.Win32.RegistryKey key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
                // The 64-bit view is tried first. If the key is missing there, the 32-bit view is
                // tried next. If neither has it, st stays empty and drivestring becomes an empty
                // string.
                key = key.OpenSubKey(@"SOFTWARE\pcbcad52");
                // If the RegKey wasn't found, try the other, 32-bit area in the registry
                if (key != null)
                {
                    // If the key exists but has no "drive" value, GetValue returns null and
                    // ToString throws. The catch then shows the exception, and drivestring keeps
                    // its previous value.
                    st = key.GetValue("drive").ToString();
                    key.Close();
                }
                else
                {
                    st = string.Empty;
                    key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                    key = key.OpenSubKey(@"SOFTWARE\pcbcad52");
                    // If the RegKey wasn't found, we give up
                    if (key != null)
                    {
                        st = key.GetValue("drive").ToString();
                        key.Close();
                    }
                }
                if ((object)st == null) MessageBox.Show("Cant read registry.");
                drivestring = st;
            }
            catch (System.Exception err)
            {
                System.Windows.Forms.MessageBox.Show(Convert.ToString(err));
            }

            try
            {
                string st = string.Empty;

                // Same lookup as above, for the demo52 key, storing into demostring.
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
                key = key.OpenSubKey(@"SOFTWARE\demo52");
                // If the RegKey wasn't found, try the other, 32-bit area in the registry
                if (key != null)
                {
                    st = key.GetValue("drive").ToString();
                    key.Close();
                }
                else
                {
                    st = string.Empty;
                    key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                    key = key.OpenSubKey(@"SOFTWARE\demo52");
                    // If the RegKey wasn't found, we give up
                    if (key != null)
                    {
                        st = key.GetValue("drive").ToString();
                        key.Close();
                    }
                }
                if ((object)st == null) MessageBox.Show("Cant read registry.");
                demostring = st;
            }
            catch (System.Exception err)
            {
                System.Windows.Forms.MessageBox.Show(Convert.ToString(err));
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit dispose, not from the finalizer path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// DoubleBuffered is set so repeated redraw calls paint off-screen first.
        /// </summary>
        private void InitializeComponent()
        {
                this.SuspendLayout();
                // 
                // Form1
                // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.ClientSize = new System.Drawing.Size(800, 450);
                this.DoubleBuffered = true;
            this.Name = "Form1";
            this.Text = "Form1";
            this.ResumeLayout(false);

        }

        #endregion
    }
}

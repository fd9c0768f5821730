/*
 * Handles the main form's file and setup menu commands, and walks the flat int arrays that hold a
 * drawing: tlibrary and slibrary for library entries, and symboldata, trackdata and textdata for
 * the drawing itself. Records in these arrays sit back to back and are found by scanning for
 * marker words: 255 ends a string, reset0 ends a group of points, 65535 ends a section or a whole
 * array, and a per-block word such as 65534 or reset1 says whether another block of the same entry
 * follows. Load, save and new call commonload, commonsave and clearlot, then reset the view
 * through shared fields such as zoom and schematicfname. Merging reads a .sch file twice, first
 * only to check that each section fits within 750000 words, then to append the sections and
 * renumber clashing symbol references and net names. Updating symbols finds each drawing symbol in
 * the .slb files, swaps its slibrary entry for the library's version, and copies fresh reference
 * types back into symboldata.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Imaging;

namespace schemen52
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Searches tlibrary for an entry whose name equals schemnamebuff. Returns 1 on a match and
        /// 0 once the 65535 end word is reached. Entries start at index 1 and are stepped with
        /// tfulldioverschem. Each name is stored one character per word from offset 8 of its entry
        /// and ends at a 255 word.
        /// </summary>
        int tschem_name_existq()
        {
            int di, ret;
            string cp;
            int i;

            di = 1;
            while (true)
            {
                if (tlibrary[di] == 65535)
                {
                    ret = 0;
                    break;
                }
                // Set before the compare, so after a return of 1 lastschemdi2 is the start of the
                // matching entry; after a return of 0 it holds the last entry checked, or is
                // unchanged if the library was empty.
                lastschemdi2 = di;
                i = di + 8;
                cp = "";

                while (tlibrary[i] != 255)
                {
                    cp += ((char)tlibrary[i]).ToString();
                    i++;
                }
                if (schemnamebuff == cp)
                {
                    ret = 1;
                    break;
                }
                di = tfulldioverschem(di);
            }
            return ret;
        }

        /// <summary>
        /// Opens a file dialog on the pcbcad52 folder under drivestring, listing .slb files, then
        /// gives focus back to the form; the chosen name is not read by this method.
        /// </summary>
        void librariesclick(Object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.InitialDirectory = drivestring + "pcbcad52\\";
            openFileDialog1.Filter = "Library files |*.slb";
            openFileDialog1.ShowDialog();
            this.Focus();
        }

        /// <summary>
        /// Same browsing dialog as librariesclick, filtered to .sch files; the chosen name is not
        /// read here.
        /// </summary>
        void filedirclick(Object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.InitialDirectory = drivestring + "pcbcad52\\";
            openFileDialog1.Filter = "Schematic files |*.sch";
            openFileDialog1.ShowDialog();
            this.Focus();
        }

        void fileloadclick(Object sender, EventArgs e)
        {
            changefunction0();
            // A systemempty() result of 0 makes Form8 appear first, and a dr of 0 from it abandons
            // the load without opening any file dialog.
            if (systemempty() == 0)
            {
                Form8 form8 = new Form8();
                form8.ShowDialog();
                if (form8.dr == 0)
                    goto skip_load;
            }

            while (true)
            {
                OpenFileDialog openFileDialog1;
                openFileDialog1 = new OpenFileDialog();
                openFileDialog1.InitialDirectory = drivestring + "pcbcad52\\";
                openFileDialog1.Filter = "Schematic files |*.sch";
                // The DialogResult is compared by its enum name, so only Cancel leaves the loop;
                // any other result goes on to read FileName.
                if (Convert.ToString(openFileDialog1.ShowDialog()) == "Cancel")
                    goto skip_load;
                // Process input if the user clicked OK.
                schematicfname = openFileDialog1.FileName;

                // A name without a .sch extension reopens the dialog instead of loading.
                if (getfileextension(schematicfname) != ".sch")
                    continue;

                // After commonload the view is reset to zoom 7 with both centre coordinates at
                // MIDDLELIMIT before adjustzoom runs, so a loaded drawing never opens at the
                // previous view.
                commonload();
                resetcontrolz();
                zoom = 7;
                middlex = MIDDLELIMIT;
                middley = MIDDLELIMIT;
                adjustzoom();
                break;
            }
        // Reached on cancel as well as after a load, so the redraw and kpreviousfileadd run in
        // both cases; kpreviousfileadd then gets whatever schematicfname already held.
        skip_load:;
            redraw();
            this.Focus();
            kpreviousfileadd(schematicfname);
        }

        /// <summary>
        /// Writes the drawing with commonsave, then runs savedeflt, and records schematicfname in
        /// the recent-file list.
        /// </summary>
        void filesaveclick(Object sender, EventArgs e)
        {
            changefunction0();
            commonsave();
            savedeflt();
            this.Focus();
            kpreviousfileadd(schematicfname);
        }

        void filenewclick(Object sender, EventArgs e)
        {
            changefunction0();
            // Only a drawing for which systemempty() is not 1 asks Form4 for confirmation; a dr of
            // 0 keeps everything, otherwise clearlot and resetcontrolz clear it. Zoom 3 and the
            // redraw apply on every path, including a refusal.
            if (systemempty() != 1)
            {
                Form4 form4 = new Form4();
                form4.ShowDialog();
                if (form4.dr == 0)
                    goto skip_new1;
                clearlot();
                resetcontrolz();
            }
        skip_new1:;
            zoom = 3;
            redraw();
        }

        /// <summary>
        /// Returns the tlibrary index just past one whole entry starting at di, taking in every
        /// block of that entry. A block is 8 header words, a 255-terminated name, then six sections
        /// that each end at a 65535 word, then one marker word. For example, a one-block entry
        /// whose marker word sits at index 200 and is not reset1 gives 201.
        /// </summary>
        int tfulldioverschem(int di)
        {
        loop1:
            di += 8; di = tlibrarypast255(di);
            // First section: groups of 4-word records, each group closed by a reset0 word, until a
            // 65535 word.
            while (tlibrary[di] != 65535)
            {
                while (tlibrary[di] != reset0)
                    di += 4;
                di++;
            }
            di++;
            // Second section: each record is 6 words plus a 255-terminated string.
            while (tlibrary[di] != 65535)
            {
                di += 6; di = tlibrarypast255(di);
            }
            di++;
            // Third section: fixed 6-word records.
            while (tlibrary[di] != 65535)
                di += 6;
            di++;
            // Fourth section: each record is 10 words plus a 255-terminated string.
            while (tlibrary[di] != 65535)
            {
                di += 10; di = tlibrarypast255(di);
            }
            di++;
            // Fifth section holds single words; sixth holds 3-word records.
            while (tlibrary[di] != 65535)
                di++;
            di++;
            while (tlibrary[di] != 65535)
                di += 3;
            // The first increment passes the sixth terminator and the second passes the marker
            // word. The test reads that marker at di - 1, and a value of reset1 loops back to skip
            // another block of the same entry.
            di++;
            di++;
            /* next to test for database or sub-database */
            if (tlibrary[di - 1] == reset1)
                goto loop1; /* it is a database */
            return di;
        }

        /// <summary>
        /// Returns the index just after the first 255 word at or after di; for example, di = 20
        /// with the 255 at 22 gives 23. Only 255 stops the scan, so a string without it runs on
        /// into later data.
        /// </summary>
        int tlibrarypast255(int di)
        {
            while (tlibrary[di] != 255)
                di++;
            di++;
            return di;
        }

        /// <summary>
        /// Skips exactly one block of a tlibrary entry, with the same layout as tfulldioverschem
        /// but no marker test. The result is one past the marker word, so callers read
        /// tlibrary[result - 1]; allsymbolupdateclick stops at 65534 there.
        /// </summary>
        int tdioversubschem(int di)
        {
            di += 8;
            di = tlibrarypast255(di);
            while (tlibrary[di] != 65535)
            {
                while (tlibrary[di] != reset0)
                    di += 4;
                di++;
            }
            di++;
            while (tlibrary[di] != 65535)
            {
                di += 6; di = tlibrarypast255(di);
            }
            di++;
            while (tlibrary[di] != 65535)
                di += 6;
            di++;
            while (tlibrary[di] != 65535)
            {
                di += 10; di = tlibrarypast255(di);
            } di++;
            while (tlibrary[di] != 65535)
                di++;
            di++;
            while (tlibrary[di] != 65535)
                di += 3;
            di++;
            di++;
            return di;
        }

        /// <summary>
        /// Steps over slibrary track records with scandrawsymboltrack until a 65535 word, and
        /// returns the index after that terminator.
        /// </summary>
        int scandrawsymboltracks(int di)
        {
            while (slibrary[di] != 65535)
                di = scandrawsymboltrack(di);
            di++;
            return di;
        }

        /// <summary>
        /// Steps over slibrary text records of 6 words plus a 255-terminated string, and returns
        /// the index after the 65535 that ends the list.
        /// </summary>
        int scandrawsymboltext(int di)
        {
            while (true)
            {
                if (slibrary[di] == 65535)
                    break;
                di += 6;
                while ((slibrary[di++] != 255)) ;
            }
            di++;
            return di;
        }


        /// <summary>
        /// Returns 1 if any track point in trackdata lies at (tx1, ty1) with the set8 bit set in
        /// its fourth word, else 0. Each track is a 16-word header followed by 9-word point records
        /// closed by reset0; a 65535 in place of a header ends the array. The test needs both
        /// coordinates equal and the flag bit, so an unflagged point at the same place does not
        /// count.
        /// </summary>
        int scancheck(int tx1, int ty1)
        {
            int i;
            int retn;

            i = 1;
            while (true)
            {
                if (trackdata[i] == 65535)
                    break;
                i += 16;
                while (true)
                {
                    if (trackdata[i] == reset0)
                        break;
                    if (trackdata[i] == tx1 && trackdata[i + 1] == ty1 && (trackdata[i + 3] & set8) != 0)
                        goto skip_scan1;
                    i += 9;
                }
                i++;
            }
            retn = 0;
            goto skip_scan2;
        skip_scan1: retn = 1;
        skip_scan2: return retn;
        }

        /// <summary>
        /// Skips one track record: 4 fixed words, then 4-word steps until a reset0 word, returning
        /// one past it. The reset0 test first happens 8 words in; for example, di = 10 checks index
        /// 18 and, if that is reset0, returns 19.
        /// </summary>
        int scandrawsymboltrack(int di)
        {
            di += 4;
        loop1:
            di += 4;
            if (slibrary[di] != reset0)
                goto loop1;
            di++;
            return di;
        }

        void drawrubber(PaintEventArgs e)
        {
            rrbx1 = rbx1;
            rrby1 = rby1;
            rrbx2 = rbx2;
            rrby2 = rby2;
            rrbx3 = rbx3;
            rrby3 = rby3;
            // 65535 marks a point not yet placed; the live cursor at rubbertracksx/rubbertracksy
            // stands in for it.
            if (rrbx2 == 65535)
            {
                rrbx2 = rubbertracksx;
                rrby2 = rubbertracksy;
            }
            if (rrbx3 == 65535)
            {
                rrbx3 = rubbertracksx;
                rrby3 = rubbertracksy;
            }
            // A third x of 0 means a two-point band. anglefix may supply a bend at fixx1/fixy1,
            // drawn as two silver segments; fixx1 == 0 means a straight line.
            if (rrbx3 == 0)
            {
                setflipcoords(rrbx1, rrby1, rrbx2, rrby2);
                anglefix();
                if (fixx1 == 0)
                    drawline(rrbx1, rrby1, rrbx2, rrby2, 1, Brushes.Silver, e);
                else
                {
                    drawline(rrbx1, rrby1, fixx1, fixy1, 1, Brushes.Silver, e);
                    drawline(fixx1, fixy1, rrbx2, rrby2, 1, Brushes.Silver, e);
                }
                goto skip_sq1;
            }
            setflipcoords(rrbx1, rrby1, rrbx2, rrby2);
            anglefix();
            if (fixx1 == 0)
                drawline(rrbx1, rrby1, rrbx2, rrby2, 1, Brushes.Silver, e);
            else
            {
                drawline(rrbx1, rrby1, fixx1, fixy1, 1, Brushes.Silver, e);
                drawline(fixx1, fixy1, rrbx2, rrby2, 1, Brushes.Silver, e);
            }
            // With three points the same first leg is drawn, plus a straight leg from the second
            // point to the third.
            drawline(rrbx2, rrby2, rrbx3, rrby3, 1, Brushes.Silver, e);
        skip_sq1: return;
        }

        /// <summary>
        /// Merges another .sch file into the current drawing. The file holds six sections in a
        /// fixed order, each a 32-bit word count followed by that many 16-bit words: symboldata,
        /// trackdata, an ignored section, textdata, another ignored section, slibrary. A first pass
        /// only checks that room remains; a second reopens the file and appends the four kept
        /// sections. Clashing symbol references and net names are then renumbered, duplicate
        /// symbols removed and tracks lined up.
        /// </summary>
        void filemergeclick(Object sender, EventArgs e)
        {
            changefunction0();
            while (true)
            {
                OpenFileDialog openFileDialog1;
                openFileDialog1 = new OpenFileDialog();
                openFileDialog1.InitialDirectory = drivestring + "pcbcad52\\";
                openFileDialog1.Filter = "Schematic files |*.sch";
                if (Convert.ToString(openFileDialog1.ShowDialog()) == "Cancel")
                    goto skip_merge1;
                schematicfname = openFileDialog1.FileName;
                if (getfileextension(schematicfname) != ".sch")
                    continue;
                break;
            }
            // copymaintozero runs before any array is changed and before the room checks, so it
            // happens even when a check then aborts the merge.
            copymaintozero();
            System.IO.FileStream fileStream = new System.IO.FileStream(schematicfname, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.BinaryReader reader = new System.IO.BinaryReader(fileStream);
            ushort data;
            int temp, tempstore2;

            // Each count is two 16-bit words, low then high; ReadInt16 is recast to ushort so
            // that, for example, -1 becomes 65535. Low 16 and high 1 give 16 + 65536 = 65552
            // words.
            data = (ushort)reader.ReadInt16();
            temp = (int)data;
            data = (ushort)reader.ReadInt16();
            temp += (int)data * 65536;
            tempstore2 = 1;
            // Finds the end of the existing symbols, adds one for the terminator and then the
            // incoming count; above 750000 the merge stops before anything is written.
            while (symboldata[tempstore2] != 65535)
                tempstore2 = fulldioversymbol(tempstore2);
            tempstore2++;/* allow for terminator 65535 */
            tempstore2 += temp;
            if (tempstore2 > 750000)
            {
                MessageBox.Show("No room to merge symbol.", "Merge");
                fileStream.Close();
                goto skip_merge1;
            }
            // The first pass reads past the section's words only to reach the next count.
            while (temp != 0)
            {
                data = (ushort)reader.ReadInt16();
                temp--;
            }
            data = (ushort)reader.ReadInt16(); temp = (int)data;
            data = (ushort)reader.ReadInt16();
            temp += (int)data * 65536;
            tempstore2 = 1;
            while (trackdata[tempstore2] != 65535)
                tempstore2++;
            tempstore2++;/* allow for terminator 65535 */
            tempstore2 += temp;
            if (tempstore2 > 750000)
            {
                MessageBox.Show("No room to merge track.", "Merge");
                fileStream.Close();
                goto skip_merge1;
            }
            while (temp != 0)
            {
                data = (ushort)reader.ReadInt16();
                temp--;
            }
            // The third section is read past in both passes and never checked or copied.
            data = (ushort)reader.ReadInt16(); temp = (int)data;
            data = (ushort)reader.ReadInt16();
            temp += (int)data * 65536;
            while (temp != 0)
            {
                data = (ushort)reader.ReadInt16();
                temp--;
            }
            data = (ushort)reader.ReadInt16(); temp = (int)data;
            data = (ushort)reader.ReadInt16();
            temp += (int)data * 65536;
            tempstore2 = 1;
            while (textdata[tempstore2] != 65535)
            {
                tempstore2 += 6;
                tempstore2 = textdatapast255(tempstore2);
            }
            tempstore2 += 2; /* cover terminators both places */
            tempstore2 += temp;
            if (tempstore2 > 750000)
            {
                MessageBox.Show("No room to merge text.", "Merge");
                fileStream.Close();
                goto skip_merge1;
            }
            while (temp != 0)
            {
                data = (ushort)reader.ReadInt16();
                temp--;
            }

            // The fifth section is skipped the same way.
            data = (ushort)reader.ReadInt16(); temp = (int)data;
            data = (ushort)reader.ReadInt16();
            temp += (int)data * 65536;
            while (temp != 0)
            {
                data = (ushort)reader.ReadInt16();
                temp--;
            }
            data = (ushort)reader.ReadInt16(); temp = (int)data;
            data = (ushort)reader.ReadInt16();
            temp += (int)data * 65536;
            tempstore2 = 1;
            // The library check walks slibrary with fulldioverschem, the counterpart of
            // tfulldioverschem for that array.
            while (slibrary[tempstore2] != 65535)
                tempstore2 = fulldioverschem(tempstore2);
            tempstore2++;
            tempstore2 += temp;
            if (tempstore2 > 750000)
            {
                MessageBox.Show("No room to merge library.", "Merge");
                fileStream.Close();
                goto skip_merge1;
            }
            while (temp != 0)
            {
                data = (ushort)reader.ReadInt16();
                temp--;
            }
            fileStream.Close();



            // Second pass: a fresh reader starts again at the first count and copies words into
            // the arrays.
            System.IO.FileStream fileStream2 = new System.IO.FileStream(schematicfname, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.BinaryReader reader2 = new System.IO.BinaryReader(fileStream2);

            tempstore2 = 1;
            while (symboldata[tempstore2] != 65535)
                tempstore2 = fulldioversymbol(tempstore2);
            // mergesymboladdress records where the merged symbols begin; the copy starts on the
            // old 65535 terminator, and later scans from here rely on the copied words ending in
            // their own 65535.
            mergesymboladdress = tempstore2;
            data = (ushort)reader2.ReadInt16(); temp = (int)data;
            data = (ushort)reader2.ReadInt16();
            temp += (int)data * 65536;
            while (temp != 0)
            {
                data = (ushort)reader2.ReadInt16();
                symboldata[tempstore2] = (int)data;
                tempstore2++;
                temp--;
            }

            tempstore2 = 1;
            while (trackdata[tempstore2] != 65535)
                tempstore2++;
            // Tracks are appended the same way, with mergetrackaddress marking the first merged
            // word.
            mergetrackaddress = tempstore2;
            data = (ushort)reader2.ReadInt16(); temp = (int)data;
            data = (ushort)reader2.ReadInt16();
            temp += (int)data * 65536;
            while (temp != 0)
            {
                data = (ushort)reader2.ReadInt16();
                trackdata[tempstore2] = (int)data;
                tempstore2++;
                temp--;
            }

            data = (ushort)reader2.ReadInt16(); temp = (int)data;
            data = (ushort)reader2.ReadInt16();
            temp += (int)data * 65536;
            while (temp != 0)
            {
                data = (ushort)reader2.ReadInt16();
                temp--;
            }

            data = (ushort)reader2.ReadInt16(); temp = (int)data;
            data = (ushort)reader2.ReadInt16();
            temp += (int)data * 65536;



            // Text is appended at the end found by stepping 6 words plus a 255-terminated string
            // per record.
            tempstore2 = 1;
            while (textdata[tempstore2] != 65535)
            {
                tempstore2 += 6;
                tempstore2 = textdatapast255(tempstore2);
            }
            while (temp != 0)
            {
                data = (ushort)reader2.ReadInt16();
                textdata[tempstore2] = (int)data;
                tempstore2++;
                temp--;
            }

            data = (ushort)reader2.ReadInt16();
            temp = (int)data;
            data = (ushort)reader2.ReadInt16();
            temp += (int)data * 65536;
            while (temp != 0)
            {
                data = (ushort)reader2.ReadInt16();
                temp--;
            }

            data = (ushort)reader2.ReadInt16();
            temp = (int)data;
            data = (ushort)reader2.ReadInt16();
            temp += (int)data * 65536;
            tempstore2 = 1;
            while (slibrary[tempstore2] != 65535)
                tempstore2 = fulldioverschem(tempstore2);
            while (temp != 0)
            {
                data = (ushort)reader2.ReadInt16();
                slibrary[tempstore2] = (int)data;
                tempstore2++;
                temp--;
            }

            fileStream2.Close();

            /* in the merge symboldata, fix the databased symbol reference numbers  */
            /* so there is no duplication against the main symboldata */

            int tempstore, symj, symi, symreference, tsym;

            // For every pair of an original symbol and a merged symbol with the same reference
            // number (offset 7) and type (offset 8), the merged one gets a new number from
            // GETUNIQUESYMBOLREFDX. redotrackref is given the old and new values, and then every
            // block of the merged symbol is relabelled.
            for (tempstore2 = 1; tempstore2 != mergesymboladdress; tempstore2 = fulldioversymbol(tempstore2))
            {
                for (tempstore = mergesymboladdress; symboldata[tempstore] != 65535; tempstore = fulldioversymbol(tempstore))
                {
                    if (symboldata[tempstore2 + 7] != symboldata[tempstore + 7])
                        continue; /* different reference */
                    if (symboldata[tempstore2 + 8] != symboldata[tempstore + 8])
                        continue; /* different type */
                    symreference = GETUNIQUESYMBOLREFDX(symboldata[tempstore2 + 8]);
                    symj = symboldata[tempstore2 + 8];
                    symi = symboldata[tempstore2 + 7];
                    redotrackref(symi, symj, symreference); /* text and track references */
                    symboldata[tempstore + 7] = symreference; /* database symbol reference */
                    tsym = tempstore; /* redo subsymbols */
                // dioversubsymbol returns the index past one block; until the word before it is
                // 65534 there is another block, whose reference number at offset 7 is overwritten
                // too.
                label_sym:
                    tsym = dioversubsymbol(tsym);
                    if (symboldata[tsym - 1] != 65534)
                    {
                        symboldata[tsym + 7] = symreference;
                        goto label_sym;
                    }
                }
            }

            /* now for ratsnest */
            /* in the merge trackdata, fix the eq0 eq0 merge names */
            /* so there is no duplication against the main tracks */

            int[] tempt;
            int[] tempt2;
            tempt = new int[16];
            tempt2 = new int[16];
            // Net names: a track header qualifies when its first three words are 78, 69 and 84 and
            // c0_9q accepts each of the next 13, 16 words in all. Each qualifying original track
            // is compared with each qualifying merged track, and a full 16-word match gives the
            // merged one a new name from getnextnetname.
            for (tempstore2 = 1; tempstore2 != mergetrackaddress; )
            {
                if (trackdata[tempstore2] != 78)
                    goto skip_merge6;
                if (trackdata[tempstore2 + 1] != 69)
                    goto skip_merge6;
                if (trackdata[tempstore2 + 2] != 84)
                    goto skip_merge6;
                for (temp = 1; temp <= 13; temp++)
                {
                    if (c0_9q(trackdata[tempstore2 + 3 + temp - 1]) == 0)
                        goto skip_merge6;
                }
                for (tempstore = mergetrackaddress; trackdata[tempstore] != 65535; )
                {
                    if (trackdata[tempstore] != 78)
                        goto skip_merge3;
                    if (trackdata[tempstore + 1] != 69)
                        goto skip_merge3;
                    if (trackdata[tempstore + 2] != 84)
                        goto skip_merge3;
                    for (temp = 1; temp <= 13;)
                    {
                        if (c0_9q(trackdata[tempstore + temp + 3 - 1]) == 0)
                            goto skip_merge3;
                        temp++;
                    }
                    // The merged name is saved in tempt before being overwritten, because
                    // fixmultiple needs the old name to find the other copies.
                    symj = tempstore;
                    for (temp = 1; temp <= 16; temp++)
                    {
                        tempt[temp - 1] = trackdata[symj];
                        symj++;
                    }
                    symj = tempstore2;
                    symi = tempstore;
                    for (temp = 1; temp <= 16; temp++)
                    {
                        if (trackdata[symj] != trackdata[symi])
                            goto skip_merge3;
                        symj++;
                        symi++;
                    }
                    /* decide on replacement merge name */
                    getnextnetname();
                    /* write over the fixed track name */
                    symi = tempstore;
                    for (temp = 1; temp <= 16; temp++)
                    {
                        trackdata[symi] = netnamenumber[temp - 1];
                        tempt2[temp - 1] = netnamenumber[temp - 1];
                        symi++;
                    }
                    /* replacement of the trackname throughout the schematic */
                    fixmultiple(tempt, tempt2, tempstore);
                // Moves to the next track: past the 16-word header, then 9 words at a time to the
                // reset0 that closes its points.
                skip_merge3:; /* to next trackdata look */
                    tempstore += 16;
                    while (trackdata[tempstore] != reset0)
                        tempstore += 9;
                    tempstore++;
                }
            skip_merge6:
                tempstore2 += 16;
                while (trackdata[tempstore2] != reset0)
                    tempstore2 += 9;
                tempstore2++;
            }
            /* deal with symboldata, removing any references that are the same */
            removedoublesymbols();
            lineuptracks();
        // Every exit, including cancel and a failed room check, arrives here; schematicfname is
        // cleared so the result of a merge carries no file name.
        skip_merge1: adjustzoom();
            schematicfname = "";
            redraw();
            this.Focus();
        }

        /// <summary>
        /// Starting at the track after the one at di, replaces every 16-word header equal to
        /// oldname with newname, up to the 65535 end of trackdata. Tracks are stepped by skipping
        /// 16 header words and then single words up to reset0.
        /// </summary>
        void fixmultiple(int[] oldname, int[] newname, int di)
        {
            int j, k;

            di += 16;
            while (trackdata[di] != reset0)
                di++;
            di++;
            while (trackdata[di] != 65535)
            {
                k = di;
                for (j = 1; j <= 16; j++)
                {
                    if (trackdata[k] != oldname[j - 1])
                        goto skip_f1;
                    k++;
                }
                k = di;
                for (j = 1; j <= 16; j++)
                {
                    trackdata[k] = newname[j - 1];
                    k++;
                }
            skip_f1: di += 16;
                while (trackdata[di] != reset0)
                    di++;
                di++;
            }
        }

        /// <summary>
        /// Rounds the x and y words at offsets 0 and 1 of every symbol block with aligngrid, then
        /// lines tracks up and redraws.
        /// </summary>
        void aligngridclick(Object sender, EventArgs e)
        {
            changefunction0();
            int i;

            /* align symboldata x,y */
            i = 1;
            while (symboldata[i] != 65535)
            {
            label_ag:
                symboldata[i] = aligngrid(symboldata[i]);
                symboldata[i + 1] = aligngrid(symboldata[i + 1]);
                // A block is 12 fixed words, two 255-terminated strings and a marker word; a
                // marker other than reset0 sends the loop back to align the next block of the same
                // symbol.
                i += 12;
                i = symboldatapast255(i);
                i = symboldatapast255(i);
                i++;
                if (symboldata[i - 1] != reset0)
                    goto label_ag;
            }
            lineuptracks();
            redraw();
        }


        /// <summary>
        /// Copies screen pixels into a bitmap the size of the form and saves it as a JPEG. The copy
        /// starts at the top-left of the first screen in Screen.AllScreens, not at the form's
        /// position, and drawing beyond the bitmap is clipped, so the image is a form-sized area
        /// from that corner.
        /// </summary>
        void screencapture(Object sender, EventArgs e)
        {
            try
            {
                Bitmap bitmap = new Bitmap(this.Width, this.Height, PixelFormat.Format32bppArgb);
                Rectangle boundsRect = Screen.AllScreens[0].Bounds;
                Graphics gfxScreenshot = Graphics.FromImage(bitmap);
                gfxScreenshot.CopyFromScreen(boundsRect.Left, boundsRect.Top, 0, 0, boundsRect.Size);
            // The save dialog is reshown until a .jpg name is chosen; any result other than OK
            // ends the method without saving.
            again1:
                string fname = "";
                SaveFileDialog saveFileDialog1;
                saveFileDialog1 = new SaveFileDialog();
                saveFileDialog1.InitialDirectory = drivestring + "pcbcad52\\";
                saveFileDialog1.Filter = "JPG files |*.jpg";
                saveFileDialog1.FileName = "";
                if (Convert.ToString(saveFileDialog1.ShowDialog()) != "OK") return;
                fname = saveFileDialog1.FileName;
                if (getfileextension(fname) != ".jpg")
                    goto again1;
                fname = fname.ToUpper();
                string cp;
                int i;
                cp = "";
                // Keeps only the text after the last ':' or '\\', upper-cased, and compares it
                // with the PCB.BMP name.
                for (i = 1; i <= fname.Length; i++)
                {
                    if (fname[i - 1] == ':' || fname[i - 1] == '\\')
                        cp = "";
                    else
                        cp += fname[i - 1].ToString();
                }
                if (cp == "PCB.BMP")
                {
                    MessageBox.Show("PCB.BMP is a system file, choose another name");
                    goto again1;
                }
                try
                {
                    // FileMode.Create overwrites an existing file. The original FileName is used
                    // here, not the upper-cased copy.
                    using (FileStream fs = new FileStream(saveFileDialog1.FileName, FileMode.Create)) bitmap.Save(fs, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
                catch (Exception er)
                {
                    MessageBox.Show("Save error. " + Convert.ToString(er));
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }


        /// <summary>
        /// Truncates to a multiple of 100 by integer division, which rounds toward zero: 1234 gives
        /// 1200, 99 gives 0 and -150 gives -100.
        /// </summary>
        int aligngrid(int sim)
        {
            sim = sim / 100 * 100;
            return sim;
        }

        /// <summary>
        /// Only sets mode_relativeorigin and the prompt; the origin itself is set on the next left
        /// click, handled elsewhere.
        /// </summary>
        void relorgclick(Object sender, EventArgs e)
        {
            changefunction0();
            mode = mode_relativeorigin;
            statusbar1str = "Move cursor to position for origin then press left mouse button.";
            sb1update();
        }

        /// <summary>
        /// abs_rel 1 chooses absolute coordinates; relcoordsclick sets 0.
        /// </summary>
        void abscoordsclick(Object sender, EventArgs e)
        {
            abs_rel = 1;
        }

        void relcoordsclick(Object sender, EventArgs e)
        {
            abs_rel = 0;
        }

        void impmetclick(Object sender, EventArgs e)
        {
            // Masking first turns any value into 0 or 1, then the add-and-mask toggles it: 0
            // becomes 1 and 1 becomes 0.
            imp_metric &= 1;
            imp_metric = (imp_metric + 1) & 1;
            statusbar2str = " ";
            redraw();
        }

        void impmetconvclick(Object sender, EventArgs e)
        {
            double a;
            Form31 form31 = new Form31();
            form31.radioButton1.Checked = true;
        again:
            form31.ShowDialog();
            if (form31.dr == 0)
            {
                form31.Close();
                return;
            }
            if (form31.radioButton1.Checked)
            {
                try
                {
                    a = Convert.ToDouble(form31.textBox1.Text);
                }
                catch
                {
                    MessageBox.Show("Bad number.");
                    goto again;
                }
                // For example, 100 becomes 100 * 25.4 / 1000 = 2.54.
                a = a * 25.4 / 1000;
                form31.textBox2.Text = Convert.ToString(a);
                goto again;
            }

            try
            {
                a = Convert.ToDouble(form31.textBox2.Text);
            }
            catch
            {
                MessageBox.Show("Bad number.");
                goto again;
            }
            // The reverse: 2.54 becomes 2.54 * 1000 / 25.4 = 100.
            a = a * 1000 / 25.4;
            form31.textBox1.Text = Convert.ToString(a);
            goto again;
        }

        void focusclick(Object sender, EventArgs e)
        {
            // Runs adjustzoom and redraws, leaving the drawing data as it is.
            adjustzoom();
            redraw();
        }

        /// <summary>
        /// snapmode values 0 to 6 map to radioButton1 to radioButton7; a value outside that range
        /// leaves no button preset. A dr of 0 keeps the old snapmode; otherwise the checked button
        /// sets it.
        /// </summary>
        void gridclick(Object sender, EventArgs e)
        {
            Form17 form17 = new Form17();
            if (snapmode == 0)
                form17.radioButton1.Checked = true;
            if (snapmode == 1)
                form17.radioButton2.Checked = true;
            if (snapmode == 2)
                form17.radioButton3.Checked = true;
            if (snapmode == 3)
                form17.radioButton4.Checked = true;
            if (snapmode == 4)
                form17.radioButton5.Checked = true;
            if (snapmode == 5)
                form17.radioButton6.Checked = true;
            if (snapmode == 6)
                form17.radioButton7.Checked = true;
            form17.ShowDialog();
            if (form17.dr == 0)
            {
                return;
            }
            if (form17.radioButton1.Checked)
                snapmode = 0;
            if (form17.radioButton2.Checked)
                snapmode = 1;
            if (form17.radioButton3.Checked)
                snapmode = 2;
            if (form17.radioButton4.Checked)
                snapmode = 3;
            if (form17.radioButton5.Checked)
                snapmode = 4;
            if (form17.radioButton6.Checked)
                snapmode = 5;
            if (form17.radioButton7.Checked)
                snapmode = 6;
        }

        /// <summary>
        /// For each symbol in symboldata, tries each .slb file in turn until one holds a symbol of
        /// the same name, then replaces the slibrary entry of that name with the file's version. An
        /// update is refused if the reference type or the number of blocks differs, or if mmu
        /// reports no room. After each replacement, every symbol's reference type is copied again
        /// from slibrary. A symbol found in no library ends the run with a message.
        /// </summary>
        void allsymbolupdateclick(Object sender, EventArgs e)
        {
            int di, dj, it, ttt, tt2, diSchem;
            int di3;
            int i;
            string subdrivestring;

            subdrivestring = drivestring + "pcbcad52\\";
            copymaintozero();
            // Lets pending window messages run before the long scan starts.
            Application.DoEvents();

            string llp;
            System.IO.DirectoryInfo di2 = new System.IO.DirectoryInfo(subdrivestring);
            // The .slb list is read once here and reused for every symbol.
            System.IO.FileInfo[] libraryfiles = di2.GetFiles("*.slb");

            changefunction0();
            llp = "";
            di = 1;
            while (symboldata[di] != 65535)
            {
                /* compare with symbols of same name in all libraries in turn
                 continue the loop next symbol if found
                   else go to the next file */
                foreach (FileInfo aFile in libraryfiles)
                {
                    /* do the update event loop here for different library */
                    libraryfname = Convert.ToString(aFile);

                    symbolmaxadd = distartoffullsymbol(symbolmaxadd);
                    /* need to load symbolref,loadpoint,reference,value,typeofsymbol loadindices */
                    dj = di + 12;
                    /* load up schemnamebuff, name of symbol (terminated by 0xff),and get its length */
                    schemnamebuff = "";
                    while (symboldata[dj] != 255)
                    {
                        schemnamebuff += ((char)symboldata[dj]).ToString();
                        dj++;
                    }
                    llp = schemnamebuff;
                    {
                        int ii;
                        string sp;
                        // reftypes is read in 8-word slots, one per reference type, each ending at
                        // 255; the title bar shows name, type text and reference number.
                        ii = symboldata[di + 8] * 8;
                        sp = "";
                        while (true)
                        {
                            if (reftypes[ii] == 255)
                                break;
                            sp += ((char)reftypes[ii]).ToString();
                            ii++;
                        }
                        string sp2;
                        sp2 = Convert.ToString(symboldata[di + 7]);
                        this.Text = "Updating " + schemnamebuff + " " + sp + "_" + sp2;
                    }

                    // Any of these continues moves on to the next library file for the same
                    // symbol.
                    if (schem_name_existq() == 0)
                        continue; /* libraryfname is empty or name is not found */
                    if (loadtlibrary() != 1)
                    {
                        MessageBox.Show("Error loading tlibrary.", "Update symbol");
                        goto exit;
                    }
                    if (tlibrary[1] == 65535)
                        continue;
                    if (tschem_name_existq() == 0)
                        continue;
                    dj = lastschemdi; /* the start of the found symbol in the database */

                    /* different symbols are not equal */
                    if (slibrary[dj + 5] != tlibrary[lastschemdi2 + 5])
                    {
                        MessageBox.Show("Reference type is different from original.", "Update symbol.", MessageBoxButtons.OK);
                        goto exit;
                    }

                    // ttt becomes the size in words of the new entry in tlibrary, which mmu(ttt,
                    // 7) must accept with a return of 1.
                    ttt = tfulldioverschem(lastschemdi2) - lastschemdi2;
                    if (mmu(ttt, 7) != 1)
                    {
                        MessageBox.Show("No room to update symbol.", "Update symbol.", MessageBoxButtons.OK);
                        goto exit;
                    }
                    // Counts the blocks of the old entry in slibrary and the new one in tlibrary;
                    // each count stops at the block whose following marker is 65534. The two
                    // counts must be equal.
                    ttt = lastschemdi; di3 = 0;
                label_old_count:
                    ttt = dioversubschem(ttt); di3++;
                    if (slibrary[ttt - 1] != 65534)
                        goto label_old_count;
                    tt2 = lastschemdi2;
                    it = 0;
                label_new_count:
                    tt2 = tdioversubschem(tt2); it++;
                    if (tlibrary[tt2 - 1] != 65534)
                        goto label_new_count;
                    if (it != di3)
                    {
                        MessageBox.Show("Number of blocks is not the same as original.", "Update symbol.", MessageBoxButtons.OK);
                        goto exit;
                    }

                    /* should be safe to update existing library entry by replacement */
                    /* move subsequent memory contents down to replacement position */
                    ttt = lastschemdi;
                    // Removes the old entry by copying every later entry down to its start; for
                    // example, an entry at 100 that is 50 words long has the words from 150 onward
                    // moved to 100. The copy goes block by block: header, name, first section up
                    // to its 65535, then the other sections and the marker word.
                    diSchem = fulldioverschem(lastschemdi);
                    while (true)
                    {
                        if (slibrary[diSchem] == 65535)
                            break;
                        /* first line of a symbol[diSchem] to symbol[ttt] */
                        for (i = 1; i <= 8; i++)
                        {
                            slibrary[ttt] = slibrary[diSchem];
                            diSchem++;
                            ttt++;
                        }
                        while (true)
                        {
                            it = slibrary[diSchem];
                            slibrary[ttt] = it;
                            diSchem++;
                            ttt++;
                            if (it == 255)
                                break;
                        }
                        while (true)
                        {
                            it = slibrary[diSchem];
                            slibrary[ttt] = it;
                            diSchem++;
                            ttt++;
                            if (it == 65535)
                                break;
                        }
                        /* second line */
                        while (slibrary[diSchem] != 65535)
                        {
                            for (i = 1; i <= 6; i++)
                            {
                                slibrary[ttt] = slibrary[diSchem];
                                diSchem++;
                                ttt++;
                            }
                        label_trloop:
                            it = slibrary[diSchem];
                            slibrary[ttt] = it;
                            diSchem++;
                            ttt++;
                            if (it != 255)
                                goto label_trloop;
                        }
                        slibrary[ttt] = 65535;
                        diSchem++;
                        ttt++;/* turn terminator 0xffff */

                        /* third line */
                        while (slibrary[diSchem] != 65535)
                        {
                            for (i = 1; i <= 6; i++)
                            {
                                slibrary[ttt] = slibrary[diSchem];
                                diSchem++;
                                ttt++;
                            }
                        }
                        slibrary[ttt] = 65535;
                        diSchem++;
                        ttt++;/* turn terminator 0xffff */

                        /* fourth line */
                        while (slibrary[diSchem] != 65535)
                        {
                            for (i = 1; i <= 10; i++)
                            {
                                slibrary[ttt] = slibrary[diSchem];
                                diSchem++;
                                ttt++;
                            }
                            while (true)
                            {
                                it = slibrary[diSchem];
                                slibrary[ttt] = it;
                                diSchem++;
                                ttt++;
                                if (it == 255)
                                    break;
                            }
                        }
                        slibrary[ttt] = 65535;
                        diSchem++;
                        ttt++;/* turn terminator 0xffff */

                        /* fifth line, padding */
                        while (slibrary[diSchem] != 65535)
                        {
                            for (i = 1; i <= 1; i++)
                            {
                                slibrary[ttt] = slibrary[diSchem];
                                diSchem++;
                                ttt++;
                            }
                        }
                        slibrary[ttt] = 65535; /* a sixth line */
                        diSchem++;
                        ttt++;/* turn terminator 0xffff */

                        while (slibrary[diSchem] != 65535)
                        {
                            for (i = 1; i <= 3; i++)
                            {
                                slibrary[ttt] = slibrary[diSchem];
                                diSchem++;
                                ttt++;
                            }
                        }
                        slibrary[ttt] = 65535; /* a seventh line */
                        diSchem++;
                        ttt++;/* turn terminator 0xffff */
                        // The marker word after the seventh terminator is copied as is, so block
                        // boundaries survive the move.
                        it = slibrary[diSchem];
                        slibrary[ttt] = it;
                        diSchem++;
                        ttt++;
                    }
                    // New end of slibrary after the compaction.
                    slibrary[ttt] = 65535;
                    /* put new entry in existing library entry space */
                    ttt = 1;
                    while (slibrary[ttt] != 65535)
                        ttt = fulldioverschem(ttt); /* note updated schem */
                    diSchem = lastschemdi2;
                label_gsfn_line1:
                    for (i = 1; i <= 8; i++)
                    {
                        slibrary[ttt] = tlibrary[diSchem];
                        diSchem++;
                        ttt++;
                    }
                label_gsfn1:
                    it = tlibrary[diSchem];
                    slibrary[ttt] = it;
                    diSchem++;
                    ttt++;
                    if (it != 255)
                        goto label_gsfn1;
                label_gsfn2:
                    it = tlibrary[diSchem];
                    slibrary[ttt] = it;
                    diSchem++;
                    ttt++;
                    if (it != 65535)
                        goto label_gsfn2;
                label_gsfn_line2:
                    while (tlibrary[diSchem] != 65535)
                    {
                        for (i = 1; i <= 6; i++)
                        {
                            slibrary[ttt] = tlibrary[diSchem];
                            diSchem++;
                            ttt++;
                        }
                    label_gsfn3:
                        it = tlibrary[diSchem];
                        slibrary[ttt] = it;
                        diSchem++;
                        ttt++;
                        if (it != 255)
                            goto label_gsfn3;
                    }
                    slibrary[ttt] = 65535;
                    diSchem++;
                    ttt++;
                    /* third line */
                    while (tlibrary[diSchem] != 65535)
                    {
                        for (i = 1; i <= 6; i++)
                        {
                            slibrary[ttt] = tlibrary[diSchem];
                            diSchem++;
                            ttt++;
                        }
                    }
                    slibrary[ttt] = 65535;
                    diSchem++;
                    ttt++;
                    /* fourth line */
                    while (tlibrary[diSchem] != 65535)
                    {
                        for (i = 1; i <= 10; i++)
                        {
                            slibrary[ttt] = tlibrary[diSchem];
                            diSchem++;
                            ttt++;
                        }
                    label_gsfn4:
                        it = tlibrary[diSchem];
                        slibrary[ttt] = it;
                        diSchem++;
                        ttt++;
                        if (it != 255)
                            goto label_gsfn4;
                    }
                    slibrary[ttt] = 65535;
                    diSchem++;
                    ttt++;
                    /* fifth line */
                    while (tlibrary[diSchem] != 65535)
                    {
                        for (i = 1; i <= 1; i++)
                        {
                            slibrary[ttt] = tlibrary[diSchem];
                            diSchem++;
                            ttt++;
                        }
                    }
                    slibrary[ttt] = 65535; /* a sixth line */
                    diSchem++;
                    ttt++;/* turn terminator 0xffff */
                    while (tlibrary[diSchem] != 65535)
                    {
                        for (i = 1; i <= 3; i++)
                        {
                            slibrary[ttt] = tlibrary[diSchem];
                            diSchem++;
                            ttt++;
                        }
                    }
                    slibrary[ttt] = 65535; /* a seventh line */
                    diSchem++;
                    ttt++;/* turn terminator 0xffff */
                    it = tlibrary[diSchem];
                    slibrary[ttt] = it;
                    diSchem++;
                    ttt++;
                    if (it != 65534)
                        goto label_gsfn_line1;
                    /* last one, write terminator */
                    slibrary[ttt] = 65535;
                    /* replace references */
                    dj = 1;
                    // Refreshes every symbol in symboldata, not only the updated one. Each
                    // symbol's name at offset 12 is matched against the names at offset 8 of the
                    // slibrary entries; the search stops only on a match, so every name is
                    // expected to be present.
                    while (symboldata[dj] != 65535)
                    {
                        /* compare symboldata[dj+12] with slibrary name */
                        diSchem = dj;
                        ttt = 1;
                        while (true)
                        {
                            tt2 = ttt;
                            dj = diSchem + 12;/* name position in symboldata */
                            ttt += 8;/* name position in slibrary */
                            while (true)
                            {
                                it = symboldata[dj];
                                if (it == 255 || it != slibrary[ttt])
                                    break;
                                dj++;
                                ttt++;
                            }
                            // A match needs both strings to reach 255 together; a name that is
                            // only a prefix of the other fails here.
                            if (it == 255 && slibrary[ttt] == 255)
                                break;
                            ttt = fulldioverschem(tt2);
                        }
                        /* symbols are the same, now replace the reference type, leave value alone */
                        /* for subsymbols too */
                        ttt = tt2; dj = diSchem;
                    skip_snt2:
                        /* location of reference type */
                        symboldata[dj + 8] = slibrary[ttt + 5];
                        ttt = dioversubschem(ttt); dj = dioversubsymbol(dj);
                        if (symboldata[dj - 1] != 65534)
                            goto skip_snt2;
                    }
                    // One library has supplied the symbol, so the remaining files are not tried.
                    goto skip_snt3;
                }
                // Reached only when every library file was passed over with continue, including
                // when the folder has no .slb files at all.
                MessageBox.Show("Cant find " + llp + " in any library.");
                goto exit;
            skip_snt3:/* next unique symbol in symboldata */;
            // Steps di past every block of the current symbol (12 words, two strings, a marker) to
            // the first word of the next symbol.
            label_snt:
                di += 12;
                di = symboldatapast255(di);
                di = symboldatapast255(di);
                it = symboldata[di]; di++;
                if (it != 65534)
                    goto label_snt;
            }
            lineuptracks();
            redraw();
            MessageBox.Show("Symbol(s) updated OK.");
        exit:
            this.Focus();
        }

        /// <summary>
        /// Only sets the mode and the prompt; the move happens on the next left click, handled
        /// elsewhere.
        /// </summary>
        void symbolmovereferenceclick(Object sender, EventArgs e)
        {
            statusbar1str = "Move Reference. Move cursor to position then click left mouse button.";
            mode = mode_movereference;
            sb1update();
        }

        void symbolmovevalueclick(Object sender, EventArgs e)
        {
            statusbar1str = "Move value. Move cursor to position then click left mouse button.";
            mode = mode_movevalue;
            sb1update();
        }

        /// <summary>
        /// Arms mode_newsymbolfrom; the next left click carries out the command.
        /// </summary>
        void newsymbolfromclick(Object sender, EventArgs e)
        {
            changefunction0();
            statusbar1str = "Move cursor to position then click left mouse button.";
            mode = mode_newsymbolfrom;
            sb1update();
        }
    }
}

using System;
using System.IO;
using System.Windows.Forms;

namespace britefen
{
	public partial class Form1 : Form
	{
        /// <summary>
        /// Turns each corner of the box bstartx..bendx by bstarty..bendy a quarter turn about
        /// originx/originy with anticlockwiseglobaldxcx and tests it with globaldxcxonfieldq. It
        /// returns 0 only if all four corners give a nonzero result, otherwise 1, and it stops at
        /// the first corner that fails. globaldx and globalcx are left holding the last corner
        /// rotated, so a caller must reload them before using them for anything else.
        /// </summary>
        int dummyanticlockwise()
        {
            // The default of 1 means a corner failed; only the innermost branch, reached after all
            // four pass, clears it.
            int retval = 1;
            globaldx = bstartx; globalcx = bstarty;
            anticlockwiseglobaldxcx();
            if (globaldxcxonfieldq() != 0)
            {
                globaldx = bstartx; globalcx = bendy;
                anticlockwiseglobaldxcx();
                if (globaldxcxonfieldq() != 0)
                {
                    globaldx = bendx; globalcx = bstarty;
                    anticlockwiseglobaldxcx();
                    if (globaldxcxonfieldq() != 0)
                    {
                        globaldx = bendx; globalcx = bendy;
                        anticlockwiseglobaldxcx();
                        if (globaldxcxonfieldq() != 0)
                        {
                            retval = 0;
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Removes from slibrary every definition whose name matches no symbol in symboldata. Each
        /// pass finds the first unused definition, slides all later definitions down over it
        /// section by section, in the same layout the loaders read, writes a new 65535 terminator
        /// and then starts again from the first definition, because every index after the removed
        /// one has shifted. It returns once a scan reaches the terminator with every remaining
        /// definition in use. If symboldata is empty, every definition is removed.
        /// </summary>
        void tidyupintlibrary()
        {
            int si, di, ch, lib, sym;
            bool used;

            while (true)
            {
                // find a library definition no symbol refers to
                lib = 1;
                while (true)
                {
                    // A 65535 where a definition would start marks the end of the library, so
                    // reaching it means no unused definition is left.
                    if (slibrary[lib] == 65535)
                    {
                        return;
                    }

                    used = false;
                    // Symbol entries keep their name from offset 12, and library definitions keep
                    // theirs after the schdefdatawidth header words; both names end in 255.
                    for (sym = 1; symboldata[sym] != 65535; sym = fulldioversymbol(sym))
                    {
                        si = lib + schdefdatawidth;
                        di = sym + 12;
                        // Steps through both names while they agree. They match only when both
                        // reach 255 at the same point, so a prefix does not count: library "AB"
                        // against symbol "ABC" stops with the library at 255 and the symbol still
                        // on a letter.
                        while (slibrary[si] != 255 && slibrary[si] == symboldata[di])
                        {
                            si++;
                            di++;
                        }
                        if (slibrary[si] == 255 && symboldata[di] == 255)
                        {
                            used = true;
                            break;
                        }
                    }
                    if (!used)
                    {
                        break;
                    }
                    lib = fulldioverschem(lib);
                }

                // move the following definitions down over it
                di = lib;
                si = fulldioverschem(lib);
                while (true)
                {
                    if (slibrary[si] == 65535)
                    {
                        break;
                    }
                    // Copies the header words, then the name up to and including its 255, then a
                    // block through its 65535 end marker.
                    for (int i = 1; i <= schdefdatawidth; i++)
                    {
                        slibrary[di] = slibrary[si];
                        si++;
                        di++;
                    }
                    do
                    {
                        ch = slibrary[si];
                        slibrary[di] = ch;
                        si++;
                        di++;
                    } while (ch != 255);
                    do
                    {
                        ch = slibrary[si];
                        slibrary[di] = ch;
                        si++;
                        di++;
                    } while (ch != 65535);
                    // First list: entries of 6 words, each followed by a 255-terminated string.
                    // The list's closing 65535 is written and stepped over by hand below.
                    while (slibrary[si] != 65535)
                    {
                        for (int i = 1; i <= 6; i++)
                        {
                            slibrary[di] = slibrary[si];
                            si++;
                            di++;
                        }
                        do
                        {
                            ch = slibrary[si];
                            slibrary[di] = ch;
                            si++;
                            di++;
                        } while (ch != 255);
                    }
                    slibrary[di] = 65535;
                    si++;
                    di++;
                    // Second list: fixed 6-word entries with no string.
                    while (slibrary[si] != 65535)
                    {
                        for (int i = 1; i <= 6; i++)
                        {
                            slibrary[di] = slibrary[si];
                            si++;
                            di++;
                        }
                    }
                    slibrary[di] = 65535;
                    si++;
                    di++;
                    // Third list: 10-word entries, each followed by a 255-terminated string.
                    while (slibrary[si] != 65535)
                    {
                        for (int i = 1; i <= 10; i++)
                        {
                            slibrary[di] = slibrary[si];
                            si++;
                            di++;
                        }
                        do
                        {
                            ch = slibrary[si];
                            slibrary[di] = ch;
                            si++;
                            di++;
                        } while (ch != 255);
                    }
                    slibrary[di] = 65535;
                    si++;
                    di++;
                }
                // Closes the compacted library at its new end; the words past it are left as they
                // were.
                slibrary[di] = 65535;
            }//goback
        }


        /// <summary>
        /// Same test as dummyanticlockwise but using clockwiseglobaldxcx: 0 when all four rotated
        /// corners give a nonzero globaldxcxonfieldq, otherwise 1, with globaldx/globalcx left at
        /// the last corner tried.
        /// </summary>
        int dummyclockwise()
        {
            int retval = 1;
            globaldx = bstartx; globalcx = bstarty;
            clockwiseglobaldxcx();
            if (globaldxcxonfieldq() != 0)
            {
                globaldx = bstartx; globalcx = bendy;
                clockwiseglobaldxcx();
                if (globaldxcxonfieldq() != 0)
                {
                    globaldx = bendx; globalcx = bstarty;
                    clockwiseglobaldxcx();
                    if (globaldxcxonfieldq() != 0)
                    {
                        globaldx = bendx; globalcx = bendy;
                        clockwiseglobaldxcx();
                        if (globaldxcxonfieldq() != 0)
                        {
                            retval = 0;
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Turns the point (globaldx, globalcx) a quarter turn about (originx, originy): the new
        /// globalcx is globaldx - originx + originy and the new globaldx is originx - (globalcx -
        /// originy). With origin (10,20), the point (13,20) becomes (10,23). This is the exact
        /// inverse of anticlockwiseglobaldxcx.
        /// </summary>
        void clockwiseglobaldxcx()
        {
            int ax, bx;

            ax = globaldx;
            ax = ax - originx;
            ax = ax + originy;
            // The old globalcx is kept in bx before globalcx is overwritten, because the new
            // globaldx is built from it.
            bx = globalcx;
            globalcx = ax;
            bx = bx - originy;
            bx = -bx;
            bx = bx + originx;
            globaldx = bx;
        }

        /// <summary>
        /// The new globalcx is originy - (globaldx - originx) and the new globaldx is globalcx -
        /// originy + originx. With origin (10,20), (13,20) becomes (10,17), and this routine turns
        /// (10,23) back into (13,20), undoing clockwiseglobaldxcx.
        /// </summary>
        void anticlockwiseglobaldxcx()
        {
            int ax, bx;

            ax = globaldx;
            ax = ax - originx;
            ax = -ax;
            ax = ax + originy;
            bx = globalcx;
            globalcx = ax;
            bx = bx - originy;
            bx = bx + originx;
            globaldx = bx;
        }

        /// <summary>
        /// Reads libraryfname into tlibrary from index 1, one 16-bit word at a time, following the
        /// definition layout: schdefdatawidth header words, a name ended by 255, a block ended by
        /// 65535, a list of 6-word entries each with a string, a block ended by 65535, and a list
        /// of 10-word entries each with a string. A 65535 where a header would start ends the file
        /// and is stored as tlibrary's terminator. It returns 1 whenever it returns; a missing
        /// file, or a stream that ends early, raises an exception from FileStream or BinaryReader
        /// instead.
        /// </summary>
        int loadtlibrary()
        {
            int nextretval, si;
            int retval = 0;
            FileStream cfile = new FileStream(libraryfname, FileMode.Open, FileAccess.Read);
            BinaryReader streamr = new BinaryReader(cfile);

            si = 1;
            while (true)
            {
                // ReadInt16 is signed, so the ushort cast turns 0xFFFF into 65535 rather than -1,
                // which the sentinel tests rely on.
                nextretval = (ushort)streamr.ReadInt16();
                if (nextretval == 65535)
                {
                    break;
                }
                tlibrary[si] = nextretval;
                si++;

                // The first header word was already read to test for the end, so only
                // schdefdatawidth - 1 words remain.
                for (int n = 1; n <= schdefdatawidth - 1; n++)
                {
                    nextretval = (ushort)streamr.ReadInt16();
                    tlibrary[si] = nextretval;
                    si++;
                }

                do
                {
                    nextretval = (ushort)streamr.ReadInt16();
                    tlibrary[si] = nextretval;
                    si++;
                } while (nextretval != 255);

                do
                {
                    nextretval = (ushort)streamr.ReadInt16();
                    tlibrary[si] = nextretval;
                    si++;
                } while (nextretval != 65535);

                // Each entry's first word doubles as the end test: a 65535 is stored and ends the
                // list; otherwise 5 more fixed words follow, making 6.
                while (true)
                {
                    nextretval = (ushort)streamr.ReadInt16();
                    tlibrary[si] = nextretval;
                    si++;
                    if (nextretval == 65535)
                    {
                        break;
                    }
                    for (int n = 1; n <= 5; n++)
                    {
                        nextretval = (ushort)streamr.ReadInt16();
                        tlibrary[si] = nextretval;
                        si++;
                    }
                    do
                    {
                        nextretval = (ushort)streamr.ReadInt16();
                        tlibrary[si] = nextretval;
                        si++;
                    } while (nextretval != 255);
                }

                // This block is copied word by word up to its 65535, with no entry size applied.
                do
                {
                    nextretval = (ushort)streamr.ReadInt16();
                    tlibrary[si] = nextretval;
                    si++;
                } while (nextretval != 65535);

                while (true)
                {
                    nextretval = (ushort)streamr.ReadInt16();
                    tlibrary[si] = nextretval;
                    si++;
                    if (nextretval == 65535)
                    {
                        break;
                    }
                    // Together with the first word, these 9 words make the 10 fixed words of each
                    // entry in the last list.
                    for (int n = 1; n <= 9; n++)
                    {
                        nextretval = (ushort)streamr.ReadInt16();
                        tlibrary[si] = nextretval;
                        si++;
                    }
                    do
                    {
                        nextretval = (ushort)streamr.ReadInt16();
                        tlibrary[si] = nextretval;
                        si++;
                    } while (nextretval != 255);
                }
            }//goback
            // Marks the end of the loaded library in tlibrary.
            tlibrary[si] = 65535;

            retval = 1;

            streamr.Close();// close file
            cfile.Close();  // close file
            return retval;
        }

        /// <summary>
        /// Searches tlibrary for a definition whose name, read after the schdefdatawidth header up
        /// to its 255, equals schemnamebuff; returns 1 if one is found, otherwise 0. lastschemdi2
        /// is set to each definition's start as it is checked, so on a hit it holds the matching
        /// definition, and on a miss it holds the last definition, or is left unchanged if tlibrary
        /// is empty.
        /// </summary>
        int tschem_name_existq()
        {
            int tll;
            int retval;
            string buff;
            int sp;

            tll = 1;
            while (true)
            {
                if (tlibrary[tll] == 65535) // EOF
                {
                    goto label3;
                }
                lastschemdi2 = tll;
                sp = tll + schdefdatawidth;
                buff = "";
                while (tlibrary[sp] != 255)
                {
                    // Each word is taken as one character code.
                    buff = buff + ((char)tlibrary[sp]).ToString();
                    sp++;
                } //goback

                if (schemnamebuff == buff)
                {
                    retval = 1;
                    goto label2;
                }
                tll = tfulldioverschem(tll);
            }//goback

            label3:
            retval = 0;
            label2:
            return retval;
        }


        /// <summary>
        /// Routes tracks one at a time until find_track returns 0. Each track found is passed to
        /// routeunotrack through sidrawaddress, and the window title shows progress after each one.
        /// </summary>
        void routeboard_2()
        {
            int si;
            while (true)
            {
                si = find_track();
                if (si == 0)
                {
                    return;
                }
                // routeunotrack takes its track from the shared sidrawaddress field, so this must
                // be set first.
                sidrawaddress = si;
                routeunotrack();

                Text = "Left to route " + System.Convert.ToString(trackslefttoroute()) + " Routed " + System.Convert.ToString(percentrouted()) + "%";
            }
        }

        /// <summary>
        /// Returns the index just past the first 255 at or after si, which is where the field after
        /// a 255-terminated string begins.
        /// </summary>
        int schsymboldatapast255(int si)
        {
            while (schsymboldata[si] != 255)
            {
                si++;
            } //goback
            return si + 1;
        }

        //deleteschematicnets
        void deletenets1()
        {
            //DELETESCHEMNET1:
            // delete all tracks which are not in the new schematic list
            int si, di;
            int retval;

            // Clears the pin hot spot of each board record whose pin is no longer on the same net
            // in the schematic. For each track, the 16-word name is put into killnetname, which
            // trackinschtrack compares against. Each set8 record, including the first one after
            // the name, is then looked up. When the lookup returns 0, the record keeps its place
            // but its field 3 is zeroed and both coordinates become 55000, the pair that
            // removetrackuppers looks for.
            si = 1;
            while (trackdata[si] != 65535)
            {
                killnetname = "";
                for (int i = 0; i < 16; i++)
                {
                    killnetname += ((char)trackdata[si]).ToString();
                    si++;
                } //next
                while (trackdata[si] != 65534)
                {
                    // set8 marks a record tied to a symbol pin; field 3 also carries the pin type
                    // in its low byte, and fields 4 and 5 carry the ref number and pin number.
                    if ((trackdata[si + 3] & set8) != 0)
                    {
                        retval = trackinschtrack(si);
                        if (retval == 0)
                        {
                            // delete the upper (pin hot spot) but leave the track clue
                            trackdata[si + 3] = 0;
                            trackdata[si] = 55000;
                            trackdata[si + 1] = 55000;
                        }
                    }//endif
                    // Records are 9 words long; 65534 ends a track, and the si++ below steps past
                    // it onto the next track's name.
                    si += 9;
                }//goback
                si++;
            }//goback

        }//deletenets1

        //deleteschematicnets
        void deletenets3()
        {
            // Deletes every track that has no set8 record at all, using deletenets33 as the test.
            // After each deletetrack the scan starts again from the first track, because trackdata
            // has shifted; the label sits before the declaration, so si is reset to 1.
            label180:
            int si;
            si = 1;
            while (trackdata[si] != 65535)
            {
                if (deletenets33(si) == 0)
                {
                    // deletetrack is given the index just past the track's 16-word name.
                    deletetrack(si + 16);
                    goto label180;
                }
                // new track no upper
                si += 16;
                while (trackdata[si] != 65534) si += 9;
                si++;
            }   // while
        }


        /// <summary>
        /// Returns 1 if any record of the track whose name starts at si has the set8 bit, otherwise
        /// 0; a track with no records gives 0.
        /// </summary>
        int deletenets33(int si)
        {		//deletenets2:   // does this track have an upper
            si += 16;
            while (trackdata[si] != 65534)
            {
                if ((trackdata[si + 3] & set8) != 0) return 1;
                si += 9;
            }   // while
            return 0;
        }//deletenets2



        /// <summary>
        /// The first phase deletes records whose coordinates are both 55000, the mark deletenets1
        /// leaves, but only in tracks of 3 or more records counting the first, so shorter tracks
        /// keep theirs. Each deletion moves the rest of trackdata, terminator included, down 9
        /// words and restarts from the top, which also recounts the track. The second phase sets
        /// field 2 of every track's first record to 65533 and keeps only the low byte of field 2 in
        /// every later record.
        /// </summary>
        void removetrackuppers()
        {
        label22: ;
            int si, di, ch;
            int di2;

            si = 1;
            while (true)
            {
            label119: ;
                if (trackdata[si] == 65535)
                {
                    goto label18;
                }
            label75: ;
                si += 16; // name
                                  // si after name, ally
                int chempty = 0;
                // chempty counts this track's records, including the first: a name, three records
                // and 65534 give 3.
                di2 = si;
                while (trackdata[di2] != 65534)
                {
                    di2 += 9;
                    chempty++;
                } //goback
            label120: ;
                if (trackdata[si] == 55000)
                {
                    if (trackdata[si + 1] == 55000)
                    {
                        if (chempty >= 3)
                        {
                            // Overwrites the 9-word record at si by copying every later word down,
                            // through the final 65535.
                            di = si;
                            si += 9;
                            while (true)
                            {
                                ch = trackdata[si];
                                trackdata[di] = ch;
                                di++;
                                si++;
                                if (ch == 65535)
                                {
                                    break;
                                }
                            }//goback
                            goto label22;
                        }
                    }
                }
                si += 9;
                if (trackdata[si] != 65534)
                {
                    goto label120;
                }
                si++;

                goto label119;
            }//goback
            label18:;

            // remove upper ally circuit bit
            si = 1;
            while (trackdata[si] != 65535)
            {
                si += 16;
                // 65533 in the first record's field 2 marks it as not drawn.
                trackdata[si + 2] = 65533; // wont be drawn
                si += 9;
                while (trackdata[si] != 65534)
                {
                    // Masks field 2 to its low 8 bits, clearing the upper bits.
                    trackdata[si + 2] = trackdata[si + 2] & 255;
                    si += 9;
                }//goback
                si++;
            }//goback
        }//removetrackuppers


        /// <summary>
        /// For each schematic track, the 16-word name is put into addnetname, and every set8
        /// record, the first included, is passed to addnewnets2 so the board gets that pin. Returns
        /// 1 as soon as addnewnets2 reports no room, otherwise 0 after the last schematic track.
        /// </summary>
        int addnewnets()
        {
            int si;
            si = 1;
            while (true)
            {
                if (schtrackdata[si] == 65535)
                {
                    goto label2;
                }
                for (int c = 0; c < 16; c++) {
                    // addnetname is a shared field that addnewnets2 reads in place of a parameter.
                    addnetname[c] = schtrackdata[si];
                    si++;
                }//next

                label12:
                if ((schtrackdata[si + 3] & set8) != 0)
                {
                    int retval;
                    retval = addnewnets2(si);
                    if (retval != 0) return 1;
                }
                si += 9;
                if (schtrackdata[si] != 65534)
                {
                    goto label12;
                }
                si++;
            }//goback

            label2:
            return 0;
        }


        /// <summary>
        /// Makes sure the schematic pin record at startadd exists on the board. If no board track
        /// has the name in addnetname, a new track is appended: a first record carrying the pin's
        /// refs, one 55000 placeholder record, and the terminators. If a track with that name
        /// exists, the whole board is first searched for a set8 record with the same pin type, ref
        /// number and pin number; if none is found, a new 9-word record is inserted at the end of
        /// the named track. Returns 1 only when mmu refuses room, after showing a message.
        /// </summary>
        int addnewnets2(int startadd)
        {
            //ADDNEWNETS2
            int si, di, chxx;

            for (chxx = 1; trackdata[chxx] != 65535; chxx++) {
                // Compares all 16 name words; if si passes 15, the names fully match and chxx
                // still points at that track's name.
                si = 0;
                while (true)
                {
                    if (si > 15)
                    {
                        goto label900;
                    }
                    if (addnetname[si] != trackdata[chxx + si])
                    {
                        goto label10;
                    }
                    si++;
                }//goback

            label10:;
                // On a mismatch chxx still points at the start of the name, so adding 16 skips it;
                // the loop's chxx++ then steps past the 65534.
                chxx += 16; // jump name
                while (trackdata[chxx] != 65534) chxx += 9;
                // after ally

            } // goback

            // 36 words covers what is written below: 16 name words, two 9-word records, 65534 and
            // 65535.
            if (mmu(36, 1) != 1)
            {
                System.Windows.Forms.MessageBox.Show("No room for New Track");
                return 1;
            }
            // The new track is written from the index track65535 returns, and it ends with its own
            // 65534 and 65535.
            si = track65535();
            for (int c = 0; c <= 15; c++)
            {
                trackdata[si] = (ushort)addnetname[c];
                si++;
            }
            // write ally para

            trackdata[si] = 0;
            trackdata[si + 1] = 0;
            trackdata[si + 2] = 65533;
            trackdata[si + 3] = schtrackdata[startadd + 3];
            trackdata[si + 4] = schtrackdata[startadd + 4];
            trackdata[si + 5] = schtrackdata[startadd + 5];
            trackdata[si + 6] = 1; // entry permission is donison-nosdrawing
            trackdata[si + 7] = 40;
            trackdata[si + 8] = viaouterk;
            si += 9;


            // A placeholder record at 55000,55000 with no refs.
            trackdata[si] = 55000;
            trackdata[si + 1] = 55000;

            // clue bit bits
            trackdata[si + 2] = 0;   // to go on 2 shifted

            // parameters of track
            trackdata[si + 3] = 0;   // refnumber, reftype, refpinno
            trackdata[si + 4] = 0;
            trackdata[si + 5] = 0;

            // drawing info
            trackdata[si + 6] = 1; // entry permission is donison-nosdrawing
            trackdata[si + 7] = 40;
            trackdata[si + 8] = viaouterk;
            si += 9;
            //write null track

            trackdata[si] = 65534;
            trackdata[si + 1] = 65535;
            return 0;

            label900: 
            for (int si2 = 1; trackdata[si2] != 65535;)
            {
                si2 += 16;
                while (trackdata[si2] != 65534)
                {
                    if ((trackdata[si2 + 3] & set8) == 0)
                    {
                        goto label70;
                    }
                    // Only the low byte of field 3 is compared, so set8 and the other upper bits
                    // do not affect the match.
                    if ((trackdata[si2 + 3] & 255) != (schtrackdata[startadd + 3] & 255))
                    {
                        goto label70;
                    }
                    if (trackdata[si2 + 4] != schtrackdata[startadd + 4])
                    {
                        goto label70;
                    }
                    if (trackdata[si2 + 5] != schtrackdata[startadd + 5])
                    {
                        goto label70;
                    }
                    return 0;

                label70: ;
                    si2 += 9;
                }//goback
                si2++;
            }//goback
            if (mmu(36, 1) != 1)
            {
                System.Windows.Forms.MessageBox.Show("No room for New Track");
                return 1;
            }
            // si becomes the position of the named track's 65534, which is where the new record is
            // inserted.
            si = chxx + 16;
            while (trackdata[si] != 65534) si += 9;

            di = track65535();
            // Shifts every word from si up to the final terminator 9 places up, copying backward
            // from the end so that no word is overwritten before it has been moved. With si at 100
            // and the terminator at 200, word 200 goes to 209 first and word 100 to 109 last.
            int dii = di + 9;

            label1050:
            trackdata[dii] = trackdata[di];
            di--;
            dii--;
            if (di >= si) goto label1050;

            // The new record fills the 9-word gap ahead of the moved 65534, with coordinates 0,0
            // and the pin's refs.
            trackdata[si] = 0;
            trackdata[si + 1] = 0;
            trackdata[si + 2] = 0;
            trackdata[si + 3] = schtrackdata[startadd + 3];
            trackdata[si + 4] = schtrackdata[startadd + 4];
            trackdata[si + 5] = schtrackdata[startadd + 5];
            trackdata[si + 6] = 1; // entry permission is denison-nosdrawing
            trackdata[si + 7] = 40;
            trackdata[si + 8] = viaouterk;

            return 0;
        }

        /// <summary>
        /// Deletes a track's last record while it has no set8 bit and the record before it does not
        /// have 65533 in field 2, removing it with delonesegsi and restarting the scan. A track
        /// therefore ends either on a pin record or on a record that follows one marked 65533.
        /// </summary>
        void removelongends()
        {
            int si, di;

            //removelongends:
        label164: ;
            si = 1;
            while (true) {
                if (trackdata[si] == 65535) return;
                //Entry : SI = point to first track
                // get SI after track name
                si += 16;
                while (trackdata[si] != 65534) si += 9;
                // Steps back from the 65534 to the start of the last 9-word record.
                si -= 9;
                if ((trackdata[si + 3] & set8) == 0)
                {
                    if (trackdata[si - 9 + 2] != 65533)
                    {
                        // The scan restarts from the top because delonesegsi shifts all later data
                        // down by 9.
                        delonesegsi(si);
                        goto label164;
                    }
                }   // if ends are track islands
                                    // get of clue bit
                while (trackdata[si] != 65534) si += 9;
                si++;
            }//goback
        }


        /// <summary>
        /// While a track has at least three records and its first record has no set8 bit, the first
        /// record is deleted, and the record that moves into its place gets 65533 in field 2,
        /// taking over as the first record. The scan restarts after each deletion.
        /// </summary>
        void removelongstarts()
        {
            int si, di;

            //removelongstarts:
        label164: ;
            si = 1;
            while (true) {
                if (trackdata[si] == 65535) return;
                si += 16; // after name
                    // The two checks require a second record (si + 9) and a third record (si + 18)
                    // before the 65534.
                    if (trackdata[si + 9] != 65534)
                    {
                        if (trackdata[si + 18] != 65534)
                        {
                            if ((trackdata[si + 3] & set8) == 0)
                            {
                                delonesegsi(si);
                                // After delonesegsi, si points at what was the second record.
                                trackdata[si + 2] = 65533;
                                goto label164;
                            }
                        }
                    }

                while (trackdata[si] != 65534)
                {
                    si += 9;  // after ally
                }//goback
                si++;
            }//goback
        }
        /// <summary>
        /// Gives each board track the name of the schematic net holding one of its pins. For each
        /// record whose field 3 has bit 256 set, renamenetnames2 looks for the schematic record
        /// with the same ref number, pin type and pin number; if one is found, the track's 16-word
        /// name at xx is overwritten. When several records of a track match, the last one found
        /// sets the name.
        /// </summary>
        void renamenetnames()
        {
            int si, xx, di;

            //renamenetnames:
            si = 1;
            while (trackdata[si] != 65535)
            {
                //FINDNONINTERNALNAME
                xx = si;
                si += 16;
            label300: ;
                if ((trackdata[si + 3] & 256) != 0)
                {
                    if (renamenetnames2(trackdata[si + 4], trackdata[si + 3] & 255, trackdata[si + 5]) != 0)
                    {
                        di = xx;
                        for (int c = 1; c <= 16; c++)
                        {
                            trackdata[di] = newnetname[c - 1];
                            di++;
                        }
                    }
                }
                si += 9;
                if (trackdata[si] != 65534)
                {
                    goto label300;
                }
                si++;
            }//goback

        }

        //removenewnameduplicates
        int renamenetnames2(int refnumber, int reftype, int refpinno)
        {
            // Finds the first schematic record with set8 whose ref number, low-byte pin type and
            // pin number equal the arguments, copies that track's 16-word name into
            // newnetname[0..15] and returns 1; returns 0 if no record matches.
            int si, di, xx;

            //RENAMENETNAMES2
            si = 1;
            while (true)
            {
                if (schtrackdata[si] == 65535)
                {
                    break;
                }

                xx = si;
                si += 16;
            label300:
                if ((schtrackdata[si + 3] & set8) != 0)
                {
                    if (refnumber != schtrackdata[si + 4])
                    {
                        goto label360;
                    }
                    if (reftype != (schtrackdata[si + 3] & 255))
                    {
                        goto label360;
                    }
                    if (refpinno != schtrackdata[si + 5])
                    {
                        goto label360;
                    }
                    di = xx;
                    for (int c = 1; c <= 16; c++)
                    {
                        newnetname[c - 1] = schtrackdata[di];
                        di++;
                    }//next
                    return 1;
                }
            label360:
                si += 9;
                if (schtrackdata[si] != 65534)
                {
                    goto label300;
                }
                si++;
            }//goback
            return 0;
        }

        /// <summary>
        /// In every track with 3 or more records, each record is passed to dupexy2. The first
        /// nonzero index it returns is erased with erasetracksegment, and the scan restarts at the
        /// first track because trackdata has changed. Shorter tracks are skipped whole. It returns
        /// when a full pass finds nothing.
        /// </summary>
        void undupelot2()
        {
            int si, di, dx;
        label480: ;
            for (int chxxx = 1; trackdata[chxxx] != 65535; chxxx++) {
                // chxxx is moved past the name here, and past the 65534 by the loop's own
                // increment.
                chxxx += 16; 
                dx = chxxx;
                int chempty = 0;
                while (trackdata[dx] != 65534)
                {
                    chempty++;
                    dx += 9;
                }//goback
                if (chempty >= 3)
                {
                    while (true)
                    {
                        if (trackdata[chxxx] == 65534)
                        {
                            break;
                        }

                        dx = dupexy2(chxxx);
                        if (dx != 0)
                        {
                            erasetracksegment(dx);
                            goto label480;
                        }
                        chxxx += 9;
                    }//goback
                }//endif
                else
                {
                    while (trackdata[chxxx] != 65534) chxxx += 9;
                }
            }//next chxxx
        }//undupelot2

        /// <summary>
        /// killnetname must already hold the board net's name. The routine looks in schtrackdata
        /// for a track with that name and, within it, a record that, like the board record at
        /// startadd, has set8 and the same low-byte pin type, ref number and pin number. It returns
        /// the matching schematic record's index, or 0 if there is none.
        /// </summary>
        int trackinschtrack(int startadd)
        {
            //TRACKINSCHTRACK
            //it returns nonzero if track is connected
            //in the new list

            int si, di;
            string xx;

            for (int chxxx = 1; schtrackdata[chxxx] != 65535; chxxx++) {
                xx = "";
                for (int i = 0; i < 16; i++) {
                    // Builds the name as 16 characters, one per word, so it can be compared with
                    // killnetname as a string.
                    xx += ((char)schtrackdata[chxxx]).ToString();
                    chxxx++;
                }//next
                if (killnetname != xx)
                {
                    while (schtrackdata[chxxx] != 65534) chxxx += 9;
                    continue;
                }
                for (; schtrackdata[chxxx] != 65534; chxxx += 9)
                {

                    //then search for it in the new list

                    //TRACKINSCHTRACK2:
                    if ((schtrackdata[chxxx + 3] & set8) == 0)
                    {
                        goto label100;
                    }
                    if ((trackdata[startadd + 3] & set8) == 0)
                    {
                        goto label100;
                    }
                    if ((schtrackdata[chxxx + 3] & 255) != (trackdata[startadd + 3] & 255))
                    {
                        goto label100;
                    }
                    if (schtrackdata[chxxx + 4] != trackdata[startadd + 4])
                    {
                        goto label100;// if only 4 true
                    }
                    if (schtrackdata[chxxx + 5] != trackdata[startadd + 5])
                    {
                        goto label100;// if only 4 + 5
                    }
                    return chxxx;

                    label100: ;
                } //goback

            } //next chxxx
            //CLOSE SCHTRACK 
            return 0;
        }//trackinschtrack

        /// <summary>
        /// Deletes the 9-word record at si by copying every later word down 9 places, up to and
        /// including the final 65535. Indices before si keep their values, and every later one
        /// drops by 9.
        /// </summary>
        void delonesegsi(int si)
        {
            int ch;
            int di;

            //DELONESEGSI:
            di = si;
            si += 9;
        label166: ;
            ch = trackdata[si];
            trackdata[di] = ch;
            si++;
            di++;
            if (ch != 65535)
            {
                goto label166;
            }
        }

        /// <summary>
        /// Adds the schematic symbol at startadd to the board. If symboldata already has an entry
        /// with the same shape number (field 8) and name, that entry's header is copied into a new
        /// entry at the end, with the schematic's field 7, position 5000,5000 and no mirroring; its
        /// name is copied, and its second string is taken from the schematic. Otherwise getfromlib
        /// finds the definition in the .plb files, it is appended to slibrary, and a new entry is
        /// built using the definition's fields 2 and 3. Returns 1 if the definition is not found or
        /// mmu refuses room, otherwise 0.
        /// </summary>
        int addschematicsymbol(int startadd)
        {
            ushort word;
            int si, di, xxx, bb, yy, losi;
            string hppname, ppname;
            //label250:
            si = startadd + 12;
            hppname = "";
            while (schsymboldata[si] != 255)
            {
                hppname += ((char)schsymboldata[si]).ToString();
                si++;
            } //goback
            si = 1;
            // The loop body adds 12, so twicesymboldatapast255 starts at the name and skips it and
            // the string after it, landing on the next entry.
            for (; symboldata[si] != 65535; si = twicesymboldatapast255(si))
            {
                yy = si + 12;
                ppname = "";
                while (symboldata[yy] != 255)
                {
                    ppname += ((char)symboldata[yy]).ToString();
                    yy++;
                }//goback
                if (symboldata[si + 8] == schsymboldata[startadd + 8])
                {
                    // This jump happens before si += 12, so at label150 si is the start of the
                    // matching entry.
                    if (hppname == ppname) goto label150; //Symbol name already in database
                }
                si += 12;
            } //forend

            // into library new symbol not seen before
            // load index name of device
            si = getfromlib(startadd); // have this device in the library loaded
            // getfromlib leaves the file it matched loaded in tlibrary, so losi is an index into
            // tlibrary.
            if (si == 0) return 1;

            losi = si;

            // The definition's size in words is the distance to the next definition: one starting
            // at 1 with the next at 121 needs 120.
            si = tfulldioverschem(losi);
            si = si - losi;
            if (mmu(si, 7) != 1)
            {
                System.Windows.Forms.MessageBox.Show("No room in library for definition.");
                return 1;
            }

            si = losi;

            // Walks slibrary to its 65535 terminator, which the new definition overwrites.
            di = 1;
            for (; slibrary[di] != 65535; di = fulldioverschem(di))
            {
            }//forend

            // Header fields 2 and 3 are kept for the new symbol entry's fields 4 and 5 below.
            anote_refx = tlibrary[si + 2];
            anote_refy = tlibrary[si + 3];

            for (int cll = 1; cll <= schdefdatawidth; cll++)
            {
                slibrary[di] = tlibrary[si];
                si++;
                di++;
            }
        label50:
            xxx = tlibrary[si];
            slibrary[di] = xxx;
            si++;
            di++;
            if (xxx != 255)
            {
                goto label50;
            }
        //copyairwire2past255:
        label60:
            xxx = tlibrary[si];
            slibrary[di] = xxx;
            si++;
            di++;
            if (xxx != 65535)
            {
                goto label60;
            }
        label70:
            while (tlibrary[si] != 65535)
            {
                for (int cll = 1; cll <= 6; cll++)
                {
                    slibrary[di] = tlibrary[si];
                    si++;
                    di++;
                }

            label75:
                xxx = tlibrary[si];
                slibrary[di] = xxx;
                si++;
                di++;
                if (xxx != 255)
                {
                    goto label75;
                }
            }//goback
            // Copies the 65535 that closes the first list.
            slibrary[di] = tlibrary[si];
            si++;
            di++;
        label80:
            while (tlibrary[si] != 65535)
            {
                for (int cll = 1; cll <= 6; cll++)
                {
                    slibrary[di] = tlibrary[si];
                    si++;
                    di++;
                }
            }//goback
            slibrary[di] = tlibrary[si];
            si++;
            di++;
        label90:
            while (tlibrary[si] != 65535)
            {
                for (int cll = 1; cll <= 10; cll++)
                {
                    slibrary[di] = tlibrary[si];
                    si++;
                    di++;
                }
            //copykballpast255:
            label100:
                xxx = tlibrary[si];
                slibrary[di] = xxx;
                si++;
                di++;
                if (xxx != 255)
                {
                    goto label100;
                }
            }//goback
            slibrary[di] = tlibrary[si];
            si++;
            di++;

            // Restores the library terminator after the appended definition.
            slibrary[di] = 65535;

            // add hp to symboldata
            di = symboldata65535();
            bb = startadd;
            // 5000 is used as the starting position and also for fields 3 and 6.
            word = 5000;
            symboldata[di] = word;
            symboldata[di + 1] = word; // kats pos on screen

            symboldata[di + 2] = 0; // mirroring
            symboldata[di + 3] = word; // netnumber
            symboldata[di + 4] = anote_refx;
            symboldata[di + 5] = anote_refy;
            symboldata[di + 6] = word;

            symboldata[di + 7] = schsymboldata[bb + 7];
            symboldata[di + 8] = schsymboldata[bb + 8];
            symboldata[di + 9] = 0;
            symboldata[di + 10] = 0;
            symboldata[di + 11] = 0;

            bb += 12; //copy name
            di += 12;

        label190:
            xxx = schsymboldata[bb];
            symboldata[di] = xxx;
            di++;
            bb++;
            if (xxx != 255)
            {
                goto label190;
            }
        // A second 255-terminated string follows the name in both schematic and board entries.
        label210: // hppinnernumberstring
            xxx = schsymboldata[bb];
            symboldata[di] = xxx;
            di++;
            bb++;
            if (xxx != 255)
            {
                goto label210;
            }
            symboldata[di] = 65535;
            return 0;

        label150: // copy the symbol already on the board
            if (mmu(300, 6) != 1)
            {
                System.Windows.Forms.MessageBox.Show("No room to add symbol.");
                return 1;
            }
            di = symboldata65535();
            for (int cll = 1; cll <= 12; cll++)
            {
                symboldata[di] = symboldata[si];
                si++;
                di++;
            }
            // bb points back at the new entry's start, so selected header fields can be replaced
            // while fields 3 to 6, 8 and 9 keep the existing entry's values.
            bb = di - 12;
            symboldata[bb + 7] = schsymboldata[startadd + 7];
            symboldata[bb] = 5000;
            symboldata[bb + 1] = 5000;
            symboldata[bb + 2] = 0;
            symboldata[bb + 10] = 0;
            symboldata[bb + 11] = 0;
            do
            {
                xxx = symboldata[si];
                symboldata[di] = xxx;
                si++;
                di++;
            } while (xxx != 255);
            // The second string is taken from the schematic entry, found just after its name.
            si = schsymboldatapast255(startadd + 12);
            do
            {
                xxx = schsymboldata[si];
                symboldata[di] = xxx;
                si++;
                di++;
            } while (xxx != 255);
            symboldata[di] = 65535;
            return 0;

        }//addschematicsymbol

        /// <summary>
        /// Returns the index of symboldata's 65535 terminator, the point where a new entry is
        /// appended; returns 1 when symboldata is empty.
        /// </summary>
        int symboldata65535()
        {
            int si;

            //SYMBOLDATA65535:
            si = 1;
            for (; symboldata[si] != 65535; si = fulldioversymbol(si))
            {
            }
            return si;
        }

        /// <summary>
        /// Looks for a library definition with the same shape number (header word 5 against
        /// schematic field 8) and the same name as the schematic symbol at startadd. Each .plb file
        /// in the pcbcad52 folder under drivestring is loaded in turn into tlibrary, replacing the
        /// previous one, and searched. The first match returns its tlibrary index, with that file
        /// still loaded and extlibfname naming it. Returns 0 when no file matches or loadextlibfile
        /// returns 0.
        /// </summary>
        int getfromlib(int startadd)
        {
            int si, ax;
            int dx, bx;
            string hppname, checkppname;
            ax = schsymboldata[startadd + 8]; // shape number
            si = startadd + 12;
            hppname = "";
            while (schsymboldata[si] != 255)
            {
                hppname = hppname + ((char)schsymboldata[si]).ToString();
                si++;
            }//goback

            // search libraries for shape number
            // and if matched compare names
            string[] dirs = Directory.GetFiles(drivestring + "pcbcad52", "*.plb");
            foreach (string currentFile in dirs)
            {
                extlibfname = currentFile;
                if (loadextlibfile() == 0) return 0;

                si = 1;
                for (; tlibrary[si] != 65535; si = tfulldioverschem(si))
                {
                    if (tlibrary[si + 5] != ax) continue;
                    //check the name
                    bx = si + schdefdatawidth;
                    checkppname = "";
                    while (tlibrary[bx] != 255)
                    {
                        checkppname = checkppname + ((char)tlibrary[bx]).ToString();
                        bx++;
                    }////goback
                    if (hppname != checkppname) continue;
                    return si;
                }
            }
            return 0;
        }

        /// <summary>
        /// Reads schematicfname into schsymboldata, schtrackdata and schslibrary, each from index
        /// 1. The file has six blocks, each led by a 32-bit word count stored as two 16-bit words,
        /// low word first; the third, fourth and fifth blocks are read and discarded. If the file
        /// does not exist, a message is shown and Application.Exit is called; the return after it
        /// is what stops the reading, since Exit does not end this method.
        /// </summary>
        void schcommonload()
        {
            if (!File.Exists(schematicfname))
            {
                System.Windows.Forms.MessageBox.Show("File missing");
                Application.Exit();
                return;
            }

            int x, j, i;

            FileStream cfile = new FileStream(schematicfname, FileMode.Open, FileAccess.Read);
            BinaryReader streamr = new BinaryReader(cfile);

            j = (ushort)streamr.ReadInt16();
            // For example, the words 10 and then 1 give 10 + 65536 = 65546 words.
            j += (65536 * (ushort)streamr.ReadInt16());
            for (i = 1; i <= j; i++)
            {
                x = (ushort)streamr.ReadInt16();
                schsymboldata[i] = x;
            }

            j = (ushort)streamr.ReadInt16();
            j += (65536 * (ushort)streamr.ReadInt16());
            for (i = 1; i <= j; i++)
            {
                x = (ushort)streamr.ReadInt16();
                schtrackdata[i] = x;
            }

            j = (ushort)streamr.ReadInt16();
            j += (65536 * (ushort)streamr.ReadInt16());
            // Skipped blocks are still read so the stream reaches the next block's count.
            for (i = 1; i <= j; i++) x = streamr.ReadInt16();

            j = (ushort)streamr.ReadInt16();
            j += (65536 * (ushort)streamr.ReadInt16());
            for (i = 1; i <= j; i++) x = streamr.ReadInt16();

            j = (ushort)streamr.ReadInt16();
            j += (65536 * (ushort)streamr.ReadInt16());
            for (i = 1; i <= j; i++) x = streamr.ReadInt16();

            j = (ushort)streamr.ReadInt16();
            j += (65536 * (ushort)streamr.ReadInt16());
            for (i = 1; i <= j; i++)
            {
                x = (ushort)streamr.ReadInt16();
                schslibrary[i] = x;
            }

            // close file
            streamr.Close();
            cfile.Close();

        }//schcommonload

        /// <summary>
        /// Loads extlibfname into tlibrary with the same layout and terminator as loadtlibrary; the
        /// labels and gotos only route between the same sections in the same order. Returns 1
        /// whenever it returns; a missing or truncated file raises an exception instead.
        /// </summary>
        int loadextlibfile()
        {
            int nextretval, symnum, si;
            int retval = 0;
            FileStream cfile = new FileStream(extlibfname, FileMode.Open, FileAccess.Read);
            BinaryReader streamr = new BinaryReader(cfile);

            si = 1;
            while (true)
            {
                nextretval = (ushort)streamr.ReadInt16();
                if (nextretval == 65535)
                {
                    break;
                }
                tlibrary[si] = (ushort)nextretval;
                si++;

                for (int n = 1; n <= schdefdatawidth - 1; n++)
                {
                    nextretval = (ushort)streamr.ReadInt16();
                    tlibrary[si] = (ushort)nextretval;
                    si++;
                }

                while (true)
                {
                    nextretval = (ushort)streamr.ReadInt16();
                    tlibrary[si] = (ushort)nextretval;
                    si++;
                    if (nextretval == 255)
                    {
                        goto label123;
                    }
                }//goback
            label122:

                while (true)
                {
                    nextretval = (ushort)streamr.ReadInt16();
                    tlibrary[si] = (ushort)nextretval;
                    si++;
                    if (nextretval == 65535)
                    {
                        goto label127;
                    }
                }//goback
            label126:

                while (true)
                {
                    nextretval = (ushort)streamr.ReadInt16();
                    tlibrary[si] = (ushort)nextretval;
                    si++;
                    if (nextretval == 65535)
                    {
                        break;
                    }
                    for (int n = 1; n <= 5; n++)
                    {
                        nextretval = (ushort)streamr.ReadInt16();
                        tlibrary[si] = (ushort)nextretval;
                        si++;
                    }
                    while (true)
                    {
                        nextretval = (ushort)streamr.ReadInt16();
                        tlibrary[si] = (ushort)nextretval;
                        si++;
                        if (nextretval == 255)
                        {
                            break;
                        }
                    }//goback
                }
            label131:
                while (true)
                {
                    nextretval = (ushort)streamr.ReadInt16();
                    tlibrary[si] = (ushort)nextretval;
                    si++;
                    if (nextretval == 65535)
                    {
                        goto label135;
                    }
                }//goback
            label134:

                while (true)
                {
                    nextretval = (ushort)streamr.ReadInt16();
                    tlibrary[si] = (ushort)nextretval;
                    si++;
                    if (nextretval == 65535)
                    {
                        break;
                    }
                    for (int n = 1; n <= 9; n++)
                    {
                        nextretval = (ushort)streamr.ReadInt16();
                        tlibrary[si] = (ushort)nextretval;
                        si++;
                    }
                    while (true)
                    {
                        nextretval = (ushort)streamr.ReadInt16();
                        tlibrary[si] = (ushort)nextretval;
                        si++;
                        if (nextretval == 255)
                        {
                            break;
                        }
                    }//goback
                }
                // Jumps to the end of the loop body, so reading continues at the next definition
                // header.
                goto label90;  //newsymbol

            label123:
                goto label122;

            label127:
                goto label126;

            label135:
                goto label134;

            label90:;
            }//goback
            label121:;
            tlibrary[si] = 65535;

            retval = 1;

            streamr.Close();// close file
            cfile.Close();  // close file
            return retval;

        }//.qq

        /// <summary>
        /// Returns 1 if symboldata holds an entry with the same fields 7 and 8 and the same name as
        /// the schematic entry at startadd, otherwise 0.
        /// </summary>
        int schinpcb(int startadd)
        {
            // xx = 7a
            // sub3 and sub4

            int si, yy;
            string ppname, ppname1; // unique key.

            for (si = 1; symboldata[si] != 65535; si = twicesymboldatapast255(si))
            {
                if (symboldata[si + 7] == schsymboldata[startadd + 7])
                {
                    if (symboldata[si + 8] == schsymboldata[startadd + 8])
                    {
                        yy = startadd + 12;
                        ppname = "";
                        while (schsymboldata[yy] != 255)
                        {
                            ppname += ((char)schsymboldata[yy]).ToString();
                            yy++;
                        } //goback
                        yy = si + 12;
                        ppname1 = "";
                        while (symboldata[yy] != 255)
                        {
                            ppname1 += ((char)symboldata[yy]).ToString();
                            yy++;
                        }//goback
                        if (ppname == ppname1) return 1;
                    }
                }
                // Moves si to the name, so twicesymboldatapast255 can skip the two strings and
                // reach the next entry.
                si += 12;
            }//forend
            return 0;
        }//schinpcb

        //wonderfulfillopts
        void factorialoptnet()
        {
            // For each track that twoconnsq accepts and that has 3 to 8 records, counting the
            // first, it steps optnetarray through its states with incoptnetarray, measures each
            // state with ztryoptnet and zoptnetsinetlength, and keeps the shortest in
            // bestoptnetarray. That best state is rebuilt with tryoptnet and its optnettrack is
            // copied over the track's records; then field 2 of the first record becomes 65533 and
            // that of the others 0. Tracks outside that range are left unchanged.
            int si, di, ch, netlength, dxcount, tsi;

            //FACTORIALOPTNET:
            si = 1;
            while (true)
            {
                if (trackdata[si] == 65535)
                {
                    return;
                }
                si += 16;
                if (twoconnsq(si) != 0)
                {
                    //countall
                    di = si;
                    int chempty = 0;
                    while (trackdata[di] != 65534)
                    {
                        di += 9;
                        chempty++;
                    }//goback
                    // optnetdxcount and optnetsi are shared fields read by the optnet helpers.
                    optnetdxcount = chempty;
                    if (chempty >= 3)
                    {
                        if (chempty <= 8) // lets leave this for now
                        {
                            optnetsi = si;
                            // Starting from Int32.MaxValue means the first length measured is
                            // always kept as the best so far.
                            optnetbestnetlength = Int32.MaxValue;
                            dxcount = optnetdxcount;
                            // Fills both arrays with one 0 per record and a 255 end marker; with 4
                            // records both become 0,0,0,0,255.
                            di = 0;
                            ch = 0;
                            while (true)
                            {
                                optnetarray[di] = 0;
                                bestoptnetarray[ch] = 0;
                                di++;
                                ch++;
                                dxcount--;
                                if (dxcount == 0)
                                {
                                    break;
                                }
                            }//goback
                            optnetarray[di] = 255;
                            bestoptnetarray[ch] = 255;

                        // perfect crc swap recheck
                        label102:
                            ztryoptnet();
                            netlength = zoptnetsinetlength();
                            if (netlength < optnetbestnetlength)
                            {
                                optnetbestnetlength = netlength;
                                di = 0;
                            label113:
                                ch = optnetarray[di];
                                bestoptnetarray[di] = ch;
                                di++;
                                if (ch != 255)
                                {
                                    goto label113;
                                }
                            }
                            //rememberperfect
                            if (optnetarray[optnetdxcount - 2] == 1)
                            {
                                goto label212;
                            }
                            if (incoptnetarray() != 0)
                            {
                                goto label212;
                            }
                            goto label102;
                        label212:
                            // perfectkeeptoputright
                            di = 0;
                        label644:
                            ch = bestoptnetarray[di];
                            optnetarray[di] = ch;
                            di++;
                            if (ch != 255)
                            {
                                goto label644;
                            }
                            tryoptnet();
                            di = 1;
                            tsi = optnetsi;
                        // Copies optnettrack from index 1 over the records at optnetsi, its 65534
                        // included.
                        label72:
                            ch = optnettrack[di];
                            trackdata[tsi] = ch;
                            tsi++;
                            di++;
                            if (ch != 65534)
                            {
                                goto label72;
                            }
                            tsi = optnetsi;
                            trackdata[tsi + 2] = 65533;
                            while (true)
                            {
                                tsi += 9;
                                if (trackdata[tsi] == 65534)
                                {
                                    break;
                                }
                                trackdata[tsi + 2] = 0;
                            }
                        }
                    }
                }
                while (trackdata[si] != 65534) si += 9;
                si++;
            }//GOBACK
        }

        // THE SPINNER PUTS THE LAST PINS OPOSITE THEIR PARTNER
        void spinner()
        {
            // Calls spin on each track, passing the index of its name, then moves past the track's
            // 65534 to the next track.
            int si;

            si = 1;
            while (trackdata[si] != 65535)
            {
                spin(si);
                si += 16; 
                while (trackdata[si] != 65534) si += 9; 
                si++;
            }//goback
        }
    }
}

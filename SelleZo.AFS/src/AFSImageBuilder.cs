/*
 * Builds an in-memory AFS image from a code hex file and a calibration hex file. MergeAFSFiles
 * looks up the ECM type in ECUList.csv, which sits in the application base directory, to get the
 * code and calibration flash zones. It creates one 0xFF-filled section per zone, copies in the
 * overlapping hex data, and adds any code bytes lying between the last code zone and the first
 * calibration zone. MakeAFSImage then turns the merged sections into AFSSection objects and copies
 * the caller's image info. Finally it reads a four-byte checksum from the calibration file's
 * second-to-last line.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using SelleZo.Utils;

namespace SelleZo.AFS {
    /// <summary>
    /// Builds AFS Images from code and calibration hex files
    /// </summary>
    public class AFSImageBuilder {

        /// <summary>
        /// Flash zone of start and end address
        /// </summary>
        private struct FlashZone {

            /// <summary>
            /// Start address of zone
            /// </summary>
            public int start;
            /// <summary>
            /// End address of zone
            /// </summary>
            public int end;

            /// <summary>
            /// The end bound is exclusive: zones are filled for end - start bytes, and clipped data
            /// may reach end but not pass it.
            /// </summary>
            public FlashZone(int start, int end) {
                this.start = start; this.end = end;
            }
        }

        /// <summary>
        /// Make A new AFS Image
        /// </summary>
        /// <param name="info">AFS Image basic information</param>
        /// <param name="codeFileName">Code program file</param>
        /// <param name="calFileName">Calibration Program File</param>
        /// <returns>An AFS Image File</returns>
        public AFSImage MakeAFSImage(AFSImageInfo info, string codeFileName, string calFileName) {

            HexFile codeFile = new HexFile();
            HexFile calFile = new HexFile();

            codeFile.ReadFile(codeFileName);
            calFile.ReadFile(calFileName);

            // The merge must succeed before any image is built; it throws when no zones exist for
            // info.ECMType, so no partial image is returned.
            HexFile mergedCodeCal = MergeAFSFiles(codeFile, calFile, info);

            AFSImage imageFile = new AFSImage();

            foreach (HexSection section in mergedCodeCal.Sections) {
                AFSSection s = new AFSSection(section.BaseAddress, section.Length, section.Data);
                imageFile.Sections.Add(s);
            }
            // Password salts and hashes are copied as already-computed values, so the passwords
            // are not re-hashed and no new salt is drawn.
            imageFile.ImageInfo.AllowCalOnly = info.AllowCalOnly;
            imageFile.ImageInfo.CalComments = info.CalComments;
            imageFile.ImageInfo.CalVersion = info.CalVersion;
            imageFile.ImageInfo.CertType = info.CertType;
            imageFile.ImageInfo.Encrypted = info.Encrypted;
            imageFile.ImageInfo.EngineSize = info.EngineSize;
            imageFile.ImageInfo.FuelType = info.FuelType;
            imageFile.ImageInfo.HardwareVersion = info.HardwareVersion;
            imageFile.ImageInfo.ImagePasswordSalt = info.ImagePasswordSalt;
            imageFile.ImageInfo.ImagePasswordHash = info.ImagePasswordHash;
            imageFile.ImageInfo.OverridePasswordSalt = info.OverridePasswordSalt;
            imageFile.ImageInfo.OverridePasswordHash = info.OverridePasswordHash;
            imageFile.ImageInfo.SoftwareName = info.SoftwareName;
            imageFile.ImageInfo.SoftwareVersion = info.SoftwareVersion;
            imageFile.ImageInfo.UseImagePassword = info.UseImagePassword;
            imageFile.ImageInfo.UseOverridePassword = info.UseOverridePassword;
            imageFile.ImageInfo.ECMType = info.ECMType;

            // The checksum is parsed from the calibration file on disk again, not computed from
            // the merged sections.
            imageFile.ImageInfo.CheckSum = ReadCheckSum(calFileName);

            return imageFile;
        }

        /// <summary>
        /// Merge AFS Individual code and Calibration files
        /// </summary>
        /// <param name="codeFile">Code to Merge</param>
        /// <param name="calFile">Calibration to Merge</param>
        private HexFile MergeAFSFiles(HexFile codeFile, HexFile calFile, AFSImageInfo info) {


            FlashZone[] codezones = null;
            FlashZone[] calzones = null;

            char[] delim = { ',' };
            string[] line = null;
            string fuel1_start = "";
            string fuel1_end = "";
            string fuel2_start = "";
            string fuel2_end = "";
            string fuel3_start = "";
            string fuel3_end = "";
            string cal_start = "";
            string cal_end = "";
            int fuel1startInt = 0;
            int fuel1endInt = 0;
            int fuel2startInt = 0;
            int fuel2endInt = 0;
            int fuel3startInt = 0;
            int fuel3endInt = 0;
            int calstartInt = 0;
            int calendInt = 0;

            // The ECU list is always looked for in the application base directory, whatever the
            // current directory is.
            string ecuList = AppDomain.CurrentDomain.BaseDirectory + "ECUList.csv";
            string mergeLine = "";

            // Read the ECU List file to get the information about the flash addresses
            try {
                // If the file is absent, mergeLine stays empty and splits to one empty field,
                // which matches only an empty ECMType.
                if (System.IO.File.Exists(ecuList)) {
                    mergeLine = readECUList(ecuList, info);
                }
            } catch (Exception ex) {
                throw new Exception("Error reading ECU list file ", ex);
            }

            // readECUList falls back to the first line when nothing matches, so comparing the
            // first field here again rejects that fallback and leaves codezones null.
            line = mergeLine.Split(delim);
            // Define the zones
            if (line[0] == info.ECMType) {
                fuel1_start = line[1].Trim();
                fuel1_end = line[2].Trim();

                fuel1startInt = Convert.ToInt32(fuel1_start, 16);
                fuel1endInt = Convert.ToInt32(fuel1_end, 16);

                // The field count sets the number of code zones: 5 fields give one code zone, 7
                // give two and 9 give three; the last two fields are always the calibration zone.
                // Fields are parsed as hex, so "ECM1,8000,C000,C000,10000" gives code
                // 0x8000–0xC000 and calibration 0xC000–0x10000.
                if (line.Length == 5) {
                    cal_start = line[3].Trim();
                    cal_end = line[4].Trim();
                    codezones = new FlashZone[] { new FlashZone(fuel1startInt, fuel1endInt) };
                } else if (line.Length == 7) {
                    fuel2_start = line[3].Trim();
                    fuel2_end = line[4].Trim();

                    fuel2startInt = Convert.ToInt32(fuel2_start, 16);
                    fuel2endInt = Convert.ToInt32(fuel2_end, 16);

                    cal_start = line[5].Trim();
                    cal_end = line[6].Trim();

                    codezones = new FlashZone[] { new FlashZone(fuel1startInt, fuel1endInt), 
                        new FlashZone(fuel2startInt, fuel2endInt) };

                } else if (line.Length == 9) {
                    fuel2_start = line[3].Trim();
                    fuel2_end = line[4].Trim();
                    fuel3_start = line[5].Trim();
                    fuel3_end = line[6].Trim();

                    fuel2startInt = Convert.ToInt32(fuel2_start, 16);
                    fuel2endInt = Convert.ToInt32(fuel2_end, 16);
                    fuel3startInt = Convert.ToInt32(fuel3_start, 16);
                    fuel3endInt = Convert.ToInt32(fuel3_end, 16);

                    cal_start = line[7].Trim();
                    cal_end = line[8].Trim();

                    codezones = new FlashZone[] { new FlashZone(fuel1startInt, fuel1endInt), 
                        new FlashZone(fuel2startInt, fuel2endInt), new FlashZone(fuel3startInt, fuel3endInt)};
                }
                calstartInt = Convert.ToInt32(cal_start, 16);
                calendInt = Convert.ToInt32(cal_end, 16);
                calzones = new FlashZone[] { new FlashZone(calstartInt, calendInt) };
            }

            if (codezones == null) {
                throw new Exception("No flash zones for ECM type " + info.ECMType + " in the ECU list file.");
            }

            // Merge
            HexFile hFile = new HexFile();

            // Code sections are added to hFile before calibration sections. The gap step below
            // relies on that order when it indexes the last code section.
            foreach (FlashZone zone in codezones) {
                HexSection hSection = new HexSection();

                hSection.BaseAddress = zone.start;
                // Filling the whole zone with 0xFF first means bytes that no hex section supplies
                // stay 0xFF in the image.
                hSection.Fill(zone.start, zone.end - zone.start, 0xFF);
                hFile.Sections.Add(hSection);

                foreach (HexSection section in codeFile.Sections) {
                    // This clips the hex section to the zone. For example, a section at 0x7F00 of
                    // length 0x200 against zone 0x8000–0xC000 gives srcStart 0x8000 and srcEnd
                    // 0x8100, so offset 0x100 and length 0x100 are copied.
                    int srcStart = Math.Max(zone.start, section.BaseAddress);
                    int srcEnd = Math.Min(zone.end, section.BaseAddress + section.Length);

                    // A section wholly outside the zone ends up with srcEnd at or below
                    // zone.start, or srcStart at or past zone.end, and is skipped.
                    if (srcStart >= zone.start && srcStart < zone.end && srcEnd > zone.start && srcEnd <= zone.end) {

                        int srcOffset = srcStart - section.BaseAddress;
                        int srcLength = srcEnd - srcStart;

                        hSection.AddData(srcStart, section.Data, srcOffset, srcLength);
                    }
                }
            }

            // Calibration zones take data only from the calibration file, so code bytes inside a
            // calibration zone are ignored.
            foreach (FlashZone zone in calzones) {
                HexSection hSection = new HexSection();

                hSection.BaseAddress = zone.start;
                hSection.Fill(zone.start, zone.end - zone.start, 0xFF);
                hFile.Sections.Add(hSection);

                foreach (HexSection section in calFile.Sections) {
                    int srcStart = Math.Max(zone.start, section.BaseAddress);
                    int srcEnd = Math.Min(zone.end, section.BaseAddress + section.Length);

                    if (srcStart >= zone.start && srcStart < zone.end && srcEnd > zone.start && srcEnd <= zone.end) {

                        int srcOffset = srcStart - section.BaseAddress;
                        int srcLength = srcEnd - srcStart;

                        hSection.AddData(srcStart, section.Data, srcOffset, srcLength);
                    }
                }
            }

            // There is one merged section per zone at this point.
            System.Diagnostics.Trace.Assert(hFile.Sections.Count == codezones.Length + calzones.Length);

            // The gap between the last code zone's end and the first calibration zone's start is
            // treated as a zone of its own. Code data found there is added to the last code
            // section at its own address, beyond that zone's end.
            foreach (HexSection section in codeFile.Sections) {

                // The last code section sits at index codezones.Length - 1 because code sections
                // were added first.
                HexSection hSection = hFile.Sections[codezones.Length - 1];
                FlashZone lastCodeZone = codezones[codezones.Length - 1];
                FlashZone firstCalZone = calzones[0];

                FlashZone zone = new FlashZone(lastCodeZone.end, firstCalZone.start);

                int srcStart = Math.Max(zone.start, section.BaseAddress);
                int srcEnd = Math.Min(zone.end, section.BaseAddress + section.Length);

                if (srcStart >= zone.start && srcStart < zone.end && srcEnd > zone.start && srcEnd <= zone.end) {

                    int srcOffset = srcStart - section.BaseAddress;
                    int srcLength = srcEnd - srcStart;

                    hSection.AddData(srcStart, section.Data, srcOffset, srcLength);
                }
            }

            // The section count is checked again after the gap data has been added; any count
            // other than one per zone throws.
            if (hFile.Sections.Count != codezones.Length + calzones.Length) {
                throw new Exception("The code hex file contains invalid data between the code and calibration sections.");
            }

            return hFile;
        }

        /// <summary>
        /// Sums the bytes of each zone into a uint that wraps modulo 2^32. Each zone's section is
        /// matched by a base address equal to the zone start, and end - start bytes are read from
        /// index 0 of its data.
        /// </summary>
        private uint ChecksumZones(FlashZone[] zones, HexFile hex) {
            uint checksum = 0;

            foreach (FlashZone zone in zones) {
                HexSection section = null;

                foreach (HexSection hs in hex.Sections) {
                    if (hs.BaseAddress == zone.start) {
                        section = hs;
                        break;
                    }
                }

                System.Diagnostics.Trace.Assert(section != null, "Flash section not found in the given hex file.");

                int len = zone.end - zone.start;
                byte[] data = section.Data;

                for (uint i = 0; i < len; i++) {
                    checksum += data[i];
                }
            }

            return checksum;
        }

        /// <summary>
        /// Read checksum hex
        /// </summary>
        /// <param name="file">cal.hex file</param>
        public byte[] ReadCheckSum(string file) {
            // The inner catch adds the failing line index, and the outer catch wraps every error
            // again with the file name.
            try {
                string[] lines = System.IO.File.ReadAllLines(file);
                if (lines.Length == 0) throw new Exception("Invalid Hex file.");

                for (int i = 0; i < lines.Length; ++i) {
                    HexLine hl = new HexLine();
                    try {
                        // Records are parsed in order, so an EOF record met before the
                        // second-to-last line ends the scan.
                        hl.ParseLine(lines[i]);

                        switch (hl.Type) {
                            case HexLine.RecordType.Data:
                                // Only a data record on the second-to-last line counts; its last
                                // four data bytes are the checksum. For a 16-byte record these are
                                // bytes 12 to 15. The record needs at least four data bytes.
                                if (i == lines.Length - 2) {
                                    byte[] data = new byte[4];
                                    for (int index = 0; index < 4; index++) {
                                        data[index] = hl.Data[(hl.Length - 4) + index];
                                    }
                                    return data;
                                }
                                break;
                            // Reaching EOF before that line returns null, and the image then gets
                            // a null checksum.
                            case HexLine.RecordType.EOF:
                                return null;
                        }
                    } catch (Exception ex) {
                        throw new Exception("Error reading Hex file line at line " + i + ".", ex);
                    }
                }
                // Reached when no EOF record appears and the second-to-last line is not a data
                // record.
                throw new Exception("Hex file is missing the EOF record.");
            } catch (Exception ex) {
                throw new Exception("Error processing Hex file " + file + ".", ex);
            }
        }

        /// <summary>
        /// Read ECU List file to find flash addresses for the ECU Type
        /// </summary>
        /// <param name="file">ECU List file</param>
        /// <param name="info">AFSImageInfo</param>
        /// <returns>The line in the file for the ECU</returns>
        private string readECUList(string file, AFSImageInfo info) {
            // Returns the first line whose first comma-separated field equals info.ECMType
            // exactly, with case and spaces significant. Empty lines are skipped.
            char[] delim = { ',' };
            string[] line = null;
            string[] data = null;

            try {
                data = System.IO.File.ReadAllLines(file);

                if (data.Length == 0) throw new Exception("Invalid ECU list file.");

                for (int i = 0; i < data.Length; ++i) {
                    try {
                        if (data[i].Length > 0) {
                            line = data[i].Split(delim);

                            if (line[0] == info.ECMType) {
                                return data[i];
                            }
                        }
                    } catch {
                        // This replaces a line error with a generic message, so the original
                        // exception is not kept.
                        throw new Exception("Error reading ECU list file.");
                    }
                }

                // The fallback line's first field fails the ECM type check in MergeAFSFiles, so an
                // unmatched type still ends in the "No flash zones" exception.
                return data[0]; //If we don't find any match, return the first line of the list.
            } catch (Exception ex) {
                throw new Exception("Error reading ECU list file ", ex);
            }
        }

    }
}

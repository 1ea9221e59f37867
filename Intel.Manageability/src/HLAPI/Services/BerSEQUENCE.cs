/*
 * Decodes a run of BER tag-length-value records from a byte buffer into an ArrayList of values.
 * The values are ints, BerOCTETS, IPAddress objects, uint timestamps, int arrays for object
 * identifiers, and nested BerSEQUENCE objects. DecodeBER recurses into sequence tags and stops at
 * the first record whose header or body would run past the end, keeping what it has already
 * decoded.
 */
using System;
using System.Collections;
using System.Net;

namespace HLAPI.Services
{
    public class BerSEQUENCE
    {
        public ArrayList sequence;
        public BerSEQUENCE(ArrayList sequence)
        {
            this.sequence = sequence;
        }

        /// <summary>
        /// Clips the range to the buffer length, so a null buffer returns an empty sequence; a
        /// negative start ends decoding at once.
        /// </summary>
        public static BerSEQUENCE DecodeBER(byte[] buffer, int off, int len)
        {
            int i = off;
            int end = (buffer != null) ? Math.Min(off + len, buffer.Length) : off;
            ArrayList sequence = new ArrayList();
            while (buffer != null && i < end)
            {
                if (buffer != null)
                {
                    if (i < 0 || i + 2 > end)
                        break;
                    byte tag = buffer[i];
                    int taglen = buffer[i + 1];
                    // Long-form lengths: 0x81 reads one following length byte and 0x82 reads two
                    // big-endian bytes. In each case i moves past the extra bytes so that i + 2
                    // still points at the value, e.g. 0x82 0x01 0x00 gives length 256.
                    if (taglen == 0x81)
                    {
                        if (i + 3 > end)
                            break;
                        taglen = buffer[i + 2];
                        i++;
                    }
                    else if (taglen == 0x82)
                    {
                        if (i + 4 > end)
                            break;
                        taglen = (buffer[i + 2] << 8) + buffer[i + 3];
                        i += 2;
                    }
                    // A value that would reach past end stops the loop; the elements decoded so
                    // far are still returned.
                    if (taglen > end - (i + 2))
                        break;
                    // Tags not listed here add nothing but are still skipped over by the advance
                    // below.
                    switch (tag)
                    {
                        case 0x02: // Integer
                            int j;
                            int value = 0;
                            // Accumulates big-endian into an int, so 0x01 0x2C gives 300; a
                            // zero-length integer adds 0.
                            for (j = 0; j < taglen; j++)
                            {
                                value <<= 8;
                                value += buffer[i + 2 + j];
                            }
                            sequence.Add(value);
                            break;
                        case 0x04: // OctetString
                            byte[] octets = new byte[taglen];
                            Array.Copy(buffer, i + 2, octets, 0, taglen);
                            sequence.Add(new BerOCTETS(octets));
                            break;
                        case 0x40: // IP Address
                            byte[] ipstuff = new byte[taglen];
                            Array.Copy(buffer, i + 2, ipstuff, 0, taglen);
                            sequence.Add(new IPAddress(ipstuff));
                            break;

                        case 0x43: // Timestamp
                            if (taglen != 0)
                            {
                                // Big-endian accumulation in BER order, so bytes 0x01 0x00 give 256.
                                uint SysUpTime = 0;
                                for (int k = 0; k < taglen; k++)
                                    SysUpTime = (SysUpTime << 8) + buffer[i + 2 + k];
                                sequence.Add(SysUpTime);
                            }
                            else
                            {
                                // An empty timestamp adds uint 0, whereas an empty integer adds
                                // int 0.
                                sequence.Add((uint)0);
                            }
                            break;
                        case 0x06: // Object Identifier
                            ArrayList aR = new ArrayList();
                            if (taglen == 0)
                            {
                                sequence.Add(aR.ToArray(typeof(Int32)));
                                break;
                            }
                            // The first byte packs two arcs as 40*X+Y, so 0x2B (43) gives 1 and 3.
                            int value2 = buffer[i + 2];
                            aR.Add(value2 / 40);
                            aR.Add(value2 % 40);
                            for (int j2 = 1; j2 < taglen; j2++)
                            {
                                value2 = buffer[i + 2 + j2];
                                // A byte with the high bit set is joined with the next byte as
                                // base-128, e.g. 0x86 0x48 gives (6<<7)+72 = 840; a high-bit byte
                                // in last position is added raw.
                                if ((value2 & 0x80) != 0 && j2 + 1 < taglen)
                                {
                                    value2 = ((value2 & 0x7F) << 7) + buffer[i + 3 + j2];
                                    aR.Add(value2);
                                    j2++;
                                }
                                else
                                {
                                    aR.Add(value2);
                                }
                            }
                            sequence.Add(aR.ToArray(typeof(Int32)));
                            break;
                        // Both tags are decoded recursively over only their value bytes and added
                        // as a single nested element.
                        case 0xA4:
                        case 0x30: // Sequence
                            sequence.Add(BerSEQUENCE.DecodeBER(buffer, i + 2, taglen));
                            break;
                    }
                    // Skips the two header bytes plus the value; any long-form length bytes were
                    // already added to i above.
                    i += 2 + taglen;
                }
            }
            return new BerSEQUENCE(sequence);
        }
    }
}

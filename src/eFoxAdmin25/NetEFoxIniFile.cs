/*
 * Gets and sets one key at a time in an INI file at a fixed path, reading the whole file again on
 * each call and saving all its lines back on a write. Both calls find the key through FindKey,
 * which matches section and key names regardless of case. A missing file reads as empty, so a get
 * returns the default and a write creates the file.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace eFoxAdmin25
{
    // A plain INI file of [SECTION] and KEY=VALUE lines.
    public class NetEFoxIniFile
    {
        private readonly String cPath;

        public NetEFoxIniFile(String xPath)
        {
            cPath = xPath;
        }

        public String GetString(String cSection, String cKey, String cDefault)
        {
            List<String> aLines = ReadLines();
            Int32 nLine = FindKey(aLines, cSection, cKey, out _);

            // The value is everything after the first '=', trimmed, so "EPORT = 3" gives "3".
            return nLine < 0 ? cDefault : aLines[nLine].Substring(aLines[nLine].IndexOf('=') + 1).Trim();
        }

        public void WriteString(String cSection, String cKey, String cValue)
        {
            List<String> aLines = ReadLines();
            Int32 nLine = FindKey(aLines, cSection, cKey, out Int32 nEnd);

            if (nLine >= 0)
            {
                // The replaced line keeps its place but loses any spacing it had and takes the
                // key's casing as passed in.
                aLines[nLine] = cKey + "=" + cValue;
            }
            else
            {
                // A missing section is added as a header at the end, and the key goes right after
                // it.
                if (nEnd < 0)
                {
                    aLines.Add("[" + cSection + "]");
                    nEnd = aLines.Count;
                }
                // Otherwise the key goes after the section's last non-blank line, so with
                // "[EFOX]", "EPORT=3", a blank line and "[X]", it is inserted at index 2, ahead of
                // the blank.
                aLines.Insert(nEnd, cKey + "=" + cValue);
            }

            File.WriteAllLines(cPath, aLines);
        }

        private List<String> ReadLines()
        {
            return File.Exists(cPath) ? new List<String>(File.ReadAllLines(cPath)) : new List<String>();
        }

        // The index of the key's line in the section, or -1; nEnd is the index after the section's
        // last line, or -1 when the section is missing.
        private static Int32 FindKey(List<String> aLines, String cSection, String cKey, out Int32 nEnd)
        {
            Boolean lInSection = false;
            nEnd = -1;

            for (Int32 i = 0; i < aLines.Count; i++)
            {
                String cLine = aLines[i].Trim();

                if (cLine.StartsWith("["))
                {
                    // A repeated section header is searched again and moves nEnd to that copy, and
                    // the first matching key in file order wins.
                    lInSection = String.Equals(cLine.Trim('[', ']').Trim(), cSection, StringComparison.OrdinalIgnoreCase);
                    if (lInSection) { nEnd = i + 1; }
                }
                else if (lInSection && cLine.Length > 0)
                {
                    nEnd = i + 1;
                    Int32 nEq = cLine.IndexOf('=');
                    // nEq > 0 skips lines that have no '=' or that start with it.
                    if (nEq > 0 && String.Equals(cLine.Substring(0, nEq).Trim(), cKey, StringComparison.OrdinalIgnoreCase)) { return i; }
                }
            }
            return -1;
        }
    }
}

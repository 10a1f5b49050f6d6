/*
 * Small file helpers: one splits a path into its folder and base name, the other reads a key=value
 * file into a Hashtable that is both filled through ref and returned.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace com.renreto.thermfw.dotnet.crr.util {
    [StandardModule()]
    public sealed class MCRRUtil {
        // [0] the folder, [1] the file name without its extension
        public static string[] ExtractPathAndFileName(string path) {
            return new string[] { Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) };
        }

        // key=value a line; blank lines and '#' lines are skipped
        public static Hashtable LoadProperties(string path, ref Hashtable props, int codePage, bool throwErrors) {
            string[] lines;
            try {
                // A missing or unreadable file, or an unknown code page, goes to the catch, which
                // rethrows when throwErrors is set and otherwise returns null with props
                // untouched.
                lines = File.ReadAllLines(path, Encoding.GetEncoding(codePage));
            }
            catch (Exception) {
                if (throwErrors) {
                    throw;
                }
                return null;
            }
            if (props == null) {
                props = new Hashtable();
            }
            foreach (string line in lines) {
                string l = line.Trim();
                int eqPos = l.IndexOf("=");
                // eqPos < 1 drops lines with no '=' and lines with an empty key such as "=x".
                if (l.Length == 0 || l.StartsWith("#") || eqPos < 1) {
                    continue;
                }
                // Only the first '=' splits, so "a=b=c" gives key a and value "b=c"; a later
                // duplicate key overwrites the earlier one.
                props[l.Substring(0, eqPos).Trim()] = l.Substring(eqPos + 1).Trim();
            }
            return props;
        }
    }
}

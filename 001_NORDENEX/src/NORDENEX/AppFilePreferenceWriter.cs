/*
 * Keeps string preferences as key=value lines in a UTF-8 file under the user's local application
 * data folder. The constructor loads the file once into a dictionary. Get and Set touch only that
 * dictionary, and nothing reaches disk until Write replaces the whole file with it. A missing,
 * unopenable or empty file leaves the dictionary empty, so Get returns empty strings until values
 * are set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace NORDENEX
{
    unsafe class AppFilePreferenceWriter : IPreferenceSystem
    {
        /// <summary>
        /// Loaded entries plus any Set calls; Get reads from it and Write writes exactly its
        /// contents.
        /// </summary>
        private Dictionary<string, string> m_prefs;

        public AppFilePreferenceWriter()
        {
            m_prefs = new Dictionary<string,string>();

            if( !System.IO.File.Exists(FileName) )
                return;

            Stream p_stream = null;
            try
            {
                p_stream = new FileStream(FileName, FileMode.Open, FileAccess.Read);
            }
            catch(IOException)
            {
				return; //File isn't accessible - don't save preferences.
            }
            
			// Files over 1048576 bytes (1 MiB) throw instead of loading, so constructing this
			// class can fail.
			if( p_stream.Length > 1048576 )
            {
                p_stream.Dispose();
                //Too large to be a preferences file - might be virus
                throw new InvalidCastException(String.Format(
                    "Preferences file is too large and has most likely " +
                    "been corrupted or altered by another application. " +
                    "The file name is \"{0}\". It is recommended that " +
                    "this file be deleted.", FileName));
            }

            if (0 == p_stream.Length)
            {
                p_stream.Dispose();
                return;
            }

            byte[] p_buffer = new byte[((int)p_stream.Length)];
            p_stream.Position = 0;
            p_stream.Read(p_buffer, 0, (int)p_stream.Length);

            p_stream.Close();
            p_stream.Dispose();

            String p_str = Encoding.UTF8.GetString(p_buffer);
            string[] p_lineStrings = null;
            
            // Write ends lines with \r\n, so any \r selects that separator; otherwise bare \n is
            // used, and empty lines are dropped either way.
            if(p_str.Contains("\r"))
            {
                p_lineStrings = p_str.Split(new string[]{"\r\n"}, StringSplitOptions.RemoveEmptyEntries);
            }
            else
            {
                p_lineStrings = p_str.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }

            foreach(string line in p_lineStrings)
            {
                // Lines without '=' are skipped. The key is the text before the first '=' and the
                // value is the text up to the next one, so "a=b" gives key a and value b. A
                // repeated key keeps its last value.
                if(line.Contains("="))
                {
                    string[] p_lineParts = line.Split(new char[]{'='});

                    if(p_lineParts != null)
                    {
                        if(p_lineParts.Length >= 2)
                        {
                            m_prefs[p_lineParts[0]] = p_lineParts[1];
                        }
                    }
                }
            }
        }

        public string FileName
        {
            get
            {
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\NORDENEXPrefs.dat";
            }
        }

        public string Get(String propertyName)
        {
            if(m_prefs.ContainsKey(propertyName))
            {
                return m_prefs[propertyName];
            }
            else
            {
                // An unknown key gives an empty string, not null, so a missing key looks the same
                // as an empty stored value.
                return string.Empty;
            }
        }

        public void Set(String propertyName, String value)
        {
            m_prefs[propertyName] = value;
        }

        public bool Write()
        {
            Stream p_stream = null;
            try
            {
                // FileMode.Create truncates any existing file, so entries are never appended to
                // old content.
                p_stream = new FileStream(FileName, FileMode.Create, FileAccess.Write);
            }
            catch(IOException)
            {
                return false; //File isn't accessible, ignore request. Same as Read in constructor.
            }
            catch(UnauthorizedAccessException)
            {
                return false; //Read-only file or no write rights.
            }

            foreach(KeyValuePair<string, string> p_pr in m_prefs)
            {
                // Each entry is written in the key=value plus \r\n form that the constructor
                // parses back.
                byte[] p_buffer = Encoding.UTF8.GetBytes(p_pr.Key + "=" + p_pr.Value + "\r\n");
                p_stream.Write(p_buffer, 0, p_buffer.Length);
            }

            p_stream.Close();
            p_stream.Dispose();

            return true;
        }
    }
}

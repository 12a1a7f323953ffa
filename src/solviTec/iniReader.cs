/*
 * Looks up a value by scanning a text file line by line for a prefix, returning "259" when nothing
 * is found.
 */
using System;
using System.IO;

namespace solviTec
{
    public class iniReader
    {
        private const int MAX_ENTRY = 32768;
        private string m_Filename;
        private string m_Section;


        public iniReader(string file)
        {
            this.Filename = file;
        }


        public string Filename
        {
            get { return m_Filename; }
            set { this.m_Filename = value; }
        }


        /// <summary>
        /// Every line starting with section overwrites result, so the last match wins. For example,
        /// section "code=" with line "code=0" returns "0". A missing file, no match or a read error
        /// leaves "259".
        /// </summary>
        public string getResult(string section)
        {

            string result="259";

            try
            {

                if (File.Exists(this.Filename))
                {

                    using (StreamReader sr = new StreamReader(this.Filename))
                    {

                        String line;

                        while ((line = sr.ReadLine()) != null)
                        {
                            if (line.StartsWith(section))
                            {
                                result = line.Substring(section.Length);
                            }

                        }

                    }

                }

            }
            catch
            {

            }

            return result;
        
        }
    }
}

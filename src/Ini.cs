/*
 * Keeps the settings of an ini file in the application folder, named after the given name, as a
 * synchronized Hashtable of key/value strings. The constructor reads the file as Shift_JIS lines
 * of key=value, get returns a value or an empty string, and save writes every key back,
 * overwriting the file. On top of the table sit a list of login names kept in two keys, a
 * comma-separated color list, and a reversible pair of password scrambling methods, getpass and
 * getpass2.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections; 
using System.IO;
using System.Reflection;

namespace GSyncCalendar
{
    public class Ini
    {
        private String inifilepath;
        /// <summary>
        /// Holds the values read from the file plus all later changes; save writes exactly its
        /// contents, in the Hashtable's own enumeration order.
        /// </summary>
        public  Hashtable ht = Hashtable.Synchronized(new Hashtable());
        
        /// <summary>
        /// Wraps a code above 126 back into the printable range 33..126 in steps of 94, recursing
        /// until it fits; for example, 130 becomes 36.
        /// </summary>
        public int newint(int cn)
        {
            if (cn > 126)
            {
                cn = cn - 126;
                cn = cn + 32;
                return newint(cn);
            }
            return cn;
        }

        /// <summary>
        /// Inverse of newint: a code below 33 is raised by 94 until it reaches 33 or more; for
        /// example, 30 becomes 124.
        /// </summary>
        public int newint2(int cn)
        {
            if (cn < 33)
            {
                cn = cn + 126;
                cn = cn - 32;
                return newint2(cn);
            }
            return cn;
        }

        //ログイン名追加
        public bool addLogin(String login){
                if ((login == null) || (login.Length == 0))
                {	return false;
                }

                // newlogin1 holds tab-separated entries, each a three-digit counter followed by a
                // name, such as "002user\t001Default"; newlogin2 holds the next counter.
                String s1 = (String)ht["newlogin1"];

                if ((s1 != null) &&(s1.Length > 0)){
                        // Duplicates are checked against names without their prefixes; when
                        // newlogin1 is empty, no check runs and no Default entry is created.
                        foreach (String ss in getLogin(false))
                        {
                                if (ss.Equals(login)) return false;
                        }
                }

                // The new name goes first, and the existing entries keep their own prefixes.
                String s = login;
                if ((s1 != null) && (s1.Length>0))
                {
                        foreach (String ss in getLogin(true))
                        {
                                if (ss.Length > 0) s = s + "\t" + ss;
                        }
                }

                // The counter starts at 1 when newlogin2 is absent; otherwise it must parse as an
                // integer.
                int i = 1;
                if (ht.Contains("newlogin2")) i = int.Parse((String)ht["newlogin2"]);
                ht["newlogin1"] = (i.ToString("000") + s);
                i = i + 1;
                ht["newlogin2"] = i.ToString();
                return true;
        }
        public String[] getLogin(bool isfull){
                String[] s = null;
                String s1 = (String)ht["newlogin1"];
                // An empty list is seeded with a Default entry, which also advances the counter,
                // so even a read can change the table.
                if ((s1 == null) || (s1.Length == 0))
                {
                        int i = 1;
                        if (ht.Contains("newlogin2")) i = int.Parse((String)ht["newlogin2"]);
                        ht["newlogin1"] = (i.ToString("000") + "Default");
                        i = i + 1;
                        ht["newlogin2"] = i.ToString();
                        s1 = (String)ht["newlogin1"];
                }
                s = s1.Split('\t');

                if (isfull == true){
                          return s;
                }

                        // The result keeps the length of the split array; empty entries are
                        // skipped, leaving null slots at the end.
                        String[] s2 = new String[s.Length];
                        int j = 0;
                        foreach (String ss in s)
                        {
                                if (ss.Length > 0)
                                {
                                       s2[j] = ss.Substring(3);
                                       j = j + 1;
                                }
                        }


                return s2;
        }

        // パスワードを暗号化
        public String getpass(String moto)
        {
            if ((moto == null) || (moto.Length == 0)) return "";

            // Pads the password with 10 to 49 random characters from 33..125 (Next excludes its
            // upper bound), so the output varies with the tick-count seed.
            System.Random random = new System.Random(System.Environment.TickCount);

            int len1 = random.Next(10, 50);
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < len1; i++)
            {
                int asc = random.Next(33, 126);
                sb.Append((char)asc);
            }
            String key = sb.ToString();

            // The first output character carries the key length plus 33, which getpass2 reads back
            // to undo the shift and cut the key; a 20-character key gives code 53.
            int len = key.Length + 33;
            char[] charArray = (moto + key).ToCharArray();
            StringBuilder sb2 = new StringBuilder();
            sb2.Append((char)len);
            for (int i = 0; i < charArray.Length; i++)
            {
                // 33～126以外の文字（空白、日本語など）はずらすと戻せないので、そのまま
                if (charArray[i] >= 33 && charArray[i] <= 126)
                {
                    // The character at index i is shifted by (i+1)*len and wrapped into 33..126;
                    // with len 53, 'A' (65) at index 0 becomes 118, 'v'.
                    charArray[i] = (char)newint(charArray[i] + (i + 1) * len);
                }
                sb2.Append(charArray[i]);

            }
            return sb2.ToString();
        }

        // パスワードを暗号化解除
        public String getpass2(String moto)
        {
            if ((moto == null) || (moto.Length == 0)) return "";

            char[] charArray = moto.ToCharArray();
            // The encoded character at index i was shifted by i*len because the length character
            // sits at index 0; for example, 118 - 53 = 65 gives 'A' back.
            int len = charArray[0];
            StringBuilder sb2 = new StringBuilder();
            for (int i = 1; i < charArray.Length; i++)
            {
                if (charArray[i] >= 33 && charArray[i] <= 126)
                {
                    charArray[i] = (char)newint2(charArray[i] - len * i);
                }
                sb2.Append(charArray[i]);
            }
            String ss = sb2.ToString();
            // Removes the trailing random key, whose length is len minus 33.
            ss = ss.Substring(0, ss.Length - (len - 33));
            return ss;
        }

        public static String GetAppPath(){
            return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// Returns "" when the file does not exist and "err" when reading throws.
        /// </summary>
        public static String readfile(String filename)
        {
            String s = "";
            try
            {
                if (System.IO.File.Exists(filename))
                {
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(filename, Encoding.GetEncoding("Shift_Jis")))
                    {
                        s = sr.ReadToEnd();
                    }
                }
            }
            catch { s = "err"; }
            return s;
        }

        /// <summary>
        /// Overwrites any existing file, writing in Shift_JIS.
        /// </summary>
        public static void writeFile(String filename, String str)
        {
            System.IO.StreamWriter sw = new System.IO.StreamWriter(filename, false, Encoding.GetEncoding("Shift_Jis"));
            sw.Write(str);
            sw.Close();
        }

        public Ini(String name){
                this.inifilepath = System.IO.Path.Combine(GetAppPath(), name + ".ini");

                String s = readfile(this.inifilepath);
                // Splitting on both characters leaves empty strings between CR and LF; they
                // contain no '=' and are skipped.
                String[] array = s.Split("\r\n".ToCharArray());

                foreach (String ss in array)
                {
                        if (ss.StartsWith("password="))  ht["password"] = ss.Substring(9);
                        else if (ss.StartsWith("password1=")) ht["password1"] = ss.Substring(10);
                        else if (ss.StartsWith("password2=")) ht["password2"] = ss.Substring(10);
                        else if (ss.StartsWith("password3=")) ht["password3"] = ss.Substring(10);
                        else if (ss.StartsWith("password4=")) ht["password4"] = ss.Substring(10);
                        else if (ss.StartsWith("password5=")) ht["password5"] = ss.Substring(10);
                        else {
                                // Splits at the first '=' only, so values may contain '='; lines
                                // without '=' are ignored, and a later duplicate key overwrites an
                                // earlier one.
                                String[] ss2 = ss.Split("=".ToCharArray(), 2);
                                if (ss2.Length == 2)
                                {
                                       ht[ss2[0]] = ss2[1];
                                }
                        }
                }
        }

        public int[] getColors()
        {
            // Every comma-separated part must parse as an integer, or int.Parse throws.
            if (ht.ContainsKey("cclr"))
            {
                return Array.ConvertAll<String, int>(
                    ht["cclr"].ToString().Split(",".ToCharArray()), value => int.Parse(value));
            }
            else
            {
                return null;
            }
        }

        public void setColors(int[] intArray)
        {
            // A null or empty array removes the key rather than storing an empty value.
            if ((intArray != null) && (intArray.Length > 0))
            {
                String[] strArray = Array.ConvertAll<int, String>(intArray, value => value.ToString());
                ht["cclr"] = String.Join(",", strArray);
                return;
            }
            if (ht.ContainsKey("cclr"))
            {
                ht.Remove("cclr");
            }
        }

        public String get(String str) {
                if (ht.Contains(str))
                {
                       return ht[str].ToString();
                }
                return "";
        }

        public void save()
        {
            StringBuilder newini = new StringBuilder();
            foreach (String s in ht.Keys)
            {
                newini.Append(s);
                newini.Append("=");
                newini.Append(ht[s]);
                newini.Append("\r\n");
            }
            writeFile(this.inifilepath, newini.ToString());
        }

    }
}

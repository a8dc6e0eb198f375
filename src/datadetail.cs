/*
 * Keeps a table of records in three parallel lists that share one index, loaded from a file at
 * construction and written back through Util. ary0 holds each record's lookup key, ary1 its
 * string-array fields and ary2 one extra string. Lookups scan ary0 for the first equal key and
 * then use that index in the other two lists, so every change must move or remove all three lists
 * together. Edits set a dirty flag, and save() writes ary1 and ary2 only when that flag is set.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Util.Store;
using Google.Apis.Http;


namespace GSyncCalendar
{
    public class datadetail
    {
        /// <summary>
        /// Keys used by every lookup; update stores element 0 of the record here, so a key normally
        /// equals the record's first field.
        /// </summary>
        public ArrayList ary0;
        public ArrayList ary1;
        public ArrayList ary2;
        /// <summary>
        /// Dirty flag set by edits and cleared by save(); sort() does not set it, so a sort alone
        /// is not written.
        /// </summary>
        bool issave = false;

        /// <summary>
        /// Writes the current records, then discards and reloads all three lists from the same
        /// file, so they hold exactly what the file gives back.
        /// </summary>
        public void reflesh_()
        {

            Util.writeFile(filename, ary1, ary2);            
            ary0 = null;
            ary1 = null;
            ary2 = null;            
            Util.readFile(filename, out ary0, out ary1, out ary2);
        }

        string filename = "";
        public datadetail(string file)
        {            
            filename = file;
            Util.readFile(filename, out ary0, out ary1, out ary2);
        }

        /// <summary>
        /// Swaps entries i and k in all three lists at once, which keeps them aligned.
        /// </summary>
        void sortchange(int i ,int k){
            string a   = (string)ary0[i];
            string[] a1 = (string[])ary1[i];
            string a2 = (string)ary2[i];

            ary0[i] = ary0[k];
            ary1[i] = ary1[k];
            ary2[i] = ary2[k];

            ary0[k] = a;
            ary1[k] = a1;
            ary2[k] = a2;

        }
        /// <summary>
        /// Exchange sort on the record fields: field 2 descending, then field 1 ascending, then
        /// field 0 ascending, using culture-aware string comparison. For example, if i has field 2
        /// "a" and k has "b", then "a".CompareTo("b") &lt; 0, so they swap and "b" comes first.
        /// Each record needs at least three fields.
        /// </summary>
        public void sort()
        {
            for (int i = 0; i < ary0.Count-1; i++)
            {
                for (int k = i+1; k < ary0.Count; k++)
                {
                    string[] ary1i = (string[])ary1[i];
                    string[] ary1k = (string[])ary1[k];

                    if (ary1i[2] == ary1k[2])
                    {
                        if (ary1i[1] == ary1k[1])
                        {                        
                            if (ary1i[0].CompareTo(ary1k[0]) > 0 )
                            {
                                sortchange(i, k);
                            }
                        }
                        else if (ary1i[1].CompareTo(ary1k[1]) > 0)
                        {
                            sortchange(i, k);
                        }
                    }
                    else if (ary1i[2].CompareTo(ary1k[2]) < 0)
                    {
                        sortchange(i, k);
                    }                    
                }
            }
        }

        /// <summary>
        /// Moves entry i one place toward the front; only the lower bound is checked, so i must be
        /// a valid index.
        /// </summary>
        public void up(int i)
        {
            
            if (i > 0)
            {
                issave = true;
                string a = (string)ary0[i];
                string[] a1 = (string[])ary1[i];
                string a2 = (string)ary2[i];
                
                ary0[i] = ary0[i - 1];
                ary1[i] = ary1[i - 1];
                ary2[i] = ary2[i - 1];

                ary0[i - 1] = a;
                ary1[i - 1] = a1;
                ary2[i - 1] = a2;
            }
        }

        /// <summary>
        /// Moves entry i one place toward the end; the last entry stays where it is.
        /// </summary>
        public void down(int i)
        {
            
            if (i < ary0.Count -1)
            {
                issave = true;
                string a = (string)ary0[i];
                string[] a1 = (string[])ary1[i];
                string a2 = (string)ary2[i];

                ary0[i] = ary0[i + 1];
                ary1[i] = ary1[i + 1];
                ary2[i] = ary2[i + 1];

                ary0[i + 1] = a;
                ary1[i + 1] = a1;
                ary2[i + 1] = a2;
            }
        }
        
        /// <summary>
        /// Returns field j of the record with key str, or "" when the key is absent.
        /// </summary>
        public string get_from_0_to_1(string str, int j)
        {
            int i = get_0(str);
            return get_1(i, j);
        }

        /// <summary>
        /// Returns "" for a negative or too-large i, or when the record has no field j.
        /// </summary>
        public string get_1(int i, int j)
        {
            if (i < 0) return "";
            if (ary1.Count > i)
            {
                string[] sary = (string[])ary1[i];
                if (sary.Length > j)
                {
                    return sary[j];
                }
            }

            return "";
        }

        public string get_2(int i)
        {
            if (ary2.Count > i && i >= 0 )
            {
                
                return (string)ary2[i];
                
            }
            return "";
        }

        /// <summary>
        /// Linear search returning the first matching index, or -1.
        /// </summary>
        public int get_0(string str)
        {
            for (int i = 0; i < ary0.Count; i++ )
            {
                if (str == (string)ary0[i])
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Sets the dirty flag even when no key matches.
        /// </summary>
        public void set(string str, int j, string str2)
        {
            issave = true;
            for (int i = 0; i < ary0.Count; i++)
            {
                if (str == (string)ary0[i])
                {
                    string[] sary = (string[])ary1[i];
                    if (sary.Length > j)
                    {
                        sary[j] = str2;
                        return;
                    }
                    else
                    {
                        // Grows the record to j+1 fields. For example, a 3-field record with j = 5
                        // gets 6 slots, and slots 3 and 4 stay null.
                        string[] sary2 = new string[j + 1];

                        for (int k = 0; k <= sary.Length - 1; k++)
                        {
                            sary2[k] = sary[k];
                        }
                        sary2[j] = str2;
                        ary1[i] = sary2;
                        return;
                    }
                }
            }

        }
        /// <summary>
        /// Same as set by key, but addresses the record by index; an index past the end does
        /// nothing.
        /// </summary>
        public void set(int i, int j, string str)
        {
            issave = true;
            if (ary1.Count > i)
            {
                string[] sary = (string[])ary1[i];
                if (sary.Length > j)
                {
                    sary[j] = str;
                    return;
                }
                else
                {
                    string[] sary2 = new string[j + 1];

                    for (int k = 0; k <= sary.Length - 1; k++)
                    {
                        sary2[k] = sary[k];
                    }
                    sary2[j] = str;
                    ary1[i] = sary2;
                    return;
                }
            }


        }

        /// <summary>
        /// Hands out the stored array itself, so changing str1 changes the record without setting
        /// the dirty flag.
        /// </summary>
        public int get(string str,out string[] str1 ,out string str2)
        {
            for (int i = 0; i < ary0.Count; i++)
            {
                if (str == (string)ary0[i])
                {
                    str1 = (string[])ary1[i];
                    str2 = (string)ary2[i];
                    return i;
                }
            }
            str1 = null;
            str2 = null;
            return -1;
        }

        public void update(string[] str1, string str2)
        {
            update(str1[0], str1, str2);
        }

        /// <summary>
        /// Replaces the entry keyed str and rekeys it to str1[0], or appends a new entry when str
        /// is not found; str1 must have at least one element.
        /// </summary>
        public void update(string str, string[] str1, string str2)
        {
            issave = true;
            for (int i = 0; i < ary0.Count; i++)
            {
                if (str == (string)ary0[i])
                {
                    ary0[i] = str1[0];
                    ary1[i] = str1;
                    ary2[i] = str2;
                    return;
                }
            }
            ary0.Add(str1[0]);
            ary1.Add(str1);
            ary2.Add(str2);

        }

        /// <summary>
        /// Removes only the first entry with a matching key, and sets the dirty flag even if none
        /// matches.
        /// </summary>
        public void delete(string str)
        {
            issave = true;
            for (int i = 0; i < ary0.Count; i++)
            {
                if (str == (string)ary0[i])
                {
                    ary0.RemoveAt(i);
                    ary1.RemoveAt(i);
                    ary2.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Writes only ary1 and ary2, and only when something has marked the data dirty.
        /// </summary>
        public void save()
        {
            if(issave)
            {
                Util.writeFile(filename, ary1, ary2);
                issave = false;
            }
        }
       

    }
}

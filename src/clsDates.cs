/*
 * Keeps a list of clsDate entries identified by eventID and fills it from a datadetail, skipping
 * IDs already present. It orders entries by start date plus start time, removes linked or
 * file-read entries for a month, and copies stored text colors onto matching entries. After
 * copying, it empties the color table, so each stored color is applied once.
 */
using System;
using System.Collections;

namespace GSyncCalendar
{
    public class clsDates
    {
        public ArrayList aryData = new ArrayList();
        // 送信した予定の文字色（Googleには無い）：予定ID → fore_color
        public Hashtable htLocalColor = new Hashtable();

        /// <summary>
        /// The Hashtable argument is ignored, and both collections start empty.
        /// </summary>
        public clsDates(Hashtable h)
        {
        }

        /// <summary>
        /// This is a linear scan that returns the first match, or null if no entry has the ID.
        /// </summary>
        public clsDate get(string eventID)
        {
            foreach (clsDate cd in aryData)
            {
                if (cd.eventID.Equals(eventID))
                {
                    return cd;
                }
            }
            return null;
        }

        public void setDatadetail(datadetail ad)
        {
            // ary0, ary1 and ary2 are read as parallel arrays indexed together: the ID, a string
            // array and a string.
            for (int i = 0; i < ad.ary0.Count; i++)
            {
                if (get((string)ad.ary0[i]) == null)
                {
                    clsDate cd = new clsDate();
                    cd.setStrs((string[])ad.ary1[i], (string)ad.ary2[i]);
                    aryData.Add(cd);
                }
            }
        }

        public void add(clsDate cd)
        {
            aryData.Add(cd);
        }

        public void sort()
        {
            ArrayList buf = new ArrayList(aryData);
            aryData.Clear();
            foreach (clsDate cd in buf)
            {
                int i = 0;
                // The keys are compared as concatenated strings, and equal keys advance past each
                // other, which keeps ties in their original order. For example, with A
                // ("0101","0900") followed by B ("0101","0800"), B stops at index 0 and lands
                // before A.
                while (i < aryData.Count && (((clsDate)aryData[i]).datefrom + ((clsDate)aryData[i]).timefrom)
                    .CompareTo(cd.datefrom + cd.timefrom) <= 0)
                {
                    i++;
                }
                aryData.Insert(i, cd);
            }
        }

        // 受信で見つからなかった連携済みの予定（Google側で削除）を消す
        public void deleteMonth(string ym, string type, bool all, int idx)
        {
            // The loop runs backwards so that RemoveAt does not shift entries it has not yet
            // visited.
            for (int i = aryData.Count - 1; i >= 0; i--)
            {
                clsDate cd = (clsDate)aryData[i];
                // An entry whose idx equals the idx argument is always kept, and the type test is
                // skipped when all is true.
                if ((cd.sts == clsDate.int_1_googleLink || cd.sts == clsDate.int_2_fileRead)
                    && cd.datefrom.StartsWith(ym) && (all || cd.type.Equals(type)) && cd.idx != idx)
                {
                    aryData.RemoveAt(i);
                }
            }
        }

        public void setLocalColor()
        {
            foreach (clsDate cd in aryData)
            {
                if (htLocalColor.ContainsKey(cd.eventID))
                {
                    cd.fore_color = (string)htLocalColor[cd.eventID];
                }
            }
            htLocalColor.Clear();
        }
    }
}

/*
 * Checks the data layer without opening any form. A month file written through datadetail and read
 * back into clsDates must keep every field of an event. A missing file or folder must read as
 * empty, and loading the same datadetail twice must add each event once. sort must order events by
 * date and then by start time, and isAdd must filter by period and search words. Tests that touch
 * files call Helper.Reset first, so each one starts without a data folder.
 */
using System;
using System.Collections;
using System.IO;
using GSyncCalendar;
using Xunit;

namespace GSyncCalendar.Tests
{
    public class DataTests
    {
        [Fact]
        public void MonthFileRoundTripKeepsEveryField()
        {
            Helper.Reset();
            string file = Util.GetDataPath("202612.txt");
            clsDate cd = Helper.NewEvent("e1", "会議", "20261208", "1000", "1130");
            // The memo holds a tab, a CRLF and a literal backslash-n, so the file format must
            // escape its own separators; the getStrs comparison below needs all three back
            // unchanged.
            cd.data = "一行目\t列\r\n二行目\\n";
            cd.sts = clsDate.int_3_update;
            cd.uri_old = "old@example.com";
            cd.fore_color = "-65536";
            cd.rm_method.Add("popup");
            cd.rm_time.Add("10");
            cd.rm_type.Add("Minutes");
            clsDate linked = Helper.NewEvent("e2", "linked", "20261209", "0000", "0000");
            // The event is saved as int_1_googleLink, but the test expects it to come back as
            // int_2_fileRead, so the status after reading tells an event read from a file apart.
            linked.sts = clsDate.int_1_googleLink;
            linked.chkAll = true;

            datadetail ad = new datadetail(file);
            ad.update(cd.getStrs(), cd.getStr());
            ad.update(linked.getStrs(), linked.getStr());
            ad.save();

            clsDates cds = new clsDates(new Hashtable());
            cds.setDatadetail(new datadetail(file));
            clsDate back = cds.get("e1");
            Assert.Equal(cd.getStrs(), back.getStrs());
            // getStr joins the reminder lists as method, time and type, so one reminder reads
            // popup,10,Minutes.
            Assert.Equal("popup,10,Minutes", back.getStr());
            // user_old was never set, and after reading it must be null, not an empty string.
            Assert.Null(back.user_old);
            Assert.Equal(clsDate.int_2_fileRead, cds.get("e2").sts);
            Assert.True(cds.get("e2").chkAll);
        }

        [Fact]
        public void MissingFileReadsEmpty()
        {
            datadetail ad = new datadetail(Path.Combine(Helper.AppPath, "nothing.txt"));
            Assert.Empty(ad.ary0);
            Assert.Empty(Util.GetFileList(Path.Combine(Helper.AppPath, "nofolder")));
        }

        [Fact]
        public void SetDatadetailAddsAnEventOnce()
        {
            Helper.Reset();
            datadetail ad = new datadetail(Util.GetDataPath("202612.txt"));
            ad.update(Helper.NewEvent("e1", "a", "20261208", "1000", "1100").getStrs(), "");
            clsDates cds = new clsDates(new Hashtable());
            cds.setDatadetail(ad);
            // The same datadetail is loaded twice and e1 must appear once, so setDatadetail must
            // not add an eventID twice.
            cds.setDatadetail(ad);
            Assert.Single(cds.aryData);
        }

        [Fact]
        public void SortIsByDateThenTime()
        {
            clsDates cds = new clsDates(new Hashtable());
            cds.add(Helper.NewEvent("c", "c", "20261209", "0900", "1000"));
            cds.add(Helper.NewEvent("b", "b", "20261208", "1300", "1400"));
            cds.add(Helper.NewEvent("a", "a", "20261208", "0800", "0900"));
            // b and a share 20261208, so their order comes from timefrom, 0800 before 1300; c
            // comes last on its later date, although its 0900 is earlier than b's 1300.
            cds.sort();
            Assert.Equal("a", ((clsDate)cds.aryData[0]).eventID);
            Assert.Equal("b", ((clsDate)cds.aryData[1]).eventID);
            Assert.Equal("c", ((clsDate)cds.aryData[2]).eventID);
        }

        [Fact]
        public void IsAddFiltersByPeriodAndWords()
        {
            clsDate cd = Helper.NewEvent("e", "打ち合わせ", "20261208", "1000", "1100");
            cd.place = "会議室";
            // An empty word list matches anything in the period, 会議 matches through place rather
            // than title, and a period that starts on 20261209 excludes an event on 20261208.
            Assert.True(cd.isAdd("", "20261201", "20261231"));
            Assert.True(cd.isAdd("会議", "20261201", "20261231"));
            Assert.False(cd.isAdd("出張", "20261201", "20261231"));
            Assert.False(cd.isAdd("", "20261209", "20261231"));
        }
    }
}

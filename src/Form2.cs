using System;
using System.Collections;
using System.Windows.Forms;

namespace GSyncCalendar
{
    // TODO(issue 4): the event editor
    public class Form2 : Form
    {
        public Form2(Hashtable h)
        {
        }
    }
}

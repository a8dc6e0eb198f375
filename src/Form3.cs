using System;
using System.Collections;
using System.Windows.Forms;

namespace GSyncCalendar
{
    // TODO(issue 5): settings
    public class Form3 : Form
    {
        public Form3(Hashtable h)
        {
        }
    }
}

/*
 * Edits the reminder list of one clsDate in a small dialog, showing its rm_method, rm_time and
 * rm_type lists as rows of a three-column ListView with Japanese labels. The constructor keeps
 * references to the clsDate and to a caller's ArrayList, and fills a two-way table between the
 * Japanese labels and the stored English words. Load turns the stored values into rows, and the
 * add, update and delete buttons change rows and push a 1 onto the caller's list. Closing the form
 * clears the three lists and rebuilds them from the rows, and the text box handler decides which
 * buttons are enabled.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace GSyncCalendar {
    public class Form6 : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.ComboBox comboBox2;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button btnUpd;
        private System.Windows.Forms.Button button4;

        /// <summary>
        /// Two-way map in which each Japanese label maps to its stored English word and each word
        /// maps back, so one table serves both Load (word to label) and FormClosing (label to
        /// word).
        /// </summary>
        private Hashtable ht = new Hashtable();
        private clsDate cd_F6 = null;
        /// <summary>
        /// Caller-owned list; each add, update or delete appends 1, so its growth records every
        /// change made in this dialog.
        /// </summary>
        private System.Collections.ArrayList fm2_return = null;
        /// <summary>
        /// Concatenated kind, time and unit of the selected row as last loaded or saved; the update
        /// button is enabled only while the edit fields differ from it.
        /// </summary>
        private string strback = "";
        public Form6(ref clsDate cd, ref System.Collections.ArrayList f2)
        {
            this.InitializeComponent();
            this.fm2_return = f2;
            this.cd_F6 = cd;

            ht["日"] = "Days";
            ht["分"] = "Minutes";
            ht["時"] = "Hours";
            ht["Days"] = "日";
            ht["Minutes"] = "分";
            ht["Hours"] = "時";
            ht["メール"] = "email";
            ht["ポップアップ"] = "popup";
            ht["email"] = "メール";
            ht["popup"] = "ポップアップ";

        }

        /// <summary>
        /// Re-runs the text box check so that changing the notification kind re-evaluates which
        /// buttons are allowed.
        /// </summary>
        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.textBox1_TextChanged(null, null);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Adds a row in column order kind, time, unit; the new row is not selected, so update
            // and delete stay disabled until a row is chosen.
            ListViewItem lstvi = new ListViewItem(comboBox2.Text);
            lstvi.SubItems.Add(textBox1.Text);
            lstvi.SubItems.Add(comboBox1.Text);
            listView1.Items.Add(lstvi);
            btnUpd.Enabled = false;
            button4.Enabled = false;
            this.fm2_return.Add(1);
        }

        private void button4_Click(object sender, EventArgs e)
        {
            // Assumes a selected row; the delete button is enabled only while SelectedItems is
            // non-empty.
            this.listView1.SelectedItems[0].Remove();
            this.fm2_return.Add(1);
            strback ="";
            btnUpd.Enabled = false;
            button4.Enabled = false;
        }

        private void button3_Click(object sender, EventArgs e)
        {
            this.listView1.SelectedItems[0].Text = comboBox2.Text;
            this.listView1.SelectedItems[0].SubItems[1].Text = textBox1.Text;
            this.listView1.SelectedItems[0].SubItems[2].Text = comboBox1.Text;
            this.fm2_return.Add(1);
            // Records the saved values so TextChanged keeps the update button off until a field is
            // edited again.
            strback = comboBox2.Text + textBox1.Text + comboBox1.Text;
            btnUpd.Enabled = false;
            button4.Enabled = false;
        }

        /// <summary>
        /// Paints every row white, then highlights the given row unless its kind text is empty.
        /// </summary>
        private void list_selected(ListViewItem item)
        {
            int a = listView1.Items.Count;
            for (int i = 0; i < a; i++)
            {
                listView1.Items[i].BackColor = Color.White;
            }
            if (item.Text.Length > 0) item.BackColor = Color.CadetBlue;
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.listView1.SelectedItems.Count > 0)
            {
                // For example, a row ポップアップ / 10 / 分 gives strback "ポップアップ10分"; copying those same
                // values into the edit fields below leaves update disabled.
                strback = this.listView1.SelectedItems[0].Text + this.listView1.SelectedItems[0].SubItems[1].Text + this.listView1.SelectedItems[0].SubItems[2].Text;
                list_selected(this.listView1.SelectedItems[0]);
                btnUpd.Enabled = false;
                button4.Enabled = true;
                comboBox2.Text = this.listView1.SelectedItems[0].Text;
                textBox1.Text = this.listView1.SelectedItems[0].SubItems[1].Text;
                comboBox1.Text = this.listView1.SelectedItems[0].SubItems[2].Text;
            }
            else
            {
                btnUpd.Enabled = false;
                button4.Enabled = false;
            }
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // A non-numeric, empty or non-positive time either makes int.Parse throw or fails
                // this test, and both fall through to disable all three action buttons; the
                // designer default "00" parses to 0 and disables them.
                if (int.Parse(textBox1.Text) > 0)
                {
                    button1.Enabled = true;
                    // Update needs a selection and at least one field differing from strback;
                    // delete needs only a selection.
                    btnUpd.Enabled = listView1.SelectedItems.Count > 0 && !(strback.Equals(comboBox2.Text + textBox1.Text + comboBox1.Text));
                    button4.Enabled = listView1.SelectedItems.Count > 0;
                    return;
                }
            }
            catch { }
            button1.Enabled = false;
            btnUpd.Enabled = false;
            button4.Enabled = false;
        }

        private void Form6_Load(object sender, EventArgs e)
        {
            for (int i = 0; i < cd_F6.rm_method.Count; i++)
            {
                // Each stored method and type must be a key of ht, such as "popup" or "Minutes";
                // the lookup turns it into the label shown.
                ListViewItem lstvi = new ListViewItem(ht[cd_F6.rm_method[i].ToString()].ToString());
                lstvi.SubItems.Add(cd_F6.rm_time[i].ToString());
                lstvi.SubItems.Add(ht[cd_F6.rm_type[i].ToString()].ToString());
                listView1.Items.Add(lstvi);
            }
            listView1.Columns[0].Width = 57;
            listView1.Columns[1].Width = 38;
            listView1.Columns[2].Width = 38;
            if (listView1.Items.Count > 0)
            {
                // Selecting the first row raises SelectedIndexChanged, which copies that row into
                // the edit fields.
                listView1.Items[0].Selected = true;
                listView1.Items[0].Focused = true;
                listView1.Items[0].EnsureVisible();
            }
            else
            {
                // With no rows, setting "1" raises TextChanged, which enables the add button.
                textBox1.Text = "1";
                btnUpd.Enabled = false;
                button4.Enabled = false;
            }
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.textBox1_TextChanged(null, null);
        }

        private void Form6_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs however the form closes, so the clsDate ends up holding exactly the rows on
            // screen, with times stored as the typed text.
            cd_F6.rm_method.Clear();
            cd_F6.rm_time.Clear();
            cd_F6.rm_type.Clear();
            for (int i = 0; i < listView1.Items.Count; i++)
            {
                // Labels map back through ht to "email" or "popup" and to "Days", "Minutes" or
                // "Hours".
                cd_F6.rm_method.Add(ht[listView1.Items[i].Text]);
                cd_F6.rm_time.Add(listView1.Items[i].SubItems[1].Text);
                cd_F6.rm_type.Add(ht[listView1.Items[i].SubItems[2].Text]);
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.btnUpd = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(2, 3);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(155, 97);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "通知";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "時間";
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "単位";
            this.columnHeader3.Width = 38;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(2, 131);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(38, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "追加";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(134, 131);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(23, 23);
            this.button2.TabIndex = 2;
            this.button2.Text = "閉";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "分",
            "時",
            "日"});
            this.comboBox1.Location = new System.Drawing.Point(118, 106);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(39, 20);
            this.comboBox1.TabIndex = 3;
            this.comboBox1.Text = "日";
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // comboBox2
            // 
            this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Items.AddRange(new object[] {
            "メール",
            "ポップアップ"});
            this.comboBox2.Location = new System.Drawing.Point(2, 106);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new System.Drawing.Size(74, 20);
            this.comboBox2.TabIndex = 4;
            this.comboBox2.Text = "ポップアップ";
            this.comboBox2.SelectedIndexChanged += new System.EventHandler(this.comboBox2_SelectedIndexChanged);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(80, 106);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(32, 19);
            this.textBox1.TabIndex = 5;
            this.textBox1.Text = "00";
            this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // btnUpd
            // 
            this.btnUpd.Location = new System.Drawing.Point(46, 131);
            this.btnUpd.Name = "btnUpd";
            this.btnUpd.Size = new System.Drawing.Size(38, 23);
            this.btnUpd.TabIndex = 6;
            this.btnUpd.Text = "更新";
            this.btnUpd.UseVisualStyleBackColor = true;
            this.btnUpd.Click += new System.EventHandler(this.button3_Click);
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(90, 131);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(38, 23);
            this.button4.TabIndex = 7;
            this.button4.Text = "削除";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // Form6
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(161, 162);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.btnUpd);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.comboBox2);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.listView1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "Form6";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "通知";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form6_FormClosing);
            this.Load += new System.EventHandler(this.Form6_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }

}

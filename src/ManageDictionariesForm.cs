/*
 * Lets the user edit a list of dictionary definitions, each with a name, a code page and a
 * dictionary file. The constructor fills the list box with clones of the caller's definitions.
 * Selecting an entry loads its values into the text boxes, and each TextChanged handler writes
 * edits straight into the selected clone. Done checks that names are unique and that every file
 * exists, then replaces DictionaryDefinitions with the edited list. Cancel leaves
 * DictionaryDefinitions as it was passed in.
 */
#region References
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
#endregion

namespace DLTool
{
	public class ManageDictionariesForm : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Button m_doneButton;
        private System.Windows.Forms.Button m_cancelButton;
        private System.Windows.Forms.TextBox m_nameTextBox;
        private System.Windows.Forms.TextBox m_filenameTextBox;
        private System.Windows.Forms.TextBox m_codePageTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button m_newButton;
        private System.Windows.Forms.Button m_deleteButton;
        private System.Windows.Forms.Button m_browseButton;
        private System.Windows.Forms.OpenFileDialog m_openFileDialog;
        private ListBox m_listBox;
        /// <summary>
        /// Holds the caller's list until Done succeeds, then holds a new list of the edited clones
        /// in list box order; callers read it after the dialog closes.
        /// </summary>
        public ArrayList DictionaryDefinitions;
        private GroupBox groupBox1;
        private Label label4;
        private Label label5;
        private System.ComponentModel.Container components = null;

		/// <summary>
		/// No entry starts selected, so the edit boxes and browse button stay disabled, as the
		/// designer set them, until the user picks one.
		/// </summary>
		public ManageDictionariesForm(ArrayList dictDefs)
		{
            InitializeComponent();

            // The dialog edits copies of the caller's definitions, and Done hands back a new list
            // of them, so Cancel leaves the caller's list and definitions as they were.
            DictionaryDefinitions = dictDefs;

            foreach(object obj in dictDefs)
            {
                // Anything that is not a DictionaryDefinition is left out, as the Dictionary menu
                // leaves it out, so Done writes back only the good entries.
                DictionaryDefinition def = obj as DictionaryDefinition;
                if(def != null)
                    m_listBox.Items.Add(new DictDefListItem(def.Clone()));
            }
		}

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ManageDictionariesForm));
            this.m_listBox = new System.Windows.Forms.ListBox();
            this.m_doneButton = new System.Windows.Forms.Button();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_nameTextBox = new System.Windows.Forms.TextBox();
            this.m_filenameTextBox = new System.Windows.Forms.TextBox();
            this.m_codePageTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_newButton = new System.Windows.Forms.Button();
            this.m_deleteButton = new System.Windows.Forms.Button();
            this.m_browseButton = new System.Windows.Forms.Button();
            this.m_openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_listBox
            // 
            this.m_listBox.ItemHeight = 16;
            this.m_listBox.Location = new System.Drawing.Point(8, 128);
            this.m_listBox.Name = "m_listBox";
            this.m_listBox.Size = new System.Drawing.Size(272, 148);
            this.m_listBox.TabIndex = 4;
            this.m_listBox.SelectedIndexChanged += new System.EventHandler(this.m_listBox_SelectedIndexChanged);
            // 
            // m_doneButton
            // 
            this.m_doneButton.Location = new System.Drawing.Point(288, 128);
            this.m_doneButton.Name = "m_doneButton";
            this.m_doneButton.Size = new System.Drawing.Size(64, 32);
            this.m_doneButton.TabIndex = 0;
            this.m_doneButton.Text = "D&one";
            this.m_doneButton.Click += new System.EventHandler(this.m_doneButton_Click);
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Location = new System.Drawing.Point(288, 168);
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.Size = new System.Drawing.Size(64, 32);
            this.m_cancelButton.TabIndex = 1;
            this.m_cancelButton.Text = "&Cancel";
            this.m_cancelButton.Click += new System.EventHandler(this.m_cancelButton_Click);
            // 
            // m_nameTextBox
            // 
            this.m_nameTextBox.Enabled = false;
            this.m_nameTextBox.Location = new System.Drawing.Point(128, 280);
            this.m_nameTextBox.MaxLength = 50;
            this.m_nameTextBox.Name = "m_nameTextBox";
            this.m_nameTextBox.Size = new System.Drawing.Size(152, 22);
            this.m_nameTextBox.TabIndex = 5;
            this.m_nameTextBox.Text = "";
            this.m_nameTextBox.TextChanged += new System.EventHandler(this.m_nameTextBox_TextChanged);
            // 
            // m_filenameTextBox
            // 
            this.m_filenameTextBox.Enabled = false;
            this.m_filenameTextBox.Location = new System.Drawing.Point(128, 328);
            this.m_filenameTextBox.Name = "m_filenameTextBox";
            this.m_filenameTextBox.Size = new System.Drawing.Size(152, 22);
            this.m_filenameTextBox.TabIndex = 7;
            this.m_filenameTextBox.Text = "";
            this.m_filenameTextBox.TextChanged += new System.EventHandler(this.m_filenameTextBox_TextChanged);
            // 
            // m_codePageTextBox
            // 
            this.m_codePageTextBox.Enabled = false;
            this.m_codePageTextBox.Location = new System.Drawing.Point(128, 304);
            this.m_codePageTextBox.Name = "m_codePageTextBox";
            this.m_codePageTextBox.Size = new System.Drawing.Size(152, 22);
            this.m_codePageTextBox.TabIndex = 6;
            this.m_codePageTextBox.Text = "";
            this.m_codePageTextBox.TextChanged += new System.EventHandler(this.m_codePageTextBox_TextChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(24, 280);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 23);
            this.label1.TabIndex = 9;
            this.label1.Text = "Name:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(16, 328);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(96, 23);
            this.label2.TabIndex = 11;
            this.label2.Text = "Dictionary File:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(24, 304);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(88, 23);
            this.label3.TabIndex = 10;
            this.label3.Text = "Code Page:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_newButton
            // 
            this.m_newButton.Location = new System.Drawing.Point(288, 208);
            this.m_newButton.Name = "m_newButton";
            this.m_newButton.Size = new System.Drawing.Size(64, 32);
            this.m_newButton.TabIndex = 2;
            this.m_newButton.Text = "&New";
            this.m_newButton.Click += new System.EventHandler(this.m_newButton_Click);
            // 
            // m_deleteButton
            // 
            this.m_deleteButton.Location = new System.Drawing.Point(288, 248);
            this.m_deleteButton.Name = "m_deleteButton";
            this.m_deleteButton.Size = new System.Drawing.Size(64, 32);
            this.m_deleteButton.TabIndex = 3;
            this.m_deleteButton.Text = "&Delete";
            this.m_deleteButton.Click += new System.EventHandler(this.m_deleteButton_Click);
            // 
            // m_browseButton
            // 
            this.m_browseButton.Enabled = false;
            this.m_browseButton.Location = new System.Drawing.Point(288, 328);
            this.m_browseButton.Name = "m_browseButton";
            this.m_browseButton.Size = new System.Drawing.Size(64, 24);
            this.m_browseButton.TabIndex = 8;
            this.m_browseButton.Text = "&browse";
            this.m_browseButton.Click += new System.EventHandler(this.m_browseButton_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                    this.label4,
                                                                                    this.label5});
            this.groupBox1.Location = new System.Drawing.Point(8, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(344, 104);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 16);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(328, 32);
            this.label4.TabIndex = 0;
            this.label4.Text = "You probably don\'t want to be messing with this.  ";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 48);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(328, 48);
            this.label5.TabIndex = 1;
            this.label5.Text = "If you do happen to have an EDICT-formatted dictionary file that you want to use" +
                " with DLTool, then you can load it here.";
            // 
            // ManageDictionariesForm
            // 
            this.AcceptButton = this.m_doneButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.CancelButton = this.m_cancelButton;
            this.ClientSize = new System.Drawing.Size(360, 359);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.groupBox1,
                                                                          this.m_browseButton,
                                                                          this.m_deleteButton,
                                                                          this.m_newButton,
                                                                          this.label3,
                                                                          this.label2,
                                                                          this.label1,
                                                                          this.m_codePageTextBox,
                                                                          this.m_filenameTextBox,
                                                                          this.m_nameTextBox,
                                                                          this.m_cancelButton,
                                                                          this.m_doneButton,
                                                                          this.m_listBox});
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(368, 392);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(368, 392);
            this.Name = "ManageDictionariesForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Manage Dictionaries";
            this.TopMost = true;
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Validates every entry before building the result, and returns on the first failure with
        /// the dialog still open and DictionaryDefinitions unchanged.
        /// </summary>
        private void m_doneButton_Click(object sender, System.EventArgs e)
        {
            ArrayList defs = new ArrayList();

            foreach(object obj1 in m_listBox.Items)
            {
                DictDefListItem item1 = obj1 as DictDefListItem;
                // Compares each entry against every other entry by reference and then by name. For
                // example, clicking New twice without renaming gives two entries named "new
                // dictionary", and Done refuses both.
                foreach(object obj2 in m_listBox.Items)
                {
                    if(obj1 != obj2)
                    {
                        DictDefListItem item2 = obj2 as DictDefListItem;
                        if(item1.DictDef.Language.Equals(item2.DictDef.Language))
                        {
                            MessageBox.Show("Can't have two dictionaries with same name!!");
                            return;
                        }
                    }
                }
                // verify that file exists
                if(!System.IO.File.Exists(item1.DictDef.Filename))
                {
                    MessageBox.Show("Can't find dictionary file " + item1.DictDef.Filename);
                    return;
                }
                defs.Add(item1.DictDef);
            }
            // Only reached when every entry passed both checks.
            DictionaryDefinitions = defs;

            DialogResult = DialogResult.OK;
            Close();            
        }

        private void m_cancelButton_Click(object sender, System.EventArgs e)
        {        
            // The designer already sets this button's DialogResult to Cancel, so this only repeats
            // it before closing.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// The new definition is not a clone, since nothing else refers to it. Its default name
        /// clashes with a second new entry until one of them is renamed.
        /// </summary>
        private void m_newButton_Click(object sender, System.EventArgs e)
        {
            DictionaryDefinition def = new DictionaryDefinition();
            def.Language = "new dictionary";
            m_listBox.Items.Add(new DictDefListItem(def));
        }

        private void m_deleteButton_Click(object sender, System.EventArgs e)
        {
            if(m_listBox.SelectedItem != null)
                m_listBox.Items.Remove(m_listBox.SelectedItem);
        }

        /// <summary>
        /// Only the text box is set here; its TextChanged handler then copies the path into the
        /// selected definition. Cancelling the file dialog leaves the path as it was.
        /// </summary>
        private void m_browseButton_Click(object sender, System.EventArgs e)
        {
            DialogResult result = m_openFileDialog.ShowDialog();
            if(result != DialogResult.OK)
                return;
            
            m_filenameTextBox.Text = m_openFileDialog.FileName;
        }

        private void m_listBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            DictDefListItem item = m_listBox.SelectedItem as DictDefListItem;
            if(item == null)
            {
                m_nameTextBox.Enabled = false;
                m_codePageTextBox.Enabled = false;
                m_filenameTextBox.Enabled = false;
                m_browseButton.Enabled = false;
                // Clearing these boxes fires their TextChanged handlers, but with nothing selected
                // they write nothing.
                m_nameTextBox.Text = "";
                m_codePageTextBox.Text = "";
                m_filenameTextBox.Text = "";
                return;
            }

            m_nameTextBox.Enabled = true;
            m_codePageTextBox.Enabled = true;
            m_filenameTextBox.Enabled = true;
            m_browseButton.Enabled = true;

            // Filling these boxes fires their TextChanged handlers, which write the same values
            // back into this item.
            m_nameTextBox.Text = item.DictDef.Language;
            m_codePageTextBox.Text = item.DictDef.CodePage.ToString();
            m_filenameTextBox.Text = item.DictDef.Filename;
        }

        private void m_nameTextBox_TextChanged(object sender, System.EventArgs e)
        {
            if(sender != m_nameTextBox)
                return;

            DictDefListItem item = m_listBox.SelectedItem as DictDefListItem;
            // The list box label comes from ToString, which reads Language; setting the item
            // again makes the list show the new name.
            if(item != null)
            {
                item.DictDef.Language = m_nameTextBox.Text;
                m_listBox.Items[m_listBox.SelectedIndex] = item;
            }
        }

        private void m_codePageTextBox_TextChanged(object sender, System.EventArgs e)
        {
            if(sender != m_codePageTextBox)
                return;
            
            DictDefListItem item = m_listBox.SelectedItem as DictDefListItem;
            // Text that does not parse as an int keeps the last valid code page. For example,
            // typing "93" stores 93; adding an "x" to give "93x", or clearing the box, leaves 93
            // stored while the box shows other text.
            try
            {
                if(item != null)
                    item.DictDef.CodePage = int.Parse(m_codePageTextBox.Text);
            }
            catch(FormatException) {}
            catch(OverflowException) {}
        }

        private void m_filenameTextBox_TextChanged(object sender, System.EventArgs e)
        {
            if(sender != m_filenameTextBox)
                return;
            
            DictDefListItem item = m_listBox.SelectedItem as DictDefListItem;
            if(item != null)
                item.DictDef.Filename = m_filenameTextBox.Text;
        }

        /// <summary>
        /// Wraps a definition so the list box shows its Language through ToString. The item holds a
        /// reference to the definition, so edits made through it change the definition that Done
        /// returns.
        /// </summary>
        private class DictDefListItem
        {
            public DictionaryDefinition DictDef;

            public DictDefListItem(DictionaryDefinition def)
            {
                DictDef = def;
            }

            public override string ToString()
            {
                return DictDef.Language;
            }
        }
    }
}

/*
 * A Windows Forms tool that watches the clipboard and shows dictionary entries for whatever text
 * is copied. The constructor builds the menus, reads dictionary definitions from dicts.ini and
 * settings from dltool.ini with a BinaryFormatter, and then starts a background STA thread that
 * polls the clipboard. When the copied text changes, that thread uses Invoke to run Lookup on the
 * UI thread. Lookup queries the shared m_dictionary with m_matchMode and writes the results into
 * the rich text box. Menu handlers change the mode, dictionary or options and then repeat the
 * lookup on the current clipboard text. m_enabled is written on the UI thread and read by the
 * polling thread.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;
using System.Threading;

namespace DLTool
{
	public class MainForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem m_alwaysOnTopMenuItem;
		private System.Windows.Forms.MenuItem m_quitMenuItem;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem m_aboutMenuItem;
		private System.Windows.Forms.RichTextBox m_richTextBox;
		private System.Windows.Forms.MenuItem m_fontMenuItem;
		private System.Windows.Forms.MenuItem m_exactMatchMenuItem;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem m_looseMatchMenuItem;
		private System.Windows.Forms.MenuItem m_subMatchMenuItem;
		/// <summary>
		/// The mode passed to every Dictionary.Lookup call. SetMatchMode keeps the six match-mode
		/// menu checks in step with it.
		/// </summary>
		private Dictionary.MatchMode m_matchMode = Dictionary.MatchMode.Loose;
		private System.Windows.Forms.MenuItem m_subphraseMatchMenuItem;
		private System.Windows.Forms.MenuItem m_popupOnLookupMenuItem;
		private System.Windows.Forms.MenuItem m_saveOptionsMenuItem;
		private MenuItem m_reverseLookupMenuItem;
		private MenuItem m_dictsMenuItem;
		private MenuItem m_manageDictionariesMenuItem;
		private MenuItem menuItem8;
		/// <summary>
		/// A single formatter reads and writes both dicts.ini and dltool.ini. It must exist before
		/// LoadDictionaries and LoadOptions run.
		/// </summary>
		private IFormatter m_formatter;
		/// <summary>
		/// Holds the objects read from dicts.ini in file order. Entries that are not
		/// DictionaryDefinition are skipped when the menu is built. It becomes an empty list when
		/// reading fails.
		/// </summary>
		private ArrayList m_dictDefs;
		/// <summary>
		/// The definition whose file is loaded in m_dictionary. It is null after a failed load.
		/// SetDictionary compares against it by reference to skip reloading.
		/// </summary>
		private DictionaryDefinition m_currentDictDef;
		private Dictionary m_dictionary;
		private MenuItem m_enableMenuItem;
		private bool m_enabled = true;
        /// <summary>
        /// Milliseconds between clipboard checks in PollClipboard.
        /// </summary>
        private int m_pollRate = 500;

        private Thread m_pollingThread;
        private MenuItem m_pronounciationMenuItem;
        private MenuItem m_showBothCharsMenuItem;
        private MenuItem menuItem1;
        /// <summary>
        /// Loops for the life of the form and ends only when Dispose aborts m_pollingThread.
        /// </summary>
        private void PollClipboard()
        {
            String oldText = "";
            String newText;
            
            while (true)
            {
                // Invoke needs a window handle, so no polling happens until the form's handle
                // exists.
                if (m_enabled && IsHandleCreated)
                {
                    newText = GetClipText();
                    // A lookup happens only when the text differs from the last read and is not
                    // empty. A failed or non-text read still sets oldText to empty. For example,
                    // with oldText "cat", a locked clipboard gives "" and oldText becomes "". The
                    // next read of "cat" then differs, so "cat" is looked up again.
                    if (newText != oldText && !newText.Equals(String.Empty))
                    {
                        // the window may only be changed on its own thread
                        Invoke(new MethodInvoker(delegate {
                            Lookup(newText);
                            if (WindowState == FormWindowState.Minimized && m_popupOnLookupMenuItem.Checked)
                            {
                                WindowState = FormWindowState.Normal;
                            }
                        }));
                    }
                    oldText = newText;
                }

                Thread.Sleep(m_pollRate);
            }
        }

        /// <summary>
        /// Returns the trimmed Unicode text on the clipboard. It returns an empty string when the
        /// clipboard is locked, empty or holds no Unicode text. The clipboard can only be read from
        /// an STA thread, which is why the polling thread is set to STA.
        /// </summary>
        public String GetClipText()
        {
            IDataObject dataObject;
            try
            {
                dataObject = System.Windows.Forms.Clipboard.GetDataObject();
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
                // another program holds the clipboard open: read it at the next poll
                return String.Empty;
            }
            if (dataObject != null && dataObject.GetDataPresent(DataFormats.UnicodeText))
            {
                String ret = dataObject.GetData(DataFormats.UnicodeText).ToString();
                // Trimming makes " cat\n" and "cat" look up, and compare in PollClipboard, as the
                // same text.
                ret = ret.Trim();
                return ret;
            }
            
			return String.Empty;
		}

        /// <summary>
        /// Does nothing while disabled or while the dictionary cannot look up. Otherwise it
        /// replaces the text box contents with one line per match, using each match's ToString. It
        /// writes the control directly, so callers must be on the UI thread.
        /// </summary>
        public void Lookup(String text)
        {
            if (!m_enabled) return;
            if (!m_dictionary.CanLookup)
            {
                System.Diagnostics.Trace.WriteLine("Dictionary not ready.  can't lookup [" + text + "]", "DLTool");
                return;
            }

            System.Diagnostics.Trace.WriteLine("Looking up [" + text + "]", "DLTool");

            // Menu handlers pass GetClipText, which may be empty. In that case the previous result
            // stays on screen.
            if (text.Equals(String.Empty))
            {
                return;
            }

            ArrayList matches = m_dictionary.Lookup(text, m_matchMode);
            // For example, "xyz" with no matches displays "xyz -- not found in dictionary".
            String s = text + " -- not found in dictionary";
            if (matches.Count > 0)
            {
                s = "";
                foreach (object o in matches)
                {
                    s += o.ToString() + "\n";
                }
            }
            m_richTextBox.Text = s;
        }


		/// <summary>
		/// Rebuilds the dictionary entries at the top of the Dictionary menu. The "-" separator
		/// marks where these entries end and the fixed items begin. Everything above it is removed,
		/// dicts.ini is reread, and one item is inserted for each usable definition.
		/// </summary>
		private void LoadDictionaries()
		{
			while (m_dictsMenuItem.MenuItems[0].Text != "-")
			{
				m_dictsMenuItem.MenuItems.RemoveAt(0);
			}

			FileStream fs = null;
			try
			{
				System.Diagnostics.Trace.WriteLine("Loading dictionary definition file dicts.ini", "DLTool");
				fs = new FileStream("dicts.ini", FileMode.Open);
				m_dictDefs = m_formatter.Deserialize(fs) as ArrayList;
			}
			catch (Exception e)
			{
				String s = "Error opening dictionary definition file dicts.ini!";
				System.Diagnostics.Trace.WriteLine(s + "\n" + e.ToString(), "DLTool");
				MessageBox.Show(s);
				// After any failure to read the file, the menu keeps only its fixed items.
				m_dictDefs = new ArrayList();
			}
			finally
			{
				if (fs != null) fs.Close();
			}

			// The first ten listed dictionaries get Ctrl+1 through Ctrl+9 and then Ctrl+0. The
			// eleventh and later entries get no shortcut.
			Shortcut[] shortcuts = { Shortcut.Ctrl1, Shortcut.Ctrl2, Shortcut.Ctrl3, 
										   Shortcut.Ctrl4, Shortcut.Ctrl5, Shortcut.Ctrl6,
										   Shortcut.Ctrl7, Shortcut.Ctrl8, Shortcut.Ctrl9,
										   Shortcut.Ctrl0 };

			bool somebroke = false;
			int index = 0;
			foreach (Object o in m_dictDefs)
			{
				DictionaryDefinition d = o as DictionaryDefinition;

				if (d == null)
				{
					// Warns once per load, however many entries are bad.
					if (!somebroke)
					{
						somebroke = true;
						String s = "Corrupt dictionary definition file!  Trying to recover...";
						MessageBox.Show(s);
					}
				}
				else
				{
					System.Diagnostics.Trace.WriteLine("Loading dictionary definition [" + d.Language + ", " + d.Filename + "]", "DLTool");
					// A definition whose file is missing gets no menu item and uses no shortcut.
					// If the second of three is missing, the third gets Ctrl+2.
					if (!File.Exists(d.Filename))
					{
						// the dictionary file doesn't exist
						String s = "Couldn't find dictionary file " + d.Filename + "!  Ignoring...";
						MessageBox.Show(s);
					}
					else
					{
						MenuItem item = new MenuItem();
						if (index < shortcuts.Length)
						{
							item.Shortcut = shortcuts[index];
							item.ShowShortcut = true;
						}
						item.Text = d.Language;
						item.Tag = d;
						item.Click += new System.EventHandler(DictionaryMenuItem_Click);
						// Inserting at index keeps the entries in file order above the separator.
						m_dictsMenuItem.MenuItems.Add(index, item);
						index++;
					}
				}
			}			
		}
		/// <summary>
		/// Reads Options from dltool.ini and falls back to defaults built around the current font
		/// if the file is missing or cannot be deserialized. It applies the saved settings and then
		/// chooses the startup dictionary. It must run after LoadDictionaries, because it searches
		/// m_dictDefs.
		/// </summary>
		private void LoadOptions()
		{
			
			Options o;
			FileStream fs = null;

			try
			{
				System.Diagnostics.Trace.WriteLine("Loading options file dltool.ini", "DLTool");
				fs = new FileStream("dltool.ini", FileMode.Open);
				o = m_formatter.Deserialize(fs) as Options;
			}
			catch (System.IO.FileNotFoundException)
			{
				System.Diagnostics.Trace.WriteLine("Options file does not exist", "DLTool");
				o = new Options(m_richTextBox.Font);
			}
			catch (System.Runtime.Serialization.SerializationException)
			{
				o = new Options(m_richTextBox.Font);
			}
			finally
			{
				if (fs != null) fs.Close();
			}


			m_richTextBox.Font = o.Font;
			m_alwaysOnTopMenuItem.Checked = o.AlwaysOnTop;
			TopMost = o.AlwaysOnTop;
			m_popupOnLookupMenuItem.Checked = o.AutomaticallyUnMinimize;

			m_showBothCharsMenuItem.Checked = o.ShowBothChars;
			m_dictionary.SetBothChars(m_showBothCharsMenuItem.Checked);

            SetMatchMode(o.MatchMode);

			// Sizes default to 0 in a new Options, so a fallback or unsaved size gives 400 by 175.
			// So does any dimension under 100.
			if (o.width < 100 || o.height < 100)
			{
				Width = 400;
				Height = 175;
			}
			else
			{
				Width = o.width;
				Height = o.height;
			}

            bool done = false;
            // The first definition whose Language exactly equals the saved name is loaded. If a
            // name is saved but none matches, no dictionary is loaded. With no saved name, the
            // first definition is used.
            if (o.DefaultLanguage != null && o.DefaultLanguage.Length > 0)
            {
                for (int i=0; i < m_dictDefs.Count && !done; i++)
                {
                   DictionaryDefinition d = m_dictDefs[i] as DictionaryDefinition;
                    if (d != null && d.Language.Equals(o.DefaultLanguage))
                    {
                        this.SetDictionary(d);
                        done = true;
                    }
                }
            }
            else if (m_dictDefs.Count > 0)
            {
                SetDictionary(m_dictDefs[0] as DictionaryDefinition);
            }

            System.Diagnostics.Trace.WriteLine("Font: " + o.Font.ToString(), "DLTool");
            System.Diagnostics.Trace.WriteLine("AlwaysOnTop: " + o.AlwaysOnTop.ToString(), "DLTool");
		}
		/// <summary>
		/// Writes the current UI state to dltool.ini. It returns false only on a
		/// SerializationException; other exceptions are not caught here.
		/// </summary>
		private bool SaveOptions()
		{
			Options o = new Options(m_richTextBox.Font);
			o.AlwaysOnTop = TopMost;
			o.AutomaticallyUnMinimize = m_popupOnLookupMenuItem.Checked;
			o.ShowBothChars = m_showBothCharsMenuItem.Checked;
			o.height = Height;
			o.width = Width;

			if (m_currentDictDef != null)
			{
				o.DefaultLanguage = m_currentDictDef.Language;
			}
			else
			{
				// An empty name makes LoadOptions pick the first definition at the next start.
				o.DefaultLanguage = "";
			}

			o.MatchMode = m_matchMode;

			System.IO.FileStream fs = null;
			try
			{
				// FileMode.Create overwrites any existing file.
				fs = new FileStream("dltool.ini", FileMode.Create);
				m_formatter.Serialize(fs, o);
			}
			catch (System.Runtime.Serialization.SerializationException)
			{
				System.Diagnostics.Trace.WriteLine("Error saving options!", "DLTool");
				MessageBox.Show("Error saving options!");
				return false;
			}
			finally
			{
				if (fs != null) fs.Close();
			}
			return true;
		}

		/// <summary>
		/// Loads def's file into the shared m_dictionary and checks the menu item whose Tag is that
		/// same object. On FileLoadException it leaves m_currentDictDef null.
		/// </summary>
		private void SetDictionary(DictionaryDefinition def)
		{
			if (m_currentDictDef == def)
			{
				// don't need to reload the dictionary again
				return;
			}

			// load the new dictionary file
			try
			{
				m_dictionary.LoadFile(def.Filename, def.CodePage);
				foreach (MenuItem item in m_dictsMenuItem.MenuItems)
				{
					item.Checked = (item.Tag == def);
				}
			}
			catch (FileLoadException)
			{
				MessageBox.Show("Bad dictionary file - " + def.Filename);
				// nothing is loaded now, so choosing this dictionary again loads it again
				def = null;
			}

			// 65001 is the UTF-8 code page, and the code page is read after the load attempt.
			// Showing both character forms can only be switched for UTF-8 dictionaries.
			if (m_dictionary.CodePage == 65001)
			{
				// if it's unicode, let the user enable the dual-char feature
				m_showBothCharsMenuItem.Enabled = true;
			}
			else
			{
				// if it's not unicode, don't let the user figure out the dual-char thing
				m_showBothCharsMenuItem.Enabled = false;
			}

			m_currentDictDef = def;
		}

        /// <summary>
        /// Stores the mode and checks exactly one of the six mode items. It does not look anything
        /// up; each caller does that itself.
        /// </summary>
        private void SetMatchMode(Dictionary.MatchMode m)
        {
            m_matchMode = m;
            this.m_exactMatchMenuItem.Checked = (m == Dictionary.MatchMode.Exact);
            this.m_looseMatchMenuItem.Checked = (m == Dictionary.MatchMode.Loose);
            this.m_subphraseMatchMenuItem.Checked = (m == Dictionary.MatchMode.Subphrases);
            this.m_subMatchMenuItem.Checked = (m == Dictionary.MatchMode.Subchars);
			this.m_reverseLookupMenuItem.Checked = (m == Dictionary.MatchMode.ReverseLookup);
			this.m_pronounciationMenuItem.Checked = (m == Dictionary.MatchMode.Pronounciation);
        }
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}

                // PollClipboard never returns on its own, so Abort ends it. Join then waits for
                // the thread to stop before base disposal runs.
                m_pollingThread.Abort();
                m_pollingThread.Join();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.m_dictsMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.m_manageDictionariesMenuItem = new System.Windows.Forms.MenuItem();
			this.m_quitMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.m_alwaysOnTopMenuItem = new System.Windows.Forms.MenuItem();
			this.m_popupOnLookupMenuItem = new System.Windows.Forms.MenuItem();
			this.m_fontMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.m_exactMatchMenuItem = new System.Windows.Forms.MenuItem();
			this.m_looseMatchMenuItem = new System.Windows.Forms.MenuItem();
			this.m_subphraseMatchMenuItem = new System.Windows.Forms.MenuItem();
			this.m_subMatchMenuItem = new System.Windows.Forms.MenuItem();
			this.m_reverseLookupMenuItem = new System.Windows.Forms.MenuItem();
			this.m_pronounciationMenuItem = new System.Windows.Forms.MenuItem();
			this.m_showBothCharsMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.m_saveOptionsMenuItem = new System.Windows.Forms.MenuItem();
			this.m_enableMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.m_aboutMenuItem = new System.Windows.Forms.MenuItem();
			this.m_richTextBox = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_dictsMenuItem,
            this.menuItem2,
            this.m_enableMenuItem,
            this.menuItem4});
            // 
            // m_dictsMenuItem
            // 
            this.m_dictsMenuItem.Index = 0;
            this.m_dictsMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem8,
            this.m_manageDictionariesMenuItem,
            this.m_quitMenuItem});
            this.m_dictsMenuItem.Text = "&Dictionary";
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 0;
            this.menuItem8.Text = "-";
            // 
            // m_manageDictionariesMenuItem
            // 
            this.m_manageDictionariesMenuItem.Index = 1;
            this.m_manageDictionariesMenuItem.Text = "&Manage dictionaries";
            this.m_manageDictionariesMenuItem.Click += new System.EventHandler(this.m_manageDictionariesMenuItem_Click);
            // 
            // m_quitMenuItem
            // 
            this.m_quitMenuItem.Index = 2;
            this.m_quitMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlQ;
            this.m_quitMenuItem.Text = "&Quit";
            this.m_quitMenuItem.Click += new System.EventHandler(this.m_quitMenuItem_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 1;
            this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_alwaysOnTopMenuItem,
            this.m_popupOnLookupMenuItem,
            this.m_fontMenuItem,
            this.m_showBothCharsMenuItem,
            this.menuItem6,
            this.m_exactMatchMenuItem,
            this.m_looseMatchMenuItem,
            this.m_subphraseMatchMenuItem,
            this.m_subMatchMenuItem,
            this.m_reverseLookupMenuItem,
            this.m_pronounciationMenuItem,
            this.menuItem1,
            this.m_saveOptionsMenuItem});
            this.menuItem2.Text = "&Options";
            // 
            // m_alwaysOnTopMenuItem
            // 
            this.m_alwaysOnTopMenuItem.Index = 0;
            this.m_alwaysOnTopMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
            this.m_alwaysOnTopMenuItem.ShowShortcut = false;
            this.m_alwaysOnTopMenuItem.Text = "&Always on Top";
            this.m_alwaysOnTopMenuItem.Click += new System.EventHandler(this.m_alwaysOnTopMenuItem_Click);
            // 
            // m_popupOnLookupMenuItem
            // 
            this.m_popupOnLookupMenuItem.Index = 1;
            this.m_popupOnLookupMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlU;
            this.m_popupOnLookupMenuItem.ShowShortcut = false;
            this.m_popupOnLookupMenuItem.Text = "A&utomatic Un-minimize";
            this.m_popupOnLookupMenuItem.Click += new System.EventHandler(this.m_popupOnLookupMenuItem_Click);
            // 
            // m_fontMenuItem
            // 
            this.m_fontMenuItem.Index = 2;
            this.m_fontMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
            this.m_fontMenuItem.ShowShortcut = false;
            this.m_fontMenuItem.Text = "&Font";
            this.m_fontMenuItem.Click += new System.EventHandler(this.m_fontMenuItem_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 4;
            this.menuItem6.Text = "-";
            // 
            // m_exactMatchMenuItem
            // 
            this.m_exactMatchMenuItem.Index = 5;
            this.m_exactMatchMenuItem.Text = "&Exact match";
            this.m_exactMatchMenuItem.Click += new System.EventHandler(this.m_exactMatchMenuItem_Click);
            // 
            // m_looseMatchMenuItem
            // 
            this.m_looseMatchMenuItem.Index = 6;
            this.m_looseMatchMenuItem.Text = "&Loose match";
            this.m_looseMatchMenuItem.Click += new System.EventHandler(this.m_looseMatchMenuItem_Click);
            // 
            // m_subphraseMatchMenuItem
            // 
            this.m_subphraseMatchMenuItem.Index = 7;
            this.m_subphraseMatchMenuItem.Text = "Match subp&hrases";
            this.m_subphraseMatchMenuItem.Click += new System.EventHandler(this.m_subphraseMatchMenuItem_Click);
            // 
            // m_subMatchMenuItem
            // 
            this.m_subMatchMenuItem.Index = 8;
            this.m_subMatchMenuItem.Text = "&Match subcharacters";
            this.m_subMatchMenuItem.Click += new System.EventHandler(this.m_subMatchMenuItem_Click);
            // 
            // m_reverseLookupMenuItem
            // 
            this.m_reverseLookupMenuItem.Index = 9;
            this.m_reverseLookupMenuItem.Text = "&Reverse Lookup";
            this.m_reverseLookupMenuItem.Click += new System.EventHandler(this.m_reverseLookupMenuItem_Click);
            // 
            // m_pronounciationMenuItem
            // 
            this.m_pronounciationMenuItem.Index = 10;
            this.m_pronounciationMenuItem.Text = "By &Pronounciation";
            this.m_pronounciationMenuItem.Click += new System.EventHandler(this.m_pronounciationMenuItem_Click);
            // 
            // m_showBothCharsMenuItem
            // 
            this.m_showBothCharsMenuItem.Index = 3;
            this.m_showBothCharsMenuItem.Text = "Show &both Simplified and Traditional";
            this.m_showBothCharsMenuItem.Click += new System.EventHandler(this.m_showBothCharsMenuItem_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 11;
            this.menuItem1.Text = "-";
            // 
            // m_saveOptionsMenuItem
            // 
            this.m_saveOptionsMenuItem.Index = 12;
            this.m_saveOptionsMenuItem.Text = "&Save options";
            this.m_saveOptionsMenuItem.Click += new System.EventHandler(this.m_saveOptionsMenuItem_Click);
            // 
            // m_enableMenuItem
            // 
            this.m_enableMenuItem.Index = 2;
            this.m_enableMenuItem.Text = "Disabl&e";
            this.m_enableMenuItem.Click += new System.EventHandler(this.m_enableMenuItem_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 3;
            this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_aboutMenuItem});
            this.menuItem4.Text = "&Help";
            // 
            // m_aboutMenuItem
            // 
            this.m_aboutMenuItem.Index = 0;
            this.m_aboutMenuItem.Text = "&About";
            this.m_aboutMenuItem.Click += new System.EventHandler(this.m_aboutMenuItem_Click);
            // 
            // m_richTextBox
            // 
            this.m_richTextBox.Anchor  = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_richTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_richTextBox.Location = new System.Drawing.Point(0, 0);
            this.m_richTextBox.Name = "m_richTextBox";
            this.m_richTextBox.ReadOnly = true;
            this.m_richTextBox.Size = new System.Drawing.Size(395, 132);
            this.m_richTextBox.TabIndex = 1;
            this.m_richTextBox.Text = "";
            // 
            // MainForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(393, 130);
            this.Controls.Add(this.m_richTextBox);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Name = "MainForm";
            this.Text = "Dictionary Tool";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new MainForm());
		}

		/// <summary>
		/// InitializeComponent must come first, because the loaders change menu items. m_dictionary
		/// is needed by LoadOptions, through SetBothChars and SetDictionary. Polling starts last,
		/// after all state is set up.
		/// </summary>
		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			m_dictionary = new Dictionary();
			m_formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			LoadDictionaries();
			LoadOptions();

			m_pollingThread = new Thread(new ThreadStart(PollClipboard));
			m_pollingThread.SetApartmentState(ApartmentState.STA);
			m_pollingThread.Start();
		}

		/// <summary>
		/// Refresh paints the loading message before the load blocks the UI thread. Afterwards the
		/// current clipboard text is looked up in the new dictionary.
		/// </summary>
		private void DictionaryMenuItem_Click(object sender, System.EventArgs e)
		{
			if (!m_enabled) return;
			m_richTextBox.Text = "loading new dictionary...";
			this.Refresh();

			MenuItem item = sender as MenuItem;
			DictionaryDefinition newDef = item.Tag as DictionaryDefinition;
			SetDictionary(newDef);

			m_richTextBox.Text = "";
			Lookup(GetClipText());
		}

		private void m_alwaysOnTopMenuItem_Click(object sender, System.EventArgs e)
		{
			m_alwaysOnTopMenuItem.Checked = !m_alwaysOnTopMenuItem.Checked;
			TopMost = m_alwaysOnTopMenuItem.Checked;
			System.Diagnostics.Trace.WriteLine("topmost = " + TopMost);
		}

		private void m_quitMenuItem_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void m_aboutMenuItem_Click(object sender, System.EventArgs e)
		{
			AboutForm a = new AboutForm();
			a.ShowDialog();
		}

		/// <summary>
		/// The new font applies to the display at once. It is kept across runs only after Save
		/// options.
		/// </summary>
		private void m_fontMenuItem_Click(object sender, System.EventArgs e)
		{
			FontDialog fd = new FontDialog();
			fd.Font = m_richTextBox.Font;
			if (fd.ShowDialog() != DialogResult.Cancel)
			{
				m_richTextBox.Font = fd.Font;
			}
		}


		/// <summary>
		/// Each match-mode handler sets the mode and then repeats the lookup, so the result shown
		/// follows the new mode at once.
		/// </summary>
		private void m_exactMatchMenuItem_Click(object sender, System.EventArgs e)
		{
            SetMatchMode(Dictionary.MatchMode.Exact);
			Lookup(this.GetClipText());
		}

		private void m_looseMatchMenuItem_Click(object sender, System.EventArgs e)
		{
			SetMatchMode(Dictionary.MatchMode.Loose);
			Lookup(this.GetClipText());
		}

		private void m_subMatchMenuItem_Click(object sender, System.EventArgs e)
		{
			SetMatchMode(Dictionary.MatchMode.Subchars);
			Lookup(this.GetClipText());
		}

		private void m_subphraseMatchMenuItem_Click(object sender, System.EventArgs e)
		{
			SetMatchMode(Dictionary.MatchMode.Subphrases);
			Lookup(this.GetClipText());
		}


		private void m_reverseLookupMenuItem_Click(object sender, System.EventArgs e)
		{
			SetMatchMode(Dictionary.MatchMode.ReverseLookup);
			this.Lookup(GetClipText());
		}

		private void m_pronounciationMenuItem_Click(object sender, EventArgs e)
		{
			SetMatchMode(Dictionary.MatchMode.Pronounciation);
			this.Lookup(GetClipText());
		}

		/// <summary>
		/// Only flips the check. PollClipboard reads it after each lookup to decide whether to
		/// restore a minimized window.
		/// </summary>
		private void m_popupOnLookupMenuItem_Click(object sender, System.EventArgs e)
		{
			m_popupOnLookupMenuItem.Checked = !m_popupOnLookupMenuItem.Checked;
		}

		private void m_saveOptionsMenuItem_Click(object sender, System.EventArgs e)
		{
			if (SaveOptions())
			{
				MessageBox.Show("Preferences saved!", "Saved", MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// On OK, saves the edited list to dicts.ini and rebuilds the menu. It then re-checks the
		/// item whose Tag equals the current definition, or resets to an empty dictionary if that
		/// definition is gone.
		/// </summary>
		private void m_manageDictionariesMenuItem_Click(object sender, EventArgs e)
		{
			ManageDictionariesForm m = new ManageDictionariesForm(m_dictDefs);
			m.TopMost = TopMost;
			if (m.ShowDialog() == DialogResult.OK)
			{
				m_dictDefs = m.DictionaryDefinitions;
				FileStream fs = null;
				try
				{
					fs = new FileStream("dicts.ini", FileMode.Create);
					m_formatter.Serialize(fs, m_dictDefs);
				}
				catch (System.Runtime.Serialization.SerializationException ex)
				{
					System.Diagnostics.Trace.WriteLine("Error saving dictionary definition file!\n" + ex.ToString(), "DLTool");
				}
				finally
				{
					if (fs != null) fs.Close();
				}
				
				LoadDictionaries();
				// find the old dict def
				int i;
				// If no item matches, i stops at the separator's index.
				for (i=0; m_dictsMenuItem.MenuItems[i].Text != "-"; i++)
				{
					if (m_currentDictDef != null && m_currentDictDef.Equals(m_dictsMenuItem.MenuItems[i].Tag))
					{
						m_dictsMenuItem.MenuItems[i].Checked = true;
						break;
					}
				}
				if (m_dictsMenuItem.MenuItems[i].Text == "-")
				{
					// the old dictionary isn't in the list anymore--clear the display
					m_richTextBox.Text = "";
					// A fresh object is used instead of null. Because SetDictionary compares by
					// reference, choosing any listed dictionary afterwards loads it.
					m_currentDictDef = new DictionaryDefinition();
					m_dictionary = new Dictionary();
					// A new Dictionary starts without the user's both-characters setting, so the
					// setting is applied again.
					m_dictionary.SetBothChars(m_showBothCharsMenuItem.Checked);
				}
			}
		}

		private void m_enableMenuItem_Click(object sender, EventArgs e)
		{
			// The menu text doubles as the on/off state, so the text assignments below must stay
			// in step with this comparison.
			if (m_enableMenuItem.Text.Equals("Disabl&e"))
			{
				m_richTextBox.Enabled = false;
				m_richTextBox.Text = "Disabled.  Click \"Enable\" to resume automatic lookup";
				m_enabled = false;
				m_enableMenuItem.Text = "&Enable";
			}
			else
			{
				m_richTextBox.Enabled = true;
				m_richTextBox.Text = "";
				m_enabled = true;
				m_enableMenuItem.Text = "Disabl&e";
				this.Lookup(GetClipText());
				m_richTextBox.ScrollBars = RichTextBoxScrollBars.None;
				m_richTextBox.ScrollBars = RichTextBoxScrollBars.Both;
			}
		}

		private void m_showBothCharsMenuItem_Click(object sender, EventArgs e)
		{
			// The new state, the opposite of the current check, goes to the dictionary before the
			// check itself flips.
			m_dictionary.SetBothChars(!m_showBothCharsMenuItem.Checked);
			m_showBothCharsMenuItem.Checked = !m_showBothCharsMenuItem.Checked;
			this.Lookup(GetClipText());
		}

		#region Serializable class definitions

		/// <summary>
		/// The settings stored in dltool.ini. The constructor turns on un-minimize and
		/// always-on-top, selects Loose matching and sets an empty language. ShowBothChars, width
		/// and height are left at false and 0.
		/// </summary>
		[Serializable]
		private class Options
		{
			public Font Font;
			public bool AutomaticallyUnMinimize;
			public bool AlwaysOnTop;
			public bool ShowBothChars;
			public Dictionary.MatchMode MatchMode;
			public String DefaultLanguage;
			public int width, height;

			public Options(Font f)
			{
				Font = f;
				AutomaticallyUnMinimize = true;
				AlwaysOnTop = true;
				this.MatchMode = Dictionary.MatchMode.Loose;
				DefaultLanguage = "";
			}
		}


		#endregion
	}
}

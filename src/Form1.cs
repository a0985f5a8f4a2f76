/*
 * Converts a GDF graph file into a GraphML file from a single window, writing each generated XML
 * line both to the chosen output file and to the on-screen text box. The two file paths live only
 * in the text of lblGDF and lblGraphML. The two browse buttons set them and the Start handler
 * reads them back, so a path must be picked through each button before Start does useful work. The
 * Start handler reads the input once, turning the nodedef> header into GraphML key elements, the
 * lines after it into nodes until an edgedef> line, and the lines after that into edges. Each
 * field passes through CSVtoElement, which splits on commas and escapes the text for XML.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Gdf2Graphml
{
	[DesignerGenerated]
	public class Form1 : Form
	{
		private IContainer components;

		/// <summary>
		/// Each control field is reached through the property named in this attribute; for controls
		/// that have an event handler, that property's setter moves the handler from the old
		/// instance to the new one.
		/// </summary>
		[AccessedThroughProperty("OpenFileDialog1")]
		private OpenFileDialog _OpenFileDialog1;

		[AccessedThroughProperty("btnGDF")]
		private Button _btnGDF;

		[AccessedThroughProperty("tbNodeXL")]
		private TextBox _tbNodeXL;

		[AccessedThroughProperty("StatusStrip1")]
		private StatusStrip _StatusStrip1;

		[AccessedThroughProperty("ToolStripStatusLabel1")]
		private ToolStripStatusLabel _ToolStripStatusLabel1;

		[AccessedThroughProperty("Label1")]
		private Label _Label1;

		[AccessedThroughProperty("lblGDF")]
		private Label _lblGDF;

		[AccessedThroughProperty("btnGraphML")]
		private Button _btnGraphML;

		[AccessedThroughProperty("lblGraphML")]
		private Label _lblGraphML;

		[AccessedThroughProperty("btnStart")]
		private Button _btnStart;

		[AccessedThroughProperty("PictureBox1")]
		private PictureBox _PictureBox1;

		[AccessedThroughProperty("PictureBox2")]
		private PictureBox _PictureBox2;

		[AccessedThroughProperty("PictureBox3")]
		private PictureBox _PictureBox3;

		[AccessedThroughProperty("LinkLabel1")]
		private LinkLabel _LinkLabel1;

		[AccessedThroughProperty("SaveFileDialog1")]
		private SaveFileDialog _SaveFileDialog1;

		[AccessedThroughProperty("ProgressBar1")]
		private ProgressBar _ProgressBar1;

		[AccessedThroughProperty("lblPercentage")]
		private Label _lblPercentage;

		internal virtual OpenFileDialog OpenFileDialog1
		{
			[DebuggerNonUserCode]
			get
			{
				return _OpenFileDialog1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				// Detaching from the previous dialog before attaching to the new one keeps FileOk
				// off a dialog that has been replaced, so assigning this property again does not
				// wire the handler twice.
				CancelEventHandler handler = OpenFileDialog1_FileOk;
				if (_OpenFileDialog1 != null)
				{
					_OpenFileDialog1.FileOk -= handler;
				}
				_OpenFileDialog1 = value;
				if (_OpenFileDialog1 != null)
				{
					_OpenFileDialog1.FileOk += handler;
				}
			}
		}

		internal virtual Button btnGDF
		{
			[DebuggerNonUserCode]
			get
			{
				return _btnGDF;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = btnGDF_Click;
				if (_btnGDF != null)
				{
					_btnGDF.Click -= handler;
				}
				_btnGDF = value;
				if (_btnGDF != null)
				{
					_btnGDF.Click += handler;
				}
			}
		}

		internal virtual TextBox tbNodeXL
		{
			[DebuggerNonUserCode]
			get
			{
				return _tbNodeXL;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_tbNodeXL = value;
			}
		}

		internal virtual StatusStrip StatusStrip1
		{
			[DebuggerNonUserCode]
			get
			{
				return _StatusStrip1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_StatusStrip1 = value;
			}
		}

		internal virtual ToolStripStatusLabel ToolStripStatusLabel1
		{
			[DebuggerNonUserCode]
			get
			{
				return _ToolStripStatusLabel1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				EventHandler handler = ToolStripStatusLabel1_Click;
				if (_ToolStripStatusLabel1 != null)
				{
					_ToolStripStatusLabel1.Click -= handler;
				}
				_ToolStripStatusLabel1 = value;
				if (_ToolStripStatusLabel1 != null)
				{
					_ToolStripStatusLabel1.Click += handler;
				}
			}
		}

		internal virtual Label Label1
		{
			[DebuggerNonUserCode]
			get
			{
				return _Label1;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label1 = value;
			}
		}

		internal virtual Label lblGDF
		{
			[DebuggerNonUserCode]
			get
			{
				return _lblGDF;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblGDF = value;
			}
		}

		internal virtual Button btnGraphML
		{
			[DebuggerNonUserCode]
			get
			{
				return _btnGraphML;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				EventHandler handler = btnGraphML_Click;
				if (_btnGraphML != null)
				{
					_btnGraphML.Click -= handler;
				}
				_btnGraphML = value;
				if (_btnGraphML != null)
				{
					_btnGraphML.Click += handler;
				}
			}
		}

		internal virtual Label lblGraphML
		{
			[DebuggerNonUserCode]
			get
			{
				return _lblGraphML;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblGraphML = value;
			}
		}

		internal virtual Button btnStart
		{
			[DebuggerNonUserCode]
			get
			{
				return _btnStart;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = btnStart_Click;
				if (_btnStart != null)
				{
					_btnStart.Click -= handler;
				}
				_btnStart = value;
				if (_btnStart != null)
				{
					_btnStart.Click += handler;
				}
			}
		}

		internal virtual PictureBox PictureBox1
		{
			[DebuggerNonUserCode]
			get
			{
				return _PictureBox1;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PictureBox1 = value;
			}
		}

		internal virtual PictureBox PictureBox2
		{
			[DebuggerNonUserCode]
			get
			{
				return _PictureBox2;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PictureBox2 = value;
			}
		}

		internal virtual PictureBox PictureBox3
		{
			[DebuggerNonUserCode]
			get
			{
				return _PictureBox3;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PictureBox3 = value;
			}
		}

		internal virtual LinkLabel LinkLabel1
		{
			[DebuggerNonUserCode]
			get
			{
				return _LinkLabel1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				LinkLabelLinkClickedEventHandler handler = LinkLabel1_LinkClicked;
				if (_LinkLabel1 != null)
				{
					_LinkLabel1.LinkClicked -= handler;
				}
				_LinkLabel1 = value;
				if (_LinkLabel1 != null)
				{
					_LinkLabel1.LinkClicked += handler;
				}
			}
		}

		internal virtual SaveFileDialog SaveFileDialog1
		{
			[DebuggerNonUserCode]
			get
			{
				return _SaveFileDialog1;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_SaveFileDialog1 = value;
			}
		}

		internal virtual ProgressBar ProgressBar1
		{
			[DebuggerNonUserCode]
			get
			{
				return _ProgressBar1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_ProgressBar1 = value;
			}
		}

		internal virtual Label lblPercentage
		{
			[DebuggerNonUserCode]
			get
			{
				return _lblPercentage;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblPercentage = value;
			}
		}

		[DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				// base.Dispose sits in finally so the form's own cleanup still runs if disposing
				// the component container throws.
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// Creating each control through its property rather than its field runs the setters that
		/// hook up the Click, FileOk and LinkClicked handlers. Layout stays suspended and the
		/// picture boxes stay in BeginInit until every property is set, then all are resumed in one
		/// pass.
		/// </summary>
		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			OpenFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			btnGDF = new System.Windows.Forms.Button();
			tbNodeXL = new System.Windows.Forms.TextBox();
			StatusStrip1 = new System.Windows.Forms.StatusStrip();
			ToolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			Label1 = new System.Windows.Forms.Label();
			lblGDF = new System.Windows.Forms.Label();
			btnGraphML = new System.Windows.Forms.Button();
			lblGraphML = new System.Windows.Forms.Label();
			btnStart = new System.Windows.Forms.Button();
			PictureBox1 = new System.Windows.Forms.PictureBox();
			PictureBox2 = new System.Windows.Forms.PictureBox();
			PictureBox3 = new System.Windows.Forms.PictureBox();
			LinkLabel1 = new System.Windows.Forms.LinkLabel();
			SaveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			ProgressBar1 = new System.Windows.Forms.ProgressBar();
			lblPercentage = new System.Windows.Forms.Label();
			StatusStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)PictureBox1).BeginInit();
			((System.ComponentModel.ISupportInitialize)PictureBox2).BeginInit();
			((System.ComponentModel.ISupportInitialize)PictureBox3).BeginInit();
			SuspendLayout();
			
			OpenFileDialog1.FileName = "OpenFileDialog1";
			
			btnGDF.Location = new System.Drawing.Point(16, 85);
			btnGDF.Name = "btnGDF";
			btnGDF.Size = new System.Drawing.Size(151, 23);
			btnGDF.TabIndex = 0;
			btnGDF.Text = "Import from (GDF)";
			btnGDF.UseVisualStyleBackColor = true;
			
			tbNodeXL.BackColor = System.Drawing.SystemColors.WindowText;
			tbNodeXL.ForeColor = System.Drawing.SystemColors.Window;
			tbNodeXL.Location = new System.Drawing.Point(13, 202);
			tbNodeXL.Multiline = true;
			tbNodeXL.Name = "tbNodeXL";
			tbNodeXL.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			tbNodeXL.Size = new System.Drawing.Size(462, 149);
			tbNodeXL.TabIndex = 1;
			
			StatusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				ToolStripStatusLabel1
			});
			StatusStrip1.Location = new System.Drawing.Point(0, 382);
			StatusStrip1.Name = "StatusStrip1";
			StatusStrip1.Size = new System.Drawing.Size(487, 22);
			StatusStrip1.TabIndex = 2;
			StatusStrip1.Text = "StatusStrip1";
			
			ToolStripStatusLabel1.Name = "ToolStripStatusLabel1";
			ToolStripStatusLabel1.Size = new System.Drawing.Size(128, 17);
			ToolStripStatusLabel1.Text = "© Sam Rivers, 2014";
			
			Label1.AutoSize = true;
			Label1.Location = new System.Drawing.Point(13, 183);
			Label1.Name = "Label1";
			Label1.Size = new System.Drawing.Size(48, 13);
			Label1.TabIndex = 3;
			Label1.Text = "Progress";
			
			lblGDF.AutoSize = true;
			lblGDF.Location = new System.Drawing.Point(173, 90);
			lblGDF.Name = "lblGDF";
			lblGDF.Size = new System.Drawing.Size(96, 13);
			lblGDF.TabIndex = 4;
			lblGDF.Text = "< Select a GDF file";
			
			btnGraphML.Location = new System.Drawing.Point(16, 115);
			btnGraphML.Name = "btnGraphML";
			btnGraphML.Size = new System.Drawing.Size(151, 23);
			btnGraphML.TabIndex = 5;
			btnGraphML.Text = "Export to (Graphml)";
			btnGraphML.UseVisualStyleBackColor = true;
			
			lblGraphML.AutoSize = true;
			lblGraphML.Location = new System.Drawing.Point(173, 120);
			lblGraphML.Name = "lblGraphML";
			lblGraphML.Size = new System.Drawing.Size(118, 13);
			lblGraphML.TabIndex = 6;
			lblGraphML.Text = "< Select a GraphML file";
			
			btnStart.Location = new System.Drawing.Point(16, 145);
			btnStart.Name = "btnStart";
			btnStart.Size = new System.Drawing.Size(151, 23);
			btnStart.TabIndex = 7;
			btnStart.Text = "Start";
			btnStart.UseVisualStyleBackColor = true;
			
			PictureBox1.Image = (System.Drawing.Image)resources.GetObject("PictureBox1.Image");
			PictureBox1.Location = new System.Drawing.Point(16, 12);
			PictureBox1.Name = "PictureBox1";
			PictureBox1.Size = new System.Drawing.Size(48, 48);
			PictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			PictureBox1.TabIndex = 8;
			PictureBox1.TabStop = false;
			
			PictureBox2.Image = (System.Drawing.Image)resources.GetObject("PictureBox2.Image");
			PictureBox2.Location = new System.Drawing.Point(123, 22);
			PictureBox2.Name = "PictureBox2";
			PictureBox2.Size = new System.Drawing.Size(163, 35);
			PictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			PictureBox2.TabIndex = 9;
			PictureBox2.TabStop = false;
			
			PictureBox3.Image = (System.Drawing.Image)resources.GetObject("PictureBox3.Image");
			PictureBox3.Location = new System.Drawing.Point(76, 24);
			PictureBox3.Name = "PictureBox3";
			PictureBox3.Size = new System.Drawing.Size(34, 30);
			PictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			PictureBox3.TabIndex = 10;
			PictureBox3.TabStop = false;
			
			LinkLabel1.AutoSize = true;
			LinkLabel1.Location = new System.Drawing.Point(16, 358);
			LinkLabel1.Name = "LinkLabel1";
			LinkLabel1.Size = new System.Drawing.Size(118, 13);
			LinkLabel1.TabIndex = 11;
			LinkLabel1.TabStop = true;
			LinkLabel1.Text = "visit www.converter.example";
			
			ProgressBar1.Location = new System.Drawing.Point(73, 178);
			ProgressBar1.Name = "ProgressBar1";
			ProgressBar1.Size = new System.Drawing.Size(342, 23);
			ProgressBar1.TabIndex = 13;
			
			lblPercentage.AutoSize = true;
			lblPercentage.Location = new System.Drawing.Point(421, 183);
			lblPercentage.Name = "lblPercentage";
			lblPercentage.Size = new System.Drawing.Size(21, 13);
			lblPercentage.TabIndex = 14;
			lblPercentage.Text = "0%";
			
			AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(487, 404);
			Controls.Add(lblPercentage);
			Controls.Add(ProgressBar1);
			Controls.Add(LinkLabel1);
			Controls.Add(PictureBox3);
			Controls.Add(PictureBox2);
			Controls.Add(PictureBox1);
			Controls.Add(btnStart);
			Controls.Add(lblGraphML);
			Controls.Add(btnGraphML);
			Controls.Add(lblGDF);
			Controls.Add(Label1);
			Controls.Add(StatusStrip1);
			Controls.Add(tbNodeXL);
			Controls.Add(btnGDF);
			Name = "Form1";
			Text = "NetVizz to NodeXL Converter";
			StatusStrip1.ResumeLayout(false);
			StatusStrip1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)PictureBox1).EndInit();
			((System.ComponentModel.ISupportInitialize)PictureBox2).EndInit();
			((System.ComponentModel.ISupportInitialize)PictureBox3).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		[DebuggerNonUserCode]
		public Form1()
		{
			// InitializeComponent must run first, since every control property is null until it
			// does and the handlers dereference them.
			InitializeComponent();
		}

		private void OpenFileDialog1_FileOk(object sender, CancelEventArgs e)
		{
		}

		private void btnGDF_Click(object sender, EventArgs e)
		{
			// The chosen path is stored only as lblGDF's text, which btnStart_Click passes to
			// File.Exists; until a file is picked the label holds its prompt text, so Start only
			// clears the output box.
			OpenFileDialog1.Filter = "GDF Files (*.gdf)|*.gdf";
			OpenFileDialog1.FilterIndex = 1;
			if (OpenFileDialog1.ShowDialog() == DialogResult.OK)
			{
				lblGDF.Text = OpenFileDialog1.FileName.ToString();
			}
		}

		/// <summary>
		/// Returns field i of a comma-separated line, escaped for XML, or "" when the line has fewer
		/// fields. With NoSpace, only the text before the first space is kept. For
		/// "name VARCHAR,label VARCHAR", i = 1 with NoSpace gives "label".
		/// </summary>
		public string CSVtoElement(string line, int i, bool NoSpace = false)
		{
			string result = line;
			// Split ignores quoting, so a quoted value that contains a comma is cut at that comma
			// and shifts every later field. An empty field also yields "", which callers cannot
			// tell apart from a missing one; btnStart_Click ends its header scan at the first such
			// field.
			string[] parts = line.Split(',');
			try
			{
				// Escaping happens before the space split, so NoSpace cuts the escaped text: "a&b
				// c" becomes "a&amp;b".
				result = System.Security.SecurityElement.Escape(parts.ElementAt(i));
				if (NoSpace)
				{
					result = result.Split(' ')[0];
				}
			}
			catch (Exception)
			{
				// ElementAt throws ArgumentOutOfRangeException once i reaches the field count, and
				// that or any other exception here becomes "". A null line throws at the Split
				// above, outside this try, so that exception reaches the caller.
				result = "";
			}
			return result;
		}

		private void ToolStripStatusLabel1_Click(object sender, EventArgs e)
		{
		}

		private void LinkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Hands a fixed web address to Process.Start when the link is clicked.
			Process.Start("http://www.converter.example");
		}

		private void btnStart_Click(object sender, EventArgs e)
		{
			// checked makes integer overflow throw, including the double-to-int cast of the
			// percentage; any such exception ends in the catch below.
			checked
			{
				int i = 0;
				int lineNumber = 0;
				int lineCount = 0;
				List<string> columnNames = new List<string>();
				int columnCount = 0;
				tbNodeXL.Text = "";
				ProgressBar1.Minimum = 0;
				if (File.Exists(lblGDF.Text))
				{
					System.IO.Stream stream = null;
					StreamWriter streamWriter = null;
					try
					{
						// The whole file is read once up front only to count its lines, which
						// gives the progress bar maximum and the percentage denominator; an empty
						// file never enters the loop, so that division never sees zero.
						lineCount = File.ReadAllLines(lblGDF.Text).Length;
						ProgressBar1.Maximum = lineCount;
						ProgressBar1.Value = ProgressBar1.Minimum;
						stream = File.OpenRead(lblGDF.Text);
						if (stream != null)
						{
							string fileName = lblGraphML.Text;
							// File.Create followed by Dispose creates or empties the output file,
							// so the append-mode writer starts from nothing instead of adding to
							// an old result. Whatever lblGraphML holds, including its prompt text,
							// is used as the path, and an exception from it reaches the catch
							// below.
							File.Create(fileName).Dispose();
							streamWriter = new StreamWriter(fileName, append: true);
							using (StreamReader streamReader = new StreamReader(stream))
							{
								// readingNodes is 1 while node lines are expected and drops to 0
								// for good at the first edgedef> line; it decides whether a data
								// line becomes a node or an edge.
								int readingNodes = 1;
								string line = "";
								while (!streamReader.EndOfStream)
								{
									line = streamReader.ReadLine();
									lineNumber++;
									ProgressBar1.Value = lineNumber;
									lblPercentage.Text = (int)Math.Round((double)lineNumber / lineCount * 100.0) + "%";
									lblPercentage.Refresh();
									if (Strings.Mid(line, 1, 8) == "nodedef>")
									{
										i = 1;
										// Substring(9) drops the eight-character nodedef> prefix
										// plus one more character, so field 0 of header is the
										// first column cut short. The scan therefore starts at
										// field 1, and field 0 of each data line becomes the node
										// id rather than a data key.
										string header = line.Substring(9);
										columnNames.Add(CSVtoElement(header, i, NoSpace: true));
										// Fields are added until CSVtoElement returns "", and that
										// final "" is added too, so columnNames holds one more
										// entry than columnCount. Example: "nodedef>name
										// VARCHAR,label VARCHAR,sex VARCHAR" gives columnNames
										// label, sex, "" and a columnCount of 2.
										while (CSVtoElement(header, i, NoSpace: true) != "")
										{
											i++;
											columnNames.Add(CSVtoElement(header, i, NoSpace: true));
										}
										columnCount = i - 1;
										tbNodeXL.Text = tbNodeXL.Text + "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n";
										streamWriter.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
										tbNodeXL.Text = tbNodeXL.Text + "<graphml xmlns=\"http://graphml.graphdrawing.org/xmlns\">\r\n";
										streamWriter.WriteLine("<graphml xmlns=\"http://graphml.graphdrawing.org/xmlns\">");
										// One key per column; its id is "V-" plus the column name,
										// and every node's data elements refer back to that id.
										for (i = 0; i <= columnCount - 1; i++)
										{
											tbNodeXL.Text = tbNodeXL.Text + "<key id=\"V-" + columnNames[i] + "\" for=\"node\" attr.name=\"" + columnNames[i] + "\" attr.type=\"string\" />\r\n";
											streamWriter.WriteLine("<key id=\"V-" + columnNames[i] + "\" for=\"node\" attr.name=\"" + columnNames[i] + "\" attr.type=\"string\" />");
										}
										tbNodeXL.Text = tbNodeXL.Text + "<graph edgedefault=\"undirected\">\r\n";
										streamWriter.WriteLine("<graph edgedefault=\"undirected\">");
										// The header line produces no node itself. The next line
										// is read here so the node branch below handles the first
										// data line in this same pass, and lineNumber still counts
										// that read.
										line = streamReader.ReadLine();
										lineNumber++;
									}
									if (Strings.Mid(line, 1, 8) == "edgedef>")
									{
										if (readingNodes == 1)
										{
											readingNodes = 0;
										}
										// Likewise the edgedef> line is replaced by the line after
										// it, which the edge branch handles at once; at end of
										// file this read returns null, and the edge branch skips a
										// null line.
										line = streamReader.ReadLine();
										lineNumber++;
									}
									// lineNumber > 1 keeps a first line that is not a nodedef>
									// header from becoming a node. Field 0 becomes the id and
									// field i fills the key of columnNames[i - 1]; with the
									// example header, "7,x,y" gives id 7, label x and sex y.
									if (readingNodes == 1 && lineNumber > 1)
									{
										tbNodeXL.Text = tbNodeXL.Text + "<node id=\"" + CSVtoElement(line, 0) + "\">\r\n";
										streamWriter.WriteLine("<node id=\"" + CSVtoElement(line, 0) + "\">");
										for (i = 1; i <= columnCount; i++)
										{
											tbNodeXL.Text = tbNodeXL.Text + "<data key=\"V-" + columnNames[i - 1] + "\">" + CSVtoElement(line, i) + "</data>\r\n";
											streamWriter.WriteLine("<data key=\"V-" + columnNames[i - 1] + "\">" + CSVtoElement(line, i) + "</data>");
										}
										tbNodeXL.Text = tbNodeXL.Text + "</node>\r\n";
										streamWriter.WriteLine("</node>");
									}
									else if (readingNodes == 0 && line != null)
									{
										// Only fields 0 and 1 are used, as source and target; any
										// further edge columns are dropped.
										tbNodeXL.Text = tbNodeXL.Text + "<edge source=\"" + CSVtoElement(line, 0) + "\" target=\"" + CSVtoElement(line, 1) + "\">\r\n";
										streamWriter.WriteLine("<edge source=\"" + CSVtoElement(line, 0) + "\" target=\"" + CSVtoElement(line, 1) + "\">");
										tbNodeXL.Text = tbNodeXL.Text + "</edge>\r\n";
										streamWriter.WriteLine("</edge>");
									}
								}
								// The graph and graphml opening tags come only from the nodedef>
								// branch, while these closing tags are written whenever the loop
								// ends.
								tbNodeXL.Text = tbNodeXL.Text + "</graph>\r\n";
								streamWriter.WriteLine("</graph>");
								tbNodeXL.Text = tbNodeXL.Text + "</graphml>\r\n";
								streamWriter.WriteLine("</graphml>");
							}
							streamWriter.Close();
							stream.Close();
						}
					}
					catch (Exception ex)
					{
						// Any exception from reading, writing or the checked arithmetic is shown
						// here; the output file may keep the lines written before the failure.
						MessageBox.Show("Cannot read file from disk. Original error: " + ex.Message);
					}
					finally
					{
						// Runs on both success and failure, so the input stream and the output
						// writer are closed even when an exception skips the Close above.
						if (stream != null)
						{
							stream.Close();
						}
						if (streamWriter != null)
						{
							streamWriter.Close();
						}
					}
				}
			}
		}

		private void btnGraphML_Click(object sender, EventArgs e)
		{
			// The dialog's result is not checked. The label changes only when FileName is
			// non-empty, and btnStart_Click empties that path before writing its output there.
			SaveFileDialog1.Filter = "GraphML File|*.graphml";
			SaveFileDialog1.Title = "Save a GraphML File";
			SaveFileDialog1.ShowDialog();
			if (SaveFileDialog1.FileName != "")
			{
				lblGraphML.Text = SaveFileDialog1.FileName.ToString();
			}
		}
	}
}

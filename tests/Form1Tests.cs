/*
 * Drives Form1 through its buttons and checks the labels, text box, progress bar and GraphML file
 * it produces. xUnit makes a new instance for each test, so every test gets its own form and its
 * own temporary folder. Answer starts a polling timer before a button is clicked, so that a file
 * dialog or message box opened by that click is answered from inside its modal loop. Press and
 * Choose then act on that dialog's controls.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace Gdf2Graphml.Tests
{
	public class Form1Tests : IDisposable
	{
		/// <summary>
		/// A random name under the temp path keeps tests from sharing files.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		private readonly Form1 form = new Form1();

		public Form1Tests()
		{
			Directory.CreateDirectory(folder);
			form.Show();
		}

		public void Dispose()
		{
			form.Dispose();
			// Recursive delete removes whatever GDF and GraphML files the test left behind.
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// Under Mono the file dialogs and message boxes are forms of their own: a timer answers the
		/// next one that opens while the form's button runs its modal loop.
		/// </summary>
		private Timer Answer(Action<Form> answer)
		{
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += (sender, e) =>
			{
				// Any open form other than the one under test counts as the dialog, so only one
				// dialog may be open at a time.
				Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form);
				if (dialog != null)
				{
					// Disposing before answering makes each timer reply to one dialog only.
					timer.Dispose();
					answer(dialog);
				}
			};
			timer.Start();
			return timer;
		}

		private static void Press(Form dialog, string button)
		{
			dialog.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
		}

		private static void Choose(Form dialog, string path, string button)
		{
			// Matching the exact ComboBox type with an editable drop-down picks the file name box
			// and skips subclasses and fixed lists.
			dialog.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
			Press(dialog, button);
		}

		[Fact]
		public void ImportShowsTheChosenGdfPath()
		{
			string gdf = Path.Combine(folder, "in.gdf");
			File.WriteAllText(gdf, "");
			Answer(dialog => Choose(dialog, gdf, "Open"));
			form.btnGDF.PerformClick();
			Assert.Equal("GDF Files (*.gdf)|*.gdf", form.OpenFileDialog1.Filter);
			Assert.Equal(gdf, form.lblGDF.Text);
		}

		[Fact]
		public void ExportShowsTheChosenPathAndKeepsItOnCancel()
		{
			string graphml = Path.Combine(folder, "out.graphml");
			Answer(dialog => Choose(dialog, graphml, "Save"));
			form.btnGraphML.PerformClick();
			Assert.Equal(graphml, form.lblGraphML.Text);
			// Cancel must leave the label holding the path chosen earlier.
			Answer(dialog => Press(dialog, "Cancel"));
			form.btnGraphML.PerformClick();
			Assert.Equal(graphml, form.lblGraphML.Text);
		}

		[Fact]
		public void StartConvertsTheGdfIntoGraphml()
		{
			// Start reads its input and output paths from these labels, so setting them avoids the
			// dialogs.
			form.lblGDF.Text = Path.Combine(folder, "in.gdf");
			form.lblGraphML.Text = Path.Combine(folder, "out.graphml");
			File.WriteAllLines(form.lblGDF.Text, new[] { "nodedef>name VARCHAR,label VARCHAR,sex VARCHAR", "1,Ann,f", "2,Bob,m", "3,Cy,m", "edgedef>node1 VARCHAR,node2 VARCHAR", "1,2", "2,3" });
			string[] expected =
			{
				"<?xml version=\"1.0\" encoding=\"UTF-8\"?>",
				"<graphml xmlns=\"http://graphml.graphdrawing.org/xmlns\">",
				"<key id=\"V-label\" for=\"node\" attr.name=\"label\" attr.type=\"string\" />",
				"<key id=\"V-sex\" for=\"node\" attr.name=\"sex\" attr.type=\"string\" />",
				"<graph edgedefault=\"undirected\">",
				"<node id=\"1\">", "<data key=\"V-label\">Ann</data>", "<data key=\"V-sex\">f</data>", "</node>",
				"<node id=\"2\">", "<data key=\"V-label\">Bob</data>", "<data key=\"V-sex\">m</data>", "</node>",
				"<node id=\"3\">", "<data key=\"V-label\">Cy</data>", "<data key=\"V-sex\">m</data>", "</node>",
				"<edge source=\"1\" target=\"2\">", "</edge>",
				"<edge source=\"2\" target=\"3\">", "</edge>",
				"</graph>",
				"</graphml>"
			};
			form.btnStart.PerformClick();
			Assert.Equal(expected, File.ReadAllLines(form.lblGraphML.Text));
			// The text box holds the same lines, joined with CRLF and ending in one.
			Assert.Equal(string.Join("\r\n", expected) + "\r\n", form.tbNodeXL.Text);
			// Seven GDF lines were written, and the bar ends at 7, one step per input line.
			Assert.Equal(7, form.ProgressBar1.Value);
			Assert.Equal("100%", form.lblPercentage.Text);
		}

		[Fact]
		public void StartEscapesMarkupAndFinishesAGdfWithoutEdges()
		{
			form.lblGDF.Text = Path.Combine(folder, "in.gdf");
			form.lblGraphML.Text = Path.Combine(folder, "out.graphml");
			File.WriteAllLines(form.lblGDF.Text, new[] { "nodedef>name VARCHAR,label VARCHAR", "1,Ann & <Bob> \"Cy\"", "2,Dee" });
			// This GDF has no edgedef line and raises a message box during Start, which the timer
			// dismisses.
			Timer error = Answer(dialog => Press(dialog, "OK"));
			form.btnStart.PerformClick();
			// Disposing stops the timer if it is still polling, so it cannot answer a later form.
			error.Dispose();
			XNamespace graphml = "http://graphml.graphdrawing.org/xmlns";
			Assert.Equal(new[] { "Ann & <Bob> \"Cy\"", "Dee" }, XDocument.Load(form.lblGraphML.Text).Descendants(graphml + "data").Select(d => d.Value));
			// Three input lines give a final value of 3.
			Assert.Equal(3, form.ProgressBar1.Value);
			Assert.Equal("100%", form.lblPercentage.Text);
		}

		[Fact]
		public void CSVtoElementGivesAFieldOrEmptyPastTheEnd()
		{
			Assert.Equal("label VARCHAR", form.CSVtoElement("name VARCHAR,label VARCHAR", 1));
			Assert.Equal("label", form.CSVtoElement("name VARCHAR,label VARCHAR", 1, NoSpace: true));
			// Index 2 is past the last of the two fields, so the result is empty.
			Assert.Equal("", form.CSVtoElement("name VARCHAR,label VARCHAR", 2, NoSpace: true));
		}

		[Fact]
		public void StartWithNoGdfChosenDoesNothing()
		{
			form.lblGraphML.Text = Path.Combine(folder, "out.graphml");
			form.btnStart.PerformClick();
			// With no GDF path set, Start writes no file and leaves the text box empty.
			Assert.False(File.Exists(form.lblGraphML.Text));
			Assert.Equal("", form.tbNodeXL.Text);
		}

		[Fact]
		public void StartShowsTheErrorWhenTheOutputCannotBeWritten()
		{
			form.lblGDF.Text = Path.Combine(folder, "in.gdf");
			// The parent folder does not exist, so writing the output fails.
			form.lblGraphML.Text = Path.Combine(folder, "missing", "out.graphml");
			File.WriteAllLines(form.lblGDF.Text, new[] { "nodedef>name VARCHAR,label VARCHAR", "1,Ann" });
			string message = null;
			Answer(dialog =>
			{
				// The message box text is read from a non-public instance field by reflection.
				message = (string)dialog.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dialog);
				Press(dialog, "OK");
			});
			form.btnStart.PerformClick();
			Assert.StartsWith("Cannot read file from disk", message);
		}
	}
}

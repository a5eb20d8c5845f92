/*
 * Tests DynoLib's DynoGraph by building synthetic runs, adding them, and checking the run list,
 * the RunsChanged count, the axis limits derived from the runs' peaks, and how the DynoGraphTest
 * program's tstDlg changes the drawing. Private fields and the dialog's handler are reached
 * through reflection with Any. Rendered pixels show whether a change reached the screen.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DynoLib;
using Xunit;

namespace zaldaria.Tests
{
	public class DynoTests
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		// a run of rpm, power, torque and mixture (as DynoGraphTest's Form1 makes them)
		static DynoRun run(string name, float rpm, float power)
		{
			ArrayList data = new ArrayList();
			// Eight points climb evenly to the given rpm and power at i = 8, torque is half the
			// power, and mixture runs from 11.5 to 15 in half steps.
			for (int i = 1; i <= 8; i++)
				data.Add(new GraphItem(new float[] {rpm * i / 8, power * i / 8, power * i / 16, 11 + i * 0.5F}));
			DynoRun r = new DynoRun(name, Color.Yellow);
			r.RunData = data;
			return r;
		}

		static GraphScaleData scale(DynoGraph dyno)
		{
			return (GraphScaleData)typeof(DynoGraph).GetField("scaledata", Any).GetValue(dyno);
		}

		/// <summary>
		/// Renders the control off screen into row-major ARGB values, so two renders can be
		/// compared in one Assert.
		/// </summary>
		static int[] pixels(Control c)
		{
			Bitmap b = new Bitmap(c.Width, c.Height);
			c.DrawToBitmap(b, new Rectangle(0, 0, c.Width, c.Height));
			int[] p = new int[c.Width * c.Height];
			for (int y = 0; y < c.Height; y++)
				for (int x = 0; x < c.Width; x++)
					p[y * c.Width + x] = b.GetPixel(x, y).ToArgb();
			b.Dispose();
			return p;
		}

		[Fact]
		public void AddedRunIsInRunsAndRaisesRunsChanged()
		{
			DynoGraph dyno = new DynoGraph();
			int changes = 0;
			dyno.RunsChanged += new RunsChangedHandler((s, e) => changes++);
			DynoRun first = run("first", 4500, 120);
			DynoRun second = run("second", 6000, 200);
			dyno.addDynoRun(first);
			Assert.Same(first, dyno.Runs[0]);
			Assert.Equal(1, changes);
			// With false the run is inserted at index 0 ahead of first; with true it replaces the
			// run at index 0, so second is dropped and first appears twice.
			dyno.addDynoRun(second, 0, false);
			Assert.Equal(new object[] {second, first}, dyno.Runs.ToArray());
			dyno.addDynoRun(first, 0, true);
			Assert.Equal(new object[] {first, first}, dyno.Runs.ToArray());
			Assert.Equal(3, changes);
		}

		[Fact]
		public void GraphLimitsFollowTheRuns()
		{
			DynoGraph dyno = new DynoGraph();
			dyno.addDynoRun(run("small", 4500, 120));
			// The limits are the peaks rounded up: 4500 rpm to 5000 and 120 to 150, drawn in 5 by
			// 3 divisions.
			Assert.Equal(new PointF(5000, 150), scale(dyno).Max);
			Assert.Equal(new Point(5, 3), scale(dyno).NumberOfScales);
			dyno.addDynoRun(run("big", 7200, 310));
			Assert.Equal(new PointF(8000, 350), scale(dyno).Max);
			// mixture 11.5 .. 15 in whole numbers
			MixtureGraphConstraints mix = (MixtureGraphConstraints)typeof(DynoGraph).GetField("mixture", Any).GetValue(dyno);
			Assert.True(mix.Visible);
			Assert.Equal(11F, mix.MixtureMin);
			Assert.Equal(15F, mix.MixtureMax);
		}

		[Fact]
		public void TestDialogHidesALineAndRemovesARun()
		{
			DynoGraph dyno = new DynoGraph();
			dyno.Size = new Size(400, 400);
			DynoRun shown = run("shown", 6000, 200);
			DynoRun other = run("other", 4000, 100);
			dyno.addDynoRun(shown);
			dyno.addDynoRun(other);
			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "DynoGraphTest", "DynoGraphTest.exe");
			Form dlg = (Form)Activator.CreateInstance(Assembly.LoadFrom(exe).GetType("DynoLib.tstDlg"), dyno);
			CheckBox hp = (CheckBox)dlg.GetType().GetField("hp", Any).GetValue(dlg);
			int[] before = pixels(dyno);
			// Checking hp leaves the drawing unchanged; unchecking it hides curve 1 of the shown
			// run and redraws.
			hp.Checked = true;
			Assert.Equal(before, pixels(dyno));
			hp.Checked = false;
			Assert.False(shown.GetGraphShowing(1));
			Assert.NotEqual(before, pixels(dyno));

			// The dialog's button removes shown, so only other is left.
			dlg.GetType().GetMethod("button1_Click", Any).Invoke(dlg, new object[] {null, EventArgs.Empty});
			Assert.Equal(new object[] {other}, dyno.Runs.ToArray());
			dlg.Dispose();
		}
	}
}

using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace zaldaria.Tests
{
	public class WindowTests
	{
		internal static object call(object target, string method, params object[] args)
		{
			return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
				.Invoke(target, args);
		}

		internal static object field(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		// Program.Main with no arguments hands Form1 the split [""]; the About box of Load is closed by its button
		[Fact]
		public void StartOpensMdiWindowWithMenusAndClosesAfterScriptManager()
		{
			Form1 main = new Form1(new string[] { "" });
			Assert.True(main.IsMdiContainer);
			Menu.MenuItemCollection top = main.Menu.MenuItems;
			Assert.Equal(new[] { "&File", "&Tools", "&Window", "&Help" }, new[] { top[0].Text, top[1].Text, top[2].Text, top[3].Text });
			Assert.Equal(new[] { "&Open...", "&Save", "Save &As..." }, new[] { top[0].MenuItems[0].Text, top[0].MenuItems[1].Text, top[0].MenuItems[2].Text });
			Assert.True(top[2].MdiList);
			Assert.Equal(0, main.MdiChildren.Length);

			Timer t = new Timer();
			t.Interval = 200;
			t.Tick += delegate {
				foreach (Form f in Application.OpenForms)
					if (f is About && f.Visible)
						call(f, "button1_Click", null, EventArgs.Empty);
			};
			t.Start();
			main.Show();	// Load shows the About box modally
			t.Stop();
			call(main, "scriptManage_Click", null, EventArgs.Empty);
			Assert.True(((Form)field(main, "scriptManager")).Visible);
			main.Close();
			Assert.True(main.IsDisposed);
		}
	}
}

using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;

namespace CSScriptLibrary
{
	/// <summary>
	/// A loaded script: the public class of the script assembly that has a static ScriptTitle(),
	/// one instance of it per host window, and the controls made for it.
	/// </summary>
	public class Script
	{
		protected string path;
		protected Type type;
		protected Hashtable instances;
		protected ArrayList controls;

		public Script(string path, Assembly assembly)
		{
			this.path = path;
			foreach (Type t in assembly.GetExportedTypes())
			{
				MethodInfo m = t.GetMethod("ScriptTitle", BindingFlags.Public | BindingFlags.Static);
				if (m != null && m.GetParameters().Length == 0)
				{
					type = t;
					break;
				}
			}
			if (type == null)
				throw new ApplicationException("Script " + path + " has no public class with a static ScriptTitle()");
			instances = new Hashtable();
			controls = new ArrayList();
		}

		public string Path
		{
			get { return path; }
		}

		public Type ScriptType
		{
			get { return type; }
		}

		public string ScriptTitle
		{
			get { return callStatic("ScriptTitle").ToString(); }
		}

		// ':'-separated rom keys or "all"
		public string AppliesTo
		{
			get
			{
				object ret = callStatic("AppliesTo");
				return ret == null ? "" : ret.ToString();
			}
		}

		// lower runs first; scripts without Priority() come last
		public int Priority
		{
			get
			{
				object ret = callStatic("Priority");
				return ret == null ? int.MaxValue : Convert.ToInt32(ret);
			}
		}

		private object callStatic(string name)
		{
			MethodInfo m = type.GetMethod(name, BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
			return m == null ? null : m.Invoke(null, null);
		}

		// makes this script's instance for the host and runs its ScriptMain(args)
		public object CreateInstance(object host, object[] args)
		{
			object inst = Activator.CreateInstance(type);
			instances[host] = inst;
			ExecuteMethod(host, "ScriptMain", args);
			return inst;
		}

		// calls the method on the host's instance (or the static method) with args
		public object ExecuteMethod(object host, string method, object[] args)
		{
			MethodInfo m = type.GetMethod(method);
			if (m == null)
				throw new MissingMethodException(type.FullName, method);
			ParameterInfo[] ps = m.GetParameters();
			object[] callArgs = args;
			if (ps.Length == 1 && ps[0].ParameterType == typeof(object[]))
				callArgs = new object[] { args };
			try
			{
				return m.Invoke(m.IsStatic ? null : instances[host], callArgs);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		// controls and menu items made for this script; they go when it is unloaded
		public void addControl(Component c)
		{
			if (!controls.Contains(c))
				controls.Add(c);
		}

		public void Unload()
		{
			foreach (Component c in controls)
				c.Dispose();
			controls.Clear();
			instances.Clear();
		}
	}
}

using System;
using System.Collections;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.CSharp;

namespace CSScriptLibrary
{
	/// <summary>
	/// Compiles C# script files at run time and keeps the loaded scripts.
	/// </summary>
	public class CSScript
	{
		protected ArrayList scripts;

		public CSScript()
		{
			scripts = new ArrayList(10);
		}

		// the loaded scripts, in Priority() order
		public ArrayList Scripts
		{
			get { return scripts; }
		}

		// Compiles the script file (with the .cs files beside it) to an assembly next to it and loads it.
		// A compile error throws an exception holding the compiler's messages.
		public Script CompileAndLoad(string path)
		{
			path = Path.GetFullPath(path);
			string dir = Path.GetDirectoryName(path);
			string name = Path.GetFileNameWithoutExtension(path);

			CompilerParameters cp = new CompilerParameters();
			cp.GenerateExecutable = false;
			cp.GenerateInMemory = false;
			cp.OutputAssembly = Path.Combine(dir, assemblyName(name) + ".dll");
			// the program's assemblies: those loaded and those they reference
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				addReference(cp, a);
				if (a.IsDynamic || a.Location == "")
					continue;
				foreach (AssemblyName an in a.GetReferencedAssemblies())
				{
					try
					{
						addReference(cp, Assembly.Load(an));
					}
					catch (IOException)
					{
					}
				}
			}

			ArrayList files = new ArrayList();
			files.Add(path);
			foreach (string f in Directory.GetFiles(dir, "*.cs"))
			{
				if (!Path.GetFullPath(f).Equals(path))
					files.Add(f);
			}

			CompilerResults res = new CSharpCodeProvider().CompileAssemblyFromFile(cp, (string[])files.ToArray(typeof(string)));
			if (res.Errors.HasErrors)
			{
				StringBuilder sb = new StringBuilder("Script " + path + " did not compile:");
				foreach (CompilerError ce in res.Errors)
				{
					if (!ce.IsWarning)
						sb.Append("\n" + Path.GetFileName(ce.FileName) + "(" + ce.Line + "): " + ce.ErrorText);
				}
				throw new ApplicationException(sb.ToString());
			}

			Script s = new Script(path, Assembly.LoadFrom(cp.OutputAssembly));
			Unload(path);
			int i = 0;
			while (i < scripts.Count && ((Script)scripts[i]).Priority <= s.Priority)
				i++;
			scripts.Insert(i, s);
			return s;
		}

		private static void addReference(CompilerParameters cp, Assembly a)
		{
			if (a.IsDynamic || a.Location == "" || a == typeof(object).Assembly)
				return;
			if (!cp.ReferencedAssemblies.Contains(a.Location))
				cp.ReferencedAssemblies.Add(a.Location);
		}

		// a reloaded script needs an assembly name not yet loaded
		private static string assemblyName(string name)
		{
			string ret = name;
			for (int n = 1; ; n++)
			{
				bool used = false;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					if (a.GetName().Name.Equals(ret, StringComparison.OrdinalIgnoreCase))
						used = true;
				}
				if (!used)
					return ret;
				ret = name + "." + n;
			}
		}

		public void Unload(string path)
		{
			path = Path.GetFullPath(path);
			for (int i = 0; i < scripts.Count; i++)
			{
				Script s = (Script)scripts[i];
				if (s.Path.Equals(path))
				{
					s.Unload();
					scripts.RemoveAt(i);
					return;
				}
			}
		}

		// "Ns.Class" or "Ns.Class.method"
		public Script getScript(string name)
		{
			if (name == null)
				return null;
			foreach (Script s in scripts)
			{
				string cls = s.ScriptType.FullName;
				if (name.Equals(cls) || name.StartsWith(cls + "."))
					return s;
			}
			return null;
		}

		public bool hasMethod(string qualifiedMethod)
		{
			Script s = getScript(qualifiedMethod);
			if (s == null || qualifiedMethod.Length <= s.ScriptType.FullName.Length)
				return false;
			return s.ScriptType.GetMethod(getMethod(qualifiedMethod)) != null;
		}

		// the method part of "Ns.Class.method"
		public static string getMethod(string qualifiedMethod)
		{
			return qualifiedMethod.Substring(qualifiedMethod.LastIndexOf('.') + 1);
		}
	}
}

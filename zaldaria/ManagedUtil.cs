/*
 * Static helpers for script handling and ROM editing. They check a ScriptManager's script for a
 * handler method or script type, search a menu tree by text, pull a number out of header text,
 * apply a hex patch file to a HondaEcu and deep-copy an object through binary serialization. None
 * of these helpers keep state between calls. EventSubscription pairs an event name with a method
 * name. ScriptFunctionCallArgs carries a method name, the component involved and the original
 * EventArgs together for a script call.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using CSScriptLibrary;

namespace zaldaria
{
    public class ManagedUtil
    {
        public static bool checkHandlerName(zaldaria.ScriptManager manager, string handler)
        {
            // True when the script held by the manager has a method named handler.
            return manager.CSScript.hasMethod(handler);
        }
        public static bool checkHandlerType(zaldaria.ScriptManager manager, string type)
        {
            CSScriptLibrary.Script s = manager.CSScript.getScript(type);
            // True only when a type name was given and the manager found a script for it.
            return (type != null && s != null ? true : false);
        }
        
        // Finds a menu item of a certain text from the Menu, ignoring case.
        public static MenuItem findMenuItem(string text, Menu menu)
        {
            // Both sides are lower-cased, so the match ignores case. The search is depth first: an
            // item's submenus are searched before its next sibling, and the first match found
            // wins.
            text = text.ToLower();
            for (int i=0;i<menu.MenuItems.Count;i++)
            {
                MenuItem m = menu.MenuItems[i];
                
                if (m.Text.ToLower().Equals(text))
                {
                    return m;
                }

                // A MenuItem is itself a Menu, so the same search runs over its children; null
                // means nothing under it matched.
                m = findMenuItem(text, m);
                
                if (m != null)
                {
                    return m;
                }

            }

            return null;
        }

        // the number at the start of a header such as "1500" or "-2.5psi"; -1 when there is none
        public static double stringToDouble(string str)
        {
            System.Text.RegularExpressions.Match m = new System.Text.RegularExpressions.Regex("-?[0-9]*\\.?[0-9]+").Match(str);
            // The first match anywhere in the string is taken and parsed with '.' as the decimal
            // point whatever the locale. "-2.5psi" gives -2.5, "1,500" gives 1, and text with no
            // digits gives -1, which cannot be told apart from a real -1.
            return m.Success ? Convert.ToDouble(m.Value, System.Globalization.CultureInfo.InvariantCulture) : -1;
        }

        // Applies a patch file: one change a line, "address old new" in hex ('#' starts a comment line).
        // makeChangeOnRight writes the new bytes, otherwise the old ones are put back. Null when there is no file.
        public static System.Collections.ArrayList parseByteChanges(RomRep.HondaEcu rom, string file, bool makeChangeOnRight)
        {
            // Backslashes become the platform separator so Windows-style paths also resolve on
            // other systems.
            file = file.Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(file))
            {
                return null;
            }
            System.Collections.ArrayList changes = new System.Collections.ArrayList();
            foreach (string line in File.ReadAllLines(file))
            {
                // Spaces, tabs and commas all separate fields and empty fields are dropped, so
                // "1A2F, 3C, 00" reads the same as "1A2F 3C 00"; any fields after the third are
                // ignored.
                string[] tok = line.Split(new char[] {' ', '\t', ','}, StringSplitOptions.RemoveEmptyEntries);
                // Only a first field starting with '#' marks a comment; lines with fewer than
                // three fields are skipped as well.
                if (tok.Length < 3 || tok[0].StartsWith("#"))
                {
                    continue;
                }
                int loc = Convert.ToInt32(tok[0], 16);
                // Example: for "1A2F 3C 00", makeChangeOnRight writes 0x00 at 0x1A2F, otherwise
                // 0x3C is written back. A field that is not valid hex throws, and the lines before
                // it stay written.
                byte val = Convert.ToByte(makeChangeOnRight ? tok[2] : tok[1], 16);
                // The list gets whatever setByteEx returns for each write, in file order.
                changes.Add(rom.setByteEx(loc, val));
            }
            return changes;
        }

        /// <summary>
        /// Deep-copies an object graph by writing it to a memory stream with BinaryFormatter and
        /// reading it back; every object in the graph must be serializable or Serialize throws.
        /// </summary>
        public static Object getRealObject(Object in_obj)
        {
            MemoryStream memStream = new MemoryStream();
            BinaryFormatter binaryFormatter = new BinaryFormatter();

            binaryFormatter.Serialize(memStream, in_obj);
            // Rewinds the stream so Deserialize starts at the first byte written.
            memStream.Position = 0;
            return binaryFormatter.Deserialize(memStream);  
        }
    }

    public class EventSubscription
    {
        protected string eventName;
        protected string eventFn;
        
        public EventSubscription(string name, string function)
        {
            eventName = name;
            eventFn = function;
        }
        public string getEventName()
        {
            return eventName;
        }
        public string getMethodName()
        {
            return eventFn;
        }
    }

    public class ScriptFunctionCallArgs : EventArgs
    {
        protected string method;
        protected Object obj;
        protected EventArgs args;

        public ScriptFunctionCallArgs(string methodName, Object component, EventArgs args)
        {
            method = methodName;
            obj = component;
            this.args = args;
        }
        public string getMethod()
        {
            return method;
        }
        public Object getComponent()
        {
            return obj;
        }
        public EventArgs getEventArgs()
        {
            return this.args;
        }
    }
}

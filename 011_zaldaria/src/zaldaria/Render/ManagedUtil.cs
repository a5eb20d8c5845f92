using System;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using CSScriptLibrary;

namespace zaldaria
{
    public class ManagedUtil
    {
        public static bool checkHandlerName(CSScriptLibrary.ScriptManager manager, string handler)
        {
            return manager.CSScript.hasMethod(handler);
        }
        public static bool checkHandlerType(CSScriptLibrary.ScriptManager manager, string type)
        {
            CSScriptLibrary.Script s = manager.CSScript.getScript(type);
            return (type != null && s != null ? true : false);
        }
        
        // Finds a menu item of a certain text from the Menu, ignoring case.
        public static MenuItem findMenuItem(string text, Menu menu)
        {
            text = text.ToLower();
            for (int i=0;i<menu.MenuItems.Count;i++)
            {
                MenuItem m = menu.MenuItems[i];
                
                if (m.Text.ToLower().Equals(text))
                {
                    return m;
                }

                m = findMenuItem(text, m);
                
                if (m != null)
                {
                    return m;
                }

            }

            return null;
        }

        public static Object getRealObject(Object in_obj)
        {
            MemoryStream memStream = new MemoryStream();
            BinaryFormatter binaryFormatter = new BinaryFormatter();

            binaryFormatter.Serialize(memStream, in_obj);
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

/*****************************
 * Example of adding a new O2 def to the sensors dialog and calculation it based upon its ADC values
 *******************************/
using System;
using System.Windows.Forms;
using zaldaria;

namespace ZenneNia
{
    /// <summary>
    /// An example that adds an extra O2 sensor type to each datalogger form as it is created.
    /// </summary>
    public class NewO2Def
    {
        public static Object AppliesTo()
        {
            return "all";
        }

        public static Object ScriptTitle()
        {
            return "New O2 Def by Sam Carter";
        }

        public Object ScriptMain(params object[] args)
        {
            /*attach event */
            child Child = (child)args[1];
            Child.subscribeToEvent("OnDataloggerCreated", "ZenneNia.NewO2Def.log_Opened");
            return null;
        }

        public Object log_Opened(params object[] args)
        {
            // With no logger form there is nothing to add the O2 type to.
            if (args[2] == null)
            {
                /*user logger opened */
                return null;
            }
            /*attach our new O2 def to the logger opened*/
            DataLogForm Log = (DataLogForm)args[2];
            Log.addO2Type(new NewO2Rule("My New O2"));
            return null;
        }
    }

    public class NewO2Rule : AfrRule
    {
        public NewO2Rule(String name)
            : base(name) { }

        public override bool executeRule(Form frm)
        {
            DataLogForm Log = (DataLogForm)frm; 
            
            // Every registered O2 type gets this call. Only the type matching the selected index
            // computes AFR; the others return false.
            if (this.index != Log.getO2Type())
            {
                return false;
            }

            /*fetch our sensor data*/
            Integer Value = (Integer)Log.getLoggerData().getHashtable()["o2afr"];
            // The Hashtable returns null when "o2afr" is absent, and then no AFR is set.
            if (Value == null)
            {
                return false;
            }


            /*sensor calculation code*/
            float Afr = Value.Value / 2f;

            /*set our lambda value*/
            Log.setAfr(Afr);
            return true;
        }

        public override string modifiedFields()
        {
            return "";
        }
    }

}

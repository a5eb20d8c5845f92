using System.Collections;
using System.Windows.Forms;

namespace zaldaria
{
    /// <summary>
    /// Virtual class defining the structure for rule functions in C#
    /// ANY implementing class must mark all implementing functions as "public override" 
    /// </summary>
	public abstract class Rule
	{
        /// <summary>
        /// setupRule is a void function that is called from ecu_load for all rules.  
        /// The main form (frm) is given as a param
        /// </summary>
		public abstract void setupRule(Form frm);
        /// <summary>
        /// executeRule is a boolean function that is called from updateVals.
        /// The main form (frm) is given as a param
        /// return true for success, false for failure
        /// </summary>
		public abstract bool executeRule(Form frm);
        /// <summary>
        /// updateRule is a boolean function that is called from ecu_load for all rules.
        /// The main form (frm) is given as a param
        /// return true for success, false for failure
        /// </summary>
		public abstract bool updateRule(Form frm);
        /// <summary>
        /// executeReplay is a boolean function that is called by the play button of the main window.
        /// This function must execute its function of the RULE/FUNCTION for the process currently being replayed.
        /// The replay file is given as a hastable of boxed objects where the key is the LoggSchKey.  These boxed
        /// objects will have to be unboxed (cast) to their respective types which can be found in your .rltoycaller file
        /// return true for success, false for failure
        /// </summary>
		public abstract bool executeReplay(string[] keys, Hashtable values);
        /// <summary>
        /// modifiedFields is a string function that is called when the rule is asked to add its own keys to the replay 
        /// expected return value is a keylist notated as @"namespace.keyname \t namespace.keyname \n namespace.keyname \t namespace.keyname \n ..."
        /// with the key being what you will use to access the data value from the hashtable received by executeReplay AND the value
        /// being what you wish this value to be identified as in the replay file (what you want to print as a label in the data view)
        /// </summary>
		public abstract string modifiedFields();
        /// <summary>
        /// finishRule is a void function that is called at the end of ecu_load for all rules
        /// The main form (frm) is given as a param
        /// </summary>
		public virtual void finishRule(Form frm) 
		{}
	}
}

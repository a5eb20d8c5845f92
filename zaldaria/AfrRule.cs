using System;
using System.Windows.Forms;
using System.Collections;

namespace zaldaria
{
    /// <summary>
    /// An partial implementation of a Rule class to handle AFR/AFM gauges in the data view.
    /// see Rule.cs for description of the implemented functions
    /// </summary>
	public abstract class AfrRule : Rule
	{
		protected int index;
		protected String name;
		protected LoggerKey afrKey;
		
		/// <summary>
		/// Subclasses supply executeRule. The setup, update and replay steps below do nothing and
		/// report true.
		/// </summary>
		public abstract override bool executeRule(Form frm);
		
		public AfrRule(string sensorname)
		{
			name = sensorname;
		}
		
		public int getIndex()
		{
			return index;
		}
		
		public void setIndex(int i)
		{
			index = i;
		}
		
		public String getName()
		{
			return name;
		}
		
		public void setName(String sensorname)
		{
			name = sensorname;
		}
		
		public void setAfrKey(LoggerKey afrkey)
		{
			afrKey = afrkey;
		}
		
		public override void setupRule(Form frm)
		{}
		
		public override bool updateRule(Form frm)
		{
			return true;
		}
		
		public override bool executeReplay(string[] keys, Hashtable vals)
		{
			return true;
		}
	}
}

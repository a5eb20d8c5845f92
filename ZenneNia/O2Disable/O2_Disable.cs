/*
 * Toggles a fixed byte patch in a loaded ROM for three ROM types and switches one Scripts menu
 * item between "Disable" and "Enable". ScriptMain must run first: it stores the window, picks the
 * type and reads the current state from one byte. mnu_click then writes the matching byte
 * sequence, flips the state and relabels the item.
 */
using System;
using System.Windows.Forms;
using zaldaria; 

namespace ZenneNia{
	public class O2Disable
	{
		private static int PR3ADD = 597;
		private static int EPW0ADD = 602;
		private static int JPW0ADD = 619;
		private static int PR3 = 0;
		private static int EPW0 = 1;
		private static int JPW0 = 2;
		
		private child romWind;
		private MenuItem mitem;
		private bool enabled;
		/// <summary>
		/// Stays -1 when the ROM type matches none of the three patterns, so a click writes nothing
		/// but still flips the label.
		/// </summary>
		private int type = -1;
		
		
		public static Object AppliesTo(){
			return "pr3:pw0";
		}
		
		public static Object ScriptTitle(){
			return "Temporary o2 disable by Sam Sample";
		}
		
		public Object ScriptMain(params Object[] args){
			// Only args[1] is read, and it must be a child or the cast throws.
			romWind = (child)args[1];
			String t = romWind.getRomType();
			
			if(Common.isMatch("jdm pr3",t,false)){
				enabled = (romWind.getRom().getByte(PR3ADD)==0xce);
				type = PR3;
			}else if(Common.isMatch("jdm pw0",t,false)){
				enabled = (romWind.getRom().getByte(JPW0ADD)==0xce);
				type = JPW0;
			}else if(Common.isMatch("euro pw0",t,false)){
				enabled = (romWind.getRom().getByte(EPW0ADD)==0xe0);
				type = EPW0;
			}
			
			if(enabled){
				mitem = romWind.AddMenuItem("Scripts","Disable O2 sensors", "ZenneNia.O2Disable.mnu_click");
			}else{
				mitem = romWind.AddMenuItem("Scripts","Enable O2 sensors", "ZenneNia.O2Disable.mnu_click");
			}
				
			return null;
		}
		
		public Object mnu_click(params Object[] objs){
			RomRep.HondaEcu rom = romWind.getRom();
			if(enabled){
				if(type==PR3){
					rom.setByte(PR3ADD,0xCB);
					rom.setByte(PR3ADD+1,0xB);
				}else if(type==JPW0){
					rom.setByte(JPW0ADD,0x0);
					rom.setByte(JPW0ADD+1,0x0);
				}else if(type==EPW0){
					rom.setByte(EPW0ADD,0x67);
					rom.setByte(EPW0ADD+1,0x00);
					rom.setByte(EPW0ADD+2,0x80);
				}
			}else{
				if(type==PR3){
					rom.setByte(PR3ADD,0xCE);
					rom.setByte(PR3ADD+1,0xF);
				}else if(type==JPW0){
					rom.setByte(JPW0ADD,0xCE);
					rom.setByte(JPW0ADD+1,0x4);
				}else if(type==EPW0){
					rom.setByte(EPW0ADD,0xE0);
					rom.setByte(EPW0ADD+1,0x62);
					rom.setByte(EPW0ADD+2,0x1);
				}
			}
			// This is flipped after writing, so the next click writes the opposite sequence.
			enabled = !enabled;
			
			if(enabled){
				mitem.Text = "Disable O2 sensors";
			}else{
				mitem.Text = "Enable O2 sensors";
			}
			
			return null;
		}
	}
}

using System;
using zaldaria;

namespace ZenneNia
{
    public class NewRom
    {
        Form1 mainWind;
        child romWind;
        public static object /*bool*/ OnOpenRom(ref OnOpenRomArgs ra)
        {
        //This method is fired when the user opens a rom file (or a file investigator whatathing can identify as a rom)
        //Properties of the event class "ra":
        //getRom - returns null when didn't open a rom, rom otherwise
        //getFilename - returns filename of file in question
        //getFile - returns byte array
        //setRom - sets the rom (pass a RomRep object as type Object)
        //setParamPage - sets the paramPage (pass a zaldaria.ParamPage object as type Object)

        //return null or Boolean
            if (ra.getRom() != null) {return null;}
            
            // Reached only when no rom is set yet, so an existing rom is never replaced.
            bool openit = true;

                //Tell main form whether or not to continue opening ROM
                ra.setOpenable(openit);

            // The size 32768 goes both to getFile and to the JdmPw0 constructor, so change the two
            // together.
            RomRep.HondaEcu rom = new RomRep.JdmPw0(RomRep.Engine.getFile(ra.getFilename(), 32768),32768);
                //create a rom object

                ra.setRom(rom); //pass the reference back to the main form

                zaldaria.ParamPage p = new ParamPage(rom);

                ra.setParamPage(p);

            // Openability is reported through setOpenable, so null is returned here.
            return null;
        }

        public static object /*String*/ AppliesTo()
        {
        //return the romtype this file applies to - MUST BE EXACT (case-sensitive) MATCH TO FILENAME
            return "pw0";
        }

        public static object /*String*/ ScriptTitle()
        {
        //returns the title of this script
            return "Sample New Rom Script by Sam Carter";
        }
        
        public object ScriptMain(params Object[] args)
        {
        //Main entry point of the script, passed the main form and the current child window of the instigating event.
            mainWind = (Form1)args[0];
            romWind = (child)args[1];

            return null;
        }

        public object chk_click(params Object[] args)
        {
            return null;
        }
    }

}

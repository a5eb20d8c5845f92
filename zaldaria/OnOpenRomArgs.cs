/*
 * Event data for opening a ROM file. It starts with only the filename, marked not openable and
 * with no ROM or page. Handlers then record through the setters whether the file can be opened,
 * the HondaEcu built from it and its ParamPage.
 */
using System;

namespace zaldaria
{
    [System.Serializable]
    public class OnOpenRomArgs : EventArgs
    {
        protected bool open;
        protected RomRep.HondaEcu rom;
        protected ParamPage ppage;
        protected string fname;
        
        public OnOpenRomArgs(string filename)
        {
            fname = filename;
            open = false;
            rom = null;
            ppage = null;
        }

        public bool isOpenable()
        {
            return this.open;
        }
        public void setOpenable(bool opena)
        {
            open = opena;
        }
        public string getFilename()
        {
            return fname;
        }
        public RomRep.HondaEcu getRom()
        {
            return this.rom;
        }
        public void setRom(RomRep.HondaEcu r)
        {
            rom = r;
        }
        public ParamPage getParamPage()
        {
            return this.ppage;
        }
        public void setParamPage(ParamPage page)
        {
            ppage = page;
        }
    }
}

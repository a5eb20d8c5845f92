using System.Windows.Forms;
using zaldaria;

namespace ZenneNia
{
    public class ScriptMenu
    {
        //* Required - Applies to all or only things
        public static object AppliesTo()
        {
            return "all";
        }

        // * Required - Return unique script title
        public static object ScriptTitle()
        {
            return "Script Menu Item by Sam Carter";
        }

        // * Require - Return priority value
        // * Lower the better
        public static object Priority()
        {
            return 0;
        }

        /// <summary>
        /// Required - Executed when this script is called.
        /// <para>
        /// To receive a zaldaria object use:
        /// child mycad = (child)args[1];
        /// </para>
        /// </summary>
        public object ScriptMain(params object[] args)
        {
            //* Get a reference to the main object
            child mycad = (child)args[1];

            MenuItem scriptMenu = mycad.AddMenuItem(null, "Scripts", "ZenneNia.ScriptMenu");
            // When WinForms merges menus, items are ordered by ascending MergeOrder, so 998 places
            // this Scripts entry after every item with a lower value, normally at the end of the
            // merged menu bar.
            scriptMenu.MergeOrder = 998;

            return null;
        }
    }
}

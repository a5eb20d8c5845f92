/*
 * Builds a script whose static methods return its title, a target string and a priority, and whose
 * ScriptMain adds a button to the Form1 passed in args[1] through AddObject. The button and
 * checkbox handlers only show message boxes.
 */
using System;

namespace Scripting {
    [Serializable]
    public class Script {
        ScriptTesting.Form1 f;
        System.Windows.Forms.Button button1;

        public static object ScriptTitle(){    //required
            return "tester";
        }
        public static object AppliesTo(){  //required
            return "pr3:pw0"; //this script is for Editors
        }
        public static object Priority(){
            return 22;
        }
        public static object OnOpenRom(object[] args){
            return null;
        }

        public object ScriptMain(params object[] args){//required
                             // args needs at least two elements, and the cast throws if args[1] is
                             // not a Form1.
                             f = (ScriptTesting.Form1)args[1];
            System.Windows.Forms.MessageBox.Show("poo");
            button1 = new System.Windows.Forms.Button();
            button1.Location = new System.Drawing.Point(1, 5);
            button1.Size = new System.Drawing.Size(96, 24);
            button1.Text = "testtttt";
            button1.Click += new System.EventHandler(button1_Click);
                                         // The array holds only button1, and the second argument
                                         // is this class's full name.
                                         f.AddObject(new System.Windows.Forms.Control[] {button1}, "Scripting.Script");
            return null;
        }

        void button1_Click(object sender, EventArgs e){
            System.Windows.Forms.MessageBox.Show("it works!!");                           
        }
        
        public void checkBoxes_CheckedChanged(object sender, EventArgs e){
            System.Windows.Forms.MessageBox.Show("hi!!");
        }
        
        public object chk_click(params object[] args){
            // args[1] must be a CheckBox, and the message reports its Checked state when the
            // handler runs.
            System.Windows.Forms.CheckBox chkBox = (System.Windows.Forms.CheckBox) args[1];
            System.Windows.Forms.MessageBox.Show("checked: " + chkBox.Checked.ToString());
            return null;
        }

        public object chk_click1(params object[] args){
            System.Windows.Forms.CheckBox chkBox = (System.Windows.Forms.CheckBox) args[1];
            System.Windows.Forms.MessageBox.Show("NUM2 checked: " + chkBox.Checked.ToString());
            return null;
        }

    }
}

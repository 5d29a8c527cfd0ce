/*
 * Models a single key binding that is either one mouse button or a keyboard key with optional
 * Ctrl, Shift and Alt, and converts it to and from a compact sign string. The constructor parses a
 * sign, ToSign writes one back, ToString builds display text, and Down and Up replay the binding
 * as real input through MiteRenTools. Down must come before Up, which releases what Down pressed.
 * Copy and Clear change the fields in place, so the same instance can be reused.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Miteren.Managers
{
    public class CombinationKeyModel
    {
        /// <summary>
        /// Each modifier flag is 0 or 1; the constructor, ToSign and ToString only ever treat 1 as
        /// set.
        /// </summary>
        public int ctrl = 0;
        public int shift = 0;
        public int alt = 0;
        /// <summary>
        /// Zero means no mouse button; 2000 and 3000 are the left and right button codes that
        /// ToString and Down recognise, and a nonzero value overrides the keyboard fields
        /// everywhere.
        /// </summary>
        public int mouseButton = 0;
        public string key = "";

        /// <summary>
        /// Parses the ToSign format: "2000" or "3000" selects a mouse button, otherwise characters
        /// 0 to 2 are the Ctrl, Shift and Alt flags and character 3 is the key, so "1013" gives
        /// Ctrl and Alt with key "3". A sign shorter than three characters throws
        /// IndexOutOfRangeException, and only a sign of exactly four characters sets key.
        /// </summary>
        public CombinationKeyModel(string key)
        {
            if(key == "2000" || key == "3000")
            {
                this.mouseButton = int.Parse(key);
                return;
            }

            if (key[0] == '1')
                this.ctrl = 1;
            if (key[1] == '1')
                this.shift = 1;
            if (key[2] == '1')
                this.alt = 1;
            if (key.Length == 4)
                this.key = key[3] + "";
        }

        /// <summary>
        /// Copies all five fields, so this instance then gives the same ToSign and ToString as the
        /// source.
        /// </summary>
        public void Copy(CombinationKeyModel modle)
        {
            this.ctrl = modle.ctrl;
            this.shift = modle.shift;
            this.alt = modle.alt;
            this.key = modle.key;
            this.mouseButton = modle.mouseButton;
        }

        public void Clear()
        {
            this.mouseButton = 0;
            this.ctrl = 0;
            this.shift = 0;
            this.alt = 0;
            this.key = "";
        }

        /// <summary>
        /// A mouse binding writes only its code, such as "2000"; a keyboard binding writes the
        /// three flags and the key, so Ctrl plus Alt plus "A" gives "101A", which the constructor
        /// parses back.
        /// </summary>
        public string ToSign()
        {
            string sign;
            if(this.mouseButton != 0)
            {
                sign = $"{this.mouseButton}";
            }
            else
            {
                sign = $"{this.ctrl}{this.shift}{this.alt}{this.key}";
            }
            return sign;
        }

        /// <summary>
        /// A mouse code other than 2000 or 3000 falls through to the keyboard text. An empty key
        /// returns an empty string even when modifiers are set, and flage adds " + " only after an
        /// earlier part, so Ctrl plus Alt plus "A" gives "Ctrl + Alt + A".
        /// </summary>
        public override string ToString()
        {
            string strKey = "";
            if (this.mouseButton != 0)
            {
                if (this.mouseButton == 2000)
                    return LanguageManager.Find("LeftMouseButton");
                else if (this.mouseButton == 3000)
                    return LanguageManager.Find("RightMouseButton");
            }

            bool flage = false;
            if (key == "")
                return "";
            if (ctrl == 1)
            {
                strKey += "Ctrl";
                flage = true;
            }
            if (shift == 1)
            {
                if (flage)
                    strKey += " + ";
                strKey += "Shift";
                flage = true;
            }
            if (alt == 1)
            {
                if (flage)
                    strKey += " + ";
                strKey += "Alt";
                flage = true;
            }
            if (flage)
                strKey += " + ";
            strKey += key;
            return strKey;
        }

        /// <summary>
        /// Modifiers go down before the key, and Up releases them in reverse, so the key is seen
        /// with its modifiers held. A key missing from KeyMap throws before anything is pressed, and
        /// the exception is only logged.
        /// </summary>
        public void Down()
        {
            try
            {


                if (mouseButton != 0)
                {
                    // True selects the left button, which is code 2000; any other nonzero code is
                    // sent as the right button.
                    Tools.MiteRenTools.MouseDown(mouseButton == 2000);
                    return;
                }

                if (key == "")
                    return;
                Tools.ConsoleLogHelper.WriteLine(ToString());
                var keyCode = Tools.MiteRenTools.KeyMap[key];

                if (ctrl == 1)/*按下Ctrl*/           
                    Tools.MiteRenTools.PressKey(Tools.MiteRenTools.KeyMap["CONTROL"]);
                if (shift == 1)/*按下Shift*/                  
                    Tools.MiteRenTools.PressKey(Tools.MiteRenTools.KeyMap["SHIFT"]);
                if (alt == 1)/*按下Alt*/                  
                    Tools.MiteRenTools.PressKey(Tools.MiteRenTools.KeyMap["ALT"]);

                /*按下按键*/
                Tools.MiteRenTools.PressKey(keyCode);
            }
            catch (Exception e)
            {
                Tools.ConsoleLogHelper.WriteLine(e.ToString());
        
            }
        }

        /// <summary>
        /// The key is released before the modifiers. A key missing from KeyMap throws before
        /// anything is released, and the exception is only logged.
        /// </summary>
        public void Up()
        {
            try
            {
                if (mouseButton != 0)
                {
                    // Uses the same code-to-button rule as Down so the release reaches the button
                    // that Down pressed.
                    Tools.MiteRenTools.MouseUp(mouseButton == 2000);
                    return;
                }

                if (key == "") 
                return;
                Tools.ConsoleLogHelper.WriteLine(ToString());

                /*释放按键*/
                Tools.MiteRenTools.ReleaseKey(Tools.MiteRenTools.KeyMap[key]);
                if (ctrl == 1)/*松开Ctrl*/
                    Tools.MiteRenTools.ReleaseKey(Tools.MiteRenTools.KeyMap["CONTROL"]);
                if (shift == 1)/*松开Shift*/
                    Tools.MiteRenTools.ReleaseKey(Tools.MiteRenTools.KeyMap["SHIFT"]);
                if (alt == 1)/*松开Alt*/
                    Tools.MiteRenTools.ReleaseKey(Tools.MiteRenTools.KeyMap["ALT"]);

            }
            catch (Exception e)
            {
      
                Tools.ConsoleLogHelper.WriteLine(e.ToString());
            }
        }
    }
}

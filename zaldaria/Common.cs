/*
 * Static helpers used across the forms: key-press filters that keep text boxes to numeric input;
 * reading and writing appSettings entries in the XML config file that AppSettings names; turning a
 * raw O2 sensor byte into an air-fuel ratio by sensor type, and converting between AFR and lambda;
 * file dialogs; culture-aware number parsing; and linear interpolation between two indexes of a
 * key array. Every method is static and holds no state between calls. getParam and setParam share
 * the config file path from reg.getConfigFileName().
 */
using System;
using System.Windows.Forms;

namespace zaldaria {
    //the O2 sensor types as the logger numbers them (DataLogForm o2type)
    public enum O2Options { LAMBDA = 1, GPIO1 = 2, GPIO2 = 3, HELLA = 4, LC2 = 5 }

    public partial class Common {
        /// <summary>
        /// Setting e.Handled suppresses the key. Digits, backspace (8) and Enter (13) always pass,
        /// while '-' passes only for signed boxes that are still empty.
        /// </summary>
        public static void handleIntKeyPress(System.Windows.Forms.TextBox box, System.Windows.Forms.KeyPressEventArgs e, bool isSigned) {
			bool nolimit = false;
			if (isSigned && box.Text.Length == 0)
				nolimit = true;

			if (e.KeyChar < '0' || e.KeyChar > '9') {
				if (e.KeyChar != 8 && e.KeyChar != 13) {
					if (nolimit == false || e.KeyChar != '-') {
						e.Handled = true;
					}
				}
			}
		}

		// like handleIntKeyPress, with one decimal point allowed
		public static void handleDoubleKeyPress(System.Windows.Forms.TextBox box, System.Windows.Forms.KeyPressEventArgs e, bool isSigned) {
			// A point is let through only while the box holds none, so "1.5" is accepted but a
			// second '.' is then rejected by the integer filter.
			if (e.KeyChar == '.' && box.Text.IndexOf('.') < 0) {
				return;
			}
			handleIntKeyPress(box, e, isSigned);
		}

		// true when one of the ':'-separated keys is part of the rom type; "all" matches every type
		public static bool isMatch(string keys, string romType, bool caseSensitive) {
			// When matching ignores case, both sides are lowercased; "all" is compared in
			// lowercase either way.
			if (!caseSensitive) {
				keys = keys.ToLower();
				romType = romType.ToLower();
			}
			foreach (string key in keys.Split(':')) {
				// Empty keys from "a::b" or a trailing ':' are skipped; e.g. keys "abc:def" match
				// romType "xx_DEF_1" when caseSensitive is false.
				if (key.Length > 0 && (key.ToLower().Equals("all") || romType.IndexOf(key) >= 0)) {
					return true;
				}
			}
			return false;
		}

		public static int extractInt(string str) {
			// The regex may match an empty string at position 0, so the number has to start the
			// text: "42rpm" gives 42, but "rpm42" gives "", which Convert.ToInt32 rejects with a
			// FormatException.
			return Convert.ToInt32(new System.Text.RegularExpressions.Regex("-?[0-9]*").Match(str).Value);
		}

		public static float extractDouble(string str) {
			// Takes the leading number with an optional '.' or ',' part, e.g. "12.5kg" gives
			// "12.5"; Convert.ToSingle then parses it with the current culture, which is why
			// convertToLocale rewrites the separator first.
			return Convert.ToSingle(new System.Text.RegularExpressions.Regex("-?[0-9]*[.,]?[0-9]*").Match(str).Value);
		}

		// a setting of the program's config file (appSettings), "" when it is not set
		public static string getParam(string name, AppSettings reg) {
			string val = null;
			// With no config file present, the setting is not looked up and the result is "".
			if (System.IO.File.Exists(reg.getConfigFileName()))
				val = reg.GetSetting(name);
			return val == null ? "" : val;
		}

		public static int getIntParam(string name, AppSettings reg) {
			int val;
			// If TryParse fails, val stays 0, so a missing or non-numeric setting reads as 0.
			int.TryParse(getParam(name, reg), out val);
			return val;
		}

		// stores a setting in the program's config file
		public static void setParam(string name, string value, AppSettings reg) {
			string file = reg.getConfigFileName();
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			System.Xml.XmlElement node = null;
			// A missing file is started as an empty <configuration/> root, so the first setParam
			// call creates the file.
			if (System.IO.File.Exists(file))
				doc.Load(file);
			else
				doc.LoadXml("<configuration/>");
			System.Xml.XmlNode settings = doc.DocumentElement.SelectSingleNode("appSettings");
			if (settings == null)
				settings = doc.DocumentElement.AppendChild(doc.CreateElement("appSettings"));
			// The loop does not stop at the first hit, so if a key is listed twice, the last
			// matching <add> element is updated.
			foreach (System.Xml.XmlElement add in settings.SelectNodes("add")) {
				if (add.GetAttribute("key") == name)
					node = add;
			}
			if (node == null) {
				node = doc.CreateElement("add");
				node.SetAttribute("key", name);
				settings.AppendChild(node);
			}
			node.SetAttribute("value", value);
			// Saving writes the whole document back over the file, keeping any other settings that
			// were loaded.
			doc.Save(file);
		}

		public static AppSettings getNewAppSettings() {
			return new AppSettings();
		}

		public static float getAfr(byte value, int o2type) {
			float afr;
			// Each branch pairs a voltage table with an AFR table entry by entry and passes both
			// to RomRep.Engine.rawToAfr with the raw byte.
			if (o2type == (int)O2Options.LAMBDA) {
				double[] keyPointsLambda;
				double[] keyPointsAfr;
                // Voltages fall from 5.1 down to 0 while the paired AFR values rise, so a lower
                // reading here maps to a leaner ratio.
                keyPointsLambda = new double[Module.LAMBDA_VOLTS];
                keyPointsLambda.Initialize(); 
                    keyPointsLambda[0] = 5.1f;
					keyPointsLambda[1] = 0.8739f;
					keyPointsLambda[2] = 0.8735f;
					keyPointsLambda[3] = 0.873f;
					keyPointsLambda[4] = 0.8725f;
					keyPointsLambda[5] = 0.872f;
					keyPointsLambda[6] = 0.8718f;
					keyPointsLambda[7] = 0.8712f;
					keyPointsLambda[8] = 0.869f;
					keyPointsLambda[9] = 0.852f;
					keyPointsLambda[10] = 0.841f;
					keyPointsLambda[11] = 0.832f;
					keyPointsLambda[12] = 0.818f;
					keyPointsLambda[13] = 0.805f;
					keyPointsLambda[14] = 0.792f;
					keyPointsLambda[15] = 0.779f;
					keyPointsLambda[16] = 0.763f;
					keyPointsLambda[17] = 0.741f;
					keyPointsLambda[18] = 0.718f;
					keyPointsLambda[19] = 0.683f;
					keyPointsLambda[20] = 0.606f;
					keyPointsLambda[21] = 0.231f;
					keyPointsLambda[22] = 0.171f;
					keyPointsLambda[23] = 0.107f;
					keyPointsLambda[24] = 0.063f;
					keyPointsLambda[25] = 0.050f;
					keyPointsLambda[26] = 0.038f;
					keyPointsLambda[27] = 0.033f;
					keyPointsLambda[28] = 0.031f;
					keyPointsLambda[29] = 0.000f;
                keyPointsAfr = new double[Module.LAMBDA_AFR];
				keyPointsAfr.Initialize(); 
						keyPointsAfr[0] = 0.000f;
						keyPointsAfr[1] = 10.780f;
						keyPointsAfr[2] = 10.930f;
						keyPointsAfr[3] = 11.080f;
						keyPointsAfr[4] = 11.240f;
						keyPointsAfr[5] = 11.390f;
						keyPointsAfr[6] = 11.540f;
						keyPointsAfr[7] = 11.690f;
						keyPointsAfr[8] = 11.860f;
						keyPointsAfr[9] = 12.040f;
						keyPointsAfr[10] = 12.230f;
						keyPointsAfr[11] = 12.390f;
						keyPointsAfr[12] = 12.620f;
						keyPointsAfr[13] = 12.830f;
						keyPointsAfr[14] = 13.030f;
						keyPointsAfr[15] = 13.210f;
						keyPointsAfr[16] = 13.400f;
						keyPointsAfr[17] = 13.590f;
						keyPointsAfr[18] = 13.820f;
						keyPointsAfr[19] = 14.100f;
						keyPointsAfr[20] = 14.430f;
						keyPointsAfr[21] = 14.830f;
						keyPointsAfr[22] = 15.310f;
						keyPointsAfr[23] = 15.850f;
						keyPointsAfr[24] = 16.470f;
						keyPointsAfr[25] = 17.150f;
						keyPointsAfr[26] = 17.900f;
						keyPointsAfr[27] = 18.700f;
						keyPointsAfr[28] = 19.570f;
						keyPointsAfr[29] = 3000.000f;
                afr = (float)RomRep.Engine.rawToAfr(value, keyPointsLambda, keyPointsAfr);
            }
            else if (o2type == (int)O2Options.GPIO1 || o2type == (int)O2Options.GPIO2) {
                // Linear mapping of the input voltage, e.g. 2.5 V gives 2.5 * 2 + 9 = 14.0 AFR and
                // 0 V gives 9.0.
                afr = (float)RomRep.Engine.rawToVolts(value) * 2 + 9;
			} else if (o2type == (int)O2Options.HELLA) {
                double[] keyPointsLambda;
				// Unlike the LAMBDA table, falling voltage here goes with falling AFR, e.g. 2.5
				// pairs with 14.7 and 1.4 with 11.7.
				keyPointsLambda = new double[Module.HELLA_VOLTS];
				keyPointsLambda.Initialize(); 
					keyPointsLambda[0] = 5.1f;
					keyPointsLambda[1] = 3.27f;
					keyPointsLambda[2] = 3.12f;
					keyPointsLambda[3] = 3.0f;
					keyPointsLambda[4] = 2.96f;
					keyPointsLambda[5] = 2.8f;
					keyPointsLambda[6] = 2.65f;
					keyPointsLambda[7] = 2.5f;
					keyPointsLambda[8] = 2.34f;
					keyPointsLambda[9] = 2.18f;
					keyPointsLambda[10] = 2.02f;
					keyPointsLambda[11] = 1.87f;
					keyPointsLambda[12] = 1.71f;
					keyPointsLambda[13] = 1.56f;
					keyPointsLambda[14] = 1.4f;
					keyPointsLambda[15] = 1.24f;
					keyPointsLambda[16] = 1.09f;
					keyPointsLambda[17] = 0.93f;
					keyPointsLambda[18] = 0.78f;
					keyPointsLambda[19] = 0.62f;
					keyPointsLambda[20] = 0.46f;
					keyPointsLambda[21] = 0.31f;
					keyPointsLambda[22] = 0.15f;
					keyPointsLambda[23] = 0f;
                double[] keyPointsAfr;
				keyPointsAfr = new double[Module.HELLA_AFR];
                keyPointsAfr.Initialize(); 
					keyPointsAfr[0] = 3000.000f;
					keyPointsAfr[1] = 21.200f;
					keyPointsAfr[2] = 19.900f;
					keyPointsAfr[3] = 18.800f;
					keyPointsAfr[4] = 18.500f;
					keyPointsAfr[5] = 16.900f;
					keyPointsAfr[6] = 15.600f;
					keyPointsAfr[7] = 14.700f;
					keyPointsAfr[8] = 14.200f;
					keyPointsAfr[9] = 13.700f;
					keyPointsAfr[10] = 13.200f;
					keyPointsAfr[11] = 12.800f;
					keyPointsAfr[12] = 12.400f;
					keyPointsAfr[13] = 12.100f;
					keyPointsAfr[14] = 11.700f;
					keyPointsAfr[15] = 11.400f;
					keyPointsAfr[16] = 11.000f;
					keyPointsAfr[17] = 10.700f;
					keyPointsAfr[18] = 10.500f;
					keyPointsAfr[19] = 10.300f;
					keyPointsAfr[20] = 10.100f;
					keyPointsAfr[21] = 9.900f;
					keyPointsAfr[22] = 9.700f;
					keyPointsAfr[23] = 0f;
                afr = (float)RomRep.Engine.rawToAfr(value, keyPointsLambda, keyPointsAfr);
			} else if (o2type == (int)O2Options.LC2) {
                double[] keyPointsLambda;
				// Same layout as the other tables: 2.5 pairs with 15, and 1.0 pairs with 12.
				keyPointsLambda = new double[Module.LC2_VOLTS];
				keyPointsLambda.Initialize(); 
					keyPointsLambda[0] = 5.1f;
					keyPointsLambda[1] = 4.0f;
					keyPointsLambda[2] = 3.5f;
					keyPointsLambda[3] = 3.0f;
					keyPointsLambda[4] = 2.75f;
					keyPointsLambda[5] = 2.5f;
					keyPointsLambda[6] = 2.38f;
					keyPointsLambda[7] = 2.25f;
					keyPointsLambda[8] = 2.13f;
					keyPointsLambda[9] = 2f;
					keyPointsLambda[10] = 1.75f;
					keyPointsLambda[11] = 1.5f;
					keyPointsLambda[12] = 1.25f;
					keyPointsLambda[13] = 1.0f;
					keyPointsLambda[14] = 0.75f;
					keyPointsLambda[15] = 0.5f;
					keyPointsLambda[16] = 0f;
                double[] keyPointsAfr;
				keyPointsAfr = new double[Module.LC2_AFR];
				keyPointsAfr.Initialize(); 
					keyPointsAfr[0] = 3000f;
					keyPointsAfr[1] = 18f;
					keyPointsAfr[2] = 17f;
					keyPointsAfr[3] = 16f;
					keyPointsAfr[4] = 15.5f;
					keyPointsAfr[5] = 15f;
					keyPointsAfr[6] = 14.75f;
					keyPointsAfr[7] = 14.5f;
					keyPointsAfr[8] = 14.25f;
					keyPointsAfr[9] = 14f;
					keyPointsAfr[10] = 13.5f;
					keyPointsAfr[11] = 13f;
					keyPointsAfr[12] = 12.5f;
					keyPointsAfr[13] = 12f;
					keyPointsAfr[14] = 11.5f;
					keyPointsAfr[15] = 11f;
					keyPointsAfr[16] = 10;
                afr = (float)RomRep.Engine.rawToAfr(value, keyPointsLambda, keyPointsAfr);
			}
			else {
                // Unknown sensor types get the raw byte as a float, e.g. 200 becomes 200.0.
                afr = (float)value;
			}
			return afr;
		}

		public static float calcLambda(float afr) {
			// Divides by the stoichiometric 14.7, so 14.7 gives 1.0 and 13.23 gives 0.9.
			return (afr * (1 / 14.7f));
		}

		public static float calcAfr(float lambda) {
			return (lambda * 14.7f);
		}		

		/// <summary>
		/// Returns null when the dialog is cancelled. Multiselect applies only when opening; every
		/// other case returns a one-element array with the chosen name, and a non-null file
		/// preselects that name.
		/// </summary>
		public static string[] openFileDialog(bool open, bool multifile, string file, string filter) {
			FileDialog fd;
			if (open) {
				fd = new OpenFileDialog();
				if (multifile)
					((OpenFileDialog)fd).Multiselect = true;
			}
			else
				fd = new SaveFileDialog();
			fd.Filter = filter;
			if (file != null)
				fd.FileName = file;
			if (fd.ShowDialog() != DialogResult.OK)
				return null;
			if (open && multifile)
				return fd.FileNames;
			else
				return new string[] { fd.FileName };
		}

		public static string csvFilter() {
			return "CSV files (*.csv)|*.csv|All files (*.*)|*.*";
		}

		public static string getNumberDivider() {
			// The current culture's decimal separator, e.g. "," under a German culture and "."
			// under en-US.
			return System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
		}

		public static float convertToLocale(string val) {
			int i;
            string divider = getNumberDivider();
            if (divider.Length < 1) {
                return 0;
            }
			for (i = 0; i < val.Length; i++) {
				// Only the first '.' or ',' that differs from the culture's separator is replaced,
				// and then the loop stops; under a ',' culture "14.7" becomes "14,7" and parses as
				// 14.7.
				if ((val[i] == '.' || val[i] == ',') && val[i] != divider[0])	{
					val = val.Substring(0, i) + divider + val.Substring(i + 1, val.Length - i - 1);
					break;
				}
			}
			return extractDouble(val);
		}

		/// <summary>
		/// Returns values for the indexes strictly between startind and endind, spaced in
		/// proportion to where their keys fall between the two end keys, which map to first and
		/// last. It returns null when startind &gt;= endind and an empty array when the two indexes
		/// are adjacent.
		/// </summary>
		public static float[] interpolate(float[] keyArray, int startind, int endind, float first, float last) {
			if (startind >= endind) {
				return null;
			}
			int ind_len = endind - startind - 1;
			float[] intarray = new float[ind_len];
			intarray.Initialize();
			float range = keyArray[endind] - keyArray[startind];
			float startval = keyArray[endind];
			// For descending keys, measuring from the start key and swapping first and last keeps
			// the mapping the same. E.g. keys {4,2,1,0} from 0 to 3 with first 10 and last 20 give
			// 15 at key 2.
			if (range < 0) {
				range = -range;
				startval = keyArray[startind];
				float tmp = first;
				first = last;
				last = tmp;
			}
            float range_mul = 1 / range;
			for (int i = 0; i < ind_len; i++) {
                // numb is the fraction of the range from this key up to startval. E.g. keys
                // {0,1,2,4}, indexes 0 to 3, first 10, last 20: key 1 gives numb 0.75 and 0.25*20
                // + 0.75*10 = 12.5, and key 2 gives 15.
                float numb = (startval - keyArray[startind + 1 + i]) * range_mul;
				intarray[i] = (1 - numb) * last + numb * first;
			}
			return intarray;
		}
	}
}

/*
 * Adapts a shared VT0Ecu patch framework to particular ECU ROM images by fixing, for each image,
 * the file offsets where each feature toggle reads or writes bytes. Obd0Pr3 and JdmPr3 either pass
 * an offset to an inherited ...At helper or write literal byte sequences directly with setByte. In
 * most toggles the setter and its is... reader are given the same first address. The Dev and ITB
 * subclasses change which map classes are built for fuel and ignition. They also attach a
 * HeaderCalculator that derives column headers from bytes in the image obtained through the ECU's
 * getFile.
 */
namespace RomRep {
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

    /// <summary>
    /// Patch offsets for one ROM layout. Apart from the code toggles, each setter and its is...
    /// reader share the same first address, so moving an offset means changing both methods.
    /// </summary>
    [System.SerializableAttribute()]
    public class Obd0Pr3 : VT0Ecu {
        /// <summary>
        /// Four addresses spaced 0x10 apart. The static constructor fills them once before any
        /// instance exists, and every instance shares them.
        /// </summary>
        private static int[] scalarLoc;

        public Obd0Pr3() {
            
        }

        public override void disableChecksum(bool disable) {
            disableChecksumAt(0x21f7, disable);
        }

        public override void disableOxygenSensors(bool disable) {
            disableOxygenSensorsAt(0x314e, disable);
        }
        
        public override void disable2ndOxygenSensor(bool disable) {
            disable2ndOxygenSensorAt(0x3116, disable);
        }

        public override void setLaunchRpm(int val) {
            // Both launch setters pass the launch block start 0x39f2. It must stay equal to the
            // block start that enableLaunch writes and that getLaunchRpm, getLaunchSpeed and
            // isLaunchDisabled read.
            setLaunchRpmAt(0x39f2, val);
        }

        public override void setLaunchSpeed(int val) {
            setLaunchSpeedAt(0x39f2, val);
        }

        static Obd0Pr3() {
            scalarLoc = new int[4];
            scalarLoc[0] = 0x4000;
            scalarLoc[1] = 0x4010;
            scalarLoc[2] = 0x4020;
            scalarLoc[3] = 0x4030;
        }

        /// <summary>
        /// Enabling writes three bytes at 0xe75 and a 21-byte block from 0x39f2 through 0x3a06.
        /// Disabling writes back three fixed bytes at 0xe75 and fills the same 21 bytes with 0xff.
        /// The bytes at 0xe76 and 0xe77 equal the low and high bytes of 0x39f2. The three bytes
        /// restored at 0xe75 are the same values the block carries at 0x3a03 through 0x3a05. So the
        /// block and the patch at 0xe75 have to be moved together.
        /// </summary>
        public override void enableLaunch(bool enable) {
            if (enable) {
                setByte(0xe75, 0x32);
                setByte(0xe76, 0xf2);
                setByte(0xe77, 0x39);
                setByte(0x39f2, 0xc5);
                setByte(0x39f3, 0xcb);
                setByte(0x39f4, 0xc0);
                setByte(0x39f5, 0xa);
                setByte(0x39f6, 200);
                setByte(0x39f7, 0xb);
                setByte(0x39f8, 0x67);
                setByte(0x39f9, 2);
                setByte(0x39fa, 2);
                setByte(0x39fb, 0xc5);
                setByte(0x39fc, 0xf6);
                setByte(0x39fd, 0x2f);
                setByte(0x39fe, 200);
                setByte(0x39ff, 3);
                setByte(0x3a00, 0x86);
                setByte(0x3a01, 1);
                setByte(0x3a02, 0);
                setByte(0x3a03, 0xc5);
                setByte(0x3a04, 0x24);
                setByte(0x3a05, 0x2c);
                setByte(0x3a06, 1);
            } else {
                setByte(0xe75, 0xc5);
                setByte(0xe76, 0x24);
                setByte(0xe77, 0x2c);
                // The upper bound 0x3a07 is exclusive, so exactly the 21 bytes written by the
                // enable branch are cleared: 0x3a06 - 0x39f2 + 1 = 21.
                for (int pos = 0x39f2; pos < 0x3a07; pos++) {
                    this.setByte(pos, 0xff);
                }
            }
        }

        /// <summary>
        /// Writes two byte pairs, 0xe53-0xe54 and 0xe5d-0xe5e. The else branch holds the values
        /// written back on re-enable. The reader is given only 0xe53.
        /// </summary>
        public override void disableSpeedLimiter(bool disable) {
            if (disable) {
                setByte(0xe53, 0);
                setByte(0xe54, 0);
                setByte(0xe5d, 2);
                setByte(0xe5e, 0);
            } else {
                setByte(0xe53, 0xca);
                setByte(0xe54, 3);
                setByte(0xe5d, 0xe0);
                setByte(0xe5e, 3);
            }
        }

        /// <summary>
        /// Zeroes three bytes starting at 0xcba, or puts back the listed values. The reader is
        /// given 0xcba, the first of the three.
        /// </summary>
        public override void disableVssCheck(bool disable) {
            if (disable) {
                setByte(0xcba, 0);
                setByte(0xcbb, 0);
                setByte(0xcbc, 0);
            } else {
                setByte(0xcba, 0xdb);
                setByte(0xcbb, 0x29);
                setByte(0xcbc, 14);
            }
        }

        /// <summary>
        /// Occupies 0xcb8-0xcb9, directly before the VSS bytes at 0xcba, so widening either patch
        /// would overwrite the other.
        /// </summary>
        public override void disableTempCheck(bool disable) {
            if (disable) {
                setByte(0xcb8, 0);
                setByte(0xcb9, 0);
            } else {
                setByte(0xcb8, 0xcd);
                setByte(0xcb9, 0x11);
            }
        }

        /// <summary>
        /// Patches three separate sites: byte pairs at 0x8d7 and 0xcb2 and a three-byte run at
        /// 0x23f8. The reader is given only 0x8d7, so the other two sites are not reflected in
        /// isPsCheckDisabled.
        /// </summary>
        public override void disablePsCheck(bool disable) {
            if (disable) {
                setByte(0x8d7, 0);
                setByte(0x8d8, 0);
                setByte(0xcb2, 0);
                setByte(0xcb3, 0);
                setByte(0x23f8, 0);
                setByte(0x23f9, 0);
                setByte(0x23fa, 0);
            } else {
                setByte(0x8d7, 0xca);
                setByte(0x8d8, 0x13);
                setByte(0xcb2, 0xca);
                setByte(0xcb3, 0x17);
                setByte(0x23f8, 0xc4);
                setByte(0x23f9, 0x2d);
                setByte(0x23fa, 0x3f);
            }
        }

        public override void disableCelCheck(bool disable) {
            disableCelCheckAt(0xca4, disable);
        }

        public override void disableKnockSensor(bool disable) {
            // Passes three addresses. isKnockSensorDisabled is given only the first, 0x8f9.
            disableKnockSensorAt(0x8f9, 0xb4d, 0x1334, disable);
        }

        public override void disableCodes(bool disable) {
        }

        public override int getLaunchRpm() {
            return getLaunchRpmAt(0x39f2);
        }

        public override int getLaunchSpeed() {
            return getLaunchSpeedAt(0x39f2);
        }

        public override int isSpeedLimiterDisabled() {
            return isSpeedLimiterDisabledAt(0xe53);
        }

        public override int isVssCheckDisabled() {
            return isVssCheckDisabledAt(0xcba);
        }

        public override int isTempCheckDisabled() {
            return isTempCheckDisabledAt(0xcb8);
        }

        public override int isCelCheckDisabled() {
            return isCelCheckDisabledAt(0xca4);
        }

        public override int isPsCheckDisabled() {
            return isPsCheckDisabledAt(0x8d7);
        }

        public override int isLaunchDisabled() {
            return isLaunchDisabledAt(0x39f2);
        }

        public override int isKnockSensorDisabled() {
            return isKnockSensorDisabledAt(0x8f9);
        }

        public override int isCodesDisabled() {
            // Returns -1 unconditionally. JdmPr3.isCodeBitDisabled uses the same value for a code
            // with no known address.
            return -1;
        }

        public override int is2ndOxygenSensorDisabled() {
            return is2ndOxygenSensorDisabledAt(0x3116);
        }

        public override int isChecksumDisabled() {
            return isChecksumDisabledAt(0x21f7);
        }

        public override int isOxygenSensorsDisabled() {
            return isOxygenSensorsDisabledAt(0x314e);
        }

        /// <summary>
        /// Returns 0 for every code. JdmPr3 returns 1 here for the codes its codeBitDisable can
        /// patch, so this layout reports none.
        /// </summary>
        public override int isCodeBitDisable(int code) {
            return 0;
        }

        /// <summary>
        /// Writes nothing and returns 0, the same result JdmPr3 gives for an unsupported code.
        /// </summary>
        public override int codeBitDisable(int code, bool disable) {
            return 0;
        }
        public override int isCodeBitDisabled(int code) {
            return -1;
        }
    }

    /// <summary>
    /// Offers the same toggle set as Obd0Pr3 at different offsets, plus patching of single codes
    /// for seven codes. Several restore values match Obd0Pr3's, but the speed limiter's do not, so
    /// values must be checked per layout.
    /// </summary>
    [System.SerializableAttribute()]
    public class JdmPr3 : VT0Ecu {
        public JdmPr3() {
        }

        public override void disableChecksum(bool disable) {
            disableChecksumAt(0x4019, disable);
        }

        public override void disableOxygenSensors(bool disable) {
            disableOxygenSensorsAt(0x2e0b, disable);
        }
        
        public override void disable2ndOxygenSensor(bool disable) {
            disable2ndOxygenSensorAt(0x2dd3, disable);
        }

        public override void setLaunchRpm(int val) {
            setLaunchRpmAt(0x4266, val);
        }

        public override void setLaunchSpeed(int val) {
            setLaunchSpeedAt(0x4266, val);
        }
        

        /// <summary>
        /// Has the same shape as the other layout: three bytes at 0xd22 and a 21-byte block from
        /// 0x4266 through 0x427a. The bytes at 0xd23 and 0xd24 equal the low and high bytes of
        /// 0x4266, so relocating the block means updating them as well.
        /// </summary>
        public override void enableLaunch(bool enable) {
            if (enable) {
                setByte(0xd22, 0x32);
                setByte(0xd23, 0x66);
                setByte(0xd24, 0x42);
                setByte(0x4266, 0xc5);
                setByte(0x4267, 0xcb);
                setByte(0x4268, 0xc0);
                setByte(0x4269, 0xa);
                setByte(0x426a, 200);
                setByte(0x426b, 11);
                setByte(0x426c, 0x67);
                setByte(0x426d, 2);
                setByte(0x426e, 2);
                setByte(0x426f, 0xc5);
                setByte(0x4270, 0xf2);
                setByte(0x4271, 0x2f);
                setByte(0x4272, 200);
                setByte(0x4273, 3);
                setByte(0x4274, 0x86);
                setByte(0x4275, 1);
                setByte(0x4276, 0);
                setByte(0x4277, 0xc5);
                setByte(0x4278, 0x24);
                setByte(0x4279, 0x2c);
                setByte(0x427a, 1);
            } else {
                setByte(0xd22, 0xc5);
                setByte(0xd23, 0x24);
                setByte(0xd24, 0x2c);
                // The bound 0x427b is exclusive, so exactly the 21 bytes written by the enable
                // branch are filled with 0xff.
                for (int pos = 0x4266; pos < 0x427b; pos++) {
                    this.setByte(pos, 0xff);
                }
            }
        }

        /// <summary>
        /// Writes byte pairs at 0x41c4 and 0x41ce. The reader is given only 0x41c4.
        /// </summary>
        public override void disableSpeedLimiter(bool disable) {
            if (disable) {
                setByte(0x41c4, 0);
                setByte(0x41c5, 0);
                setByte(0x41ce, 2);
                setByte(0x41cf, 0);
            } else {
                setByte(0x41c4, 0xcf);
                setByte(0x41c5, 3);
                setByte(0x41ce, 0xe0);
                setByte(0x41cf, 3);
            }
        }

        /// <summary>
        /// Zeroes or restores three bytes from 0xb7f. The temperature patch sits directly before
        /// them at 0xb7d-0xb7e.
        /// </summary>
        public override void disableVssCheck(bool disable) {
            if (disable) {
                setByte(0xb7f, 0);
                setByte(0xb80, 0);
                setByte(0xb81, 0);
            } else {
                setByte(0xb7f, 0xdb);
                setByte(0xb80, 0x29);
                setByte(0xb81, 14);
            }
        }

        public override void disableTempCheck(bool disable) {
            if (disable) {
                setByte(0xb7d, 0);
                setByte(0xb7e, 0);
            } else {
                setByte(0xb7d, 0xcd);
                setByte(0xb7e, 0x11);
            }
        }

        /// <summary>
        /// The third site, 0x20ef-0x20f1, is the same address that codeBitDisable uses for code
        /// 0x16, with restore bytes c4 2d 3f. Disabling the PS check therefore also makes
        /// isCodeBitDisabled(0x16) return 1, and enabling code 0x16 writes those three bytes back.
        /// </summary>
        public override void disablePsCheck(bool disable) {
            if (disable) {
                setByte(0x808, 0);
                setByte(0x809, 0);
                setByte(0xb77, 0);
                setByte(0xb78, 0);
                setByte(0x20ef, 0);
                setByte(0x20f0, 0);
                setByte(0x20f1, 0);
            } else {
                setByte(0x808, 0xca);
                setByte(0x809, 0x13);
                setByte(0xb77, 0xca);
                setByte(0xb78, 0x17);
                setByte(0x20ef, 0xc4);
                setByte(0x20f0, 0x2d);
                setByte(0x20f1, 0x3f);
            }
        }

        public override void disableCelCheck(bool disable) {
            disableCelCheckAt(0xb69, disable);
        }

        public override int isKnockSensorDisabled() {
            return isKnockSensorDisabledAt(0x82a);
        }

        public override void disableKnockSensor(bool disable) {
            // Passes three addresses. isKnockSensorDisabled is given only the first, 0x82a, so
            // both methods must change together.
            disableKnockSensorAt(0x82a, 0xa0e, 0x409a, disable);
        }

        public override void disableCodes(bool disable) {
            disableCodesAt(0x2ec0, disable);
        }
        public override int getLaunchRpm() {
            return getLaunchRpmAt(0x4266);
        }

        public override int getLaunchSpeed() {
            return getLaunchSpeedAt(0x4266);
        }

        public override int isSpeedLimiterDisabled() {
            return isSpeedLimiterDisabledAt(0x41c4);
        }

        public override int isVssCheckDisabled() {
            return isVssCheckDisabledAt(0xb7f);
        }

        public override int isTempCheckDisabled() {
            return isTempCheckDisabledAt(0xb7d);
        }

        public override int isCelCheckDisabled() {
            return isCelCheckDisabledAt(0xb69);
        }

        public override int isPsCheckDisabled() {
            return isPsCheckDisabledAt(0x808);
        }

        public override int isLaunchDisabled() {
            return isLaunchDisabledAt(0x4266);
        }

        public override int isCodesDisabled() {
            return isCodesDisabledAt(0x2ec0);
        }

        /// <summary>
        /// Looks up one of seven codes to get a three-byte site and its restore bytes, each set
        /// starting with 0xc4. Disabling overwrites the site with zeros, and enabling writes the
        /// listed bytes back, both through setArray. It returns 1 when a site was written and 0 for
        /// any other code, leaving the file untouched. Example: code 0x0e with disable false writes
        /// c4 2d 38 at 0x2818.
        /// </summary>
        public override int codeBitDisable(int code, bool disable) {
            byte[] bytes = new byte[3];
            int loc;
            switch (code) {
                case 0x05:
                    loc = 0x2082;
                    bytes[0] = 0xc4;
                    bytes[1] = 0x2c;
                    bytes[2] = 0x3b;
                    break;
                case 0x06:
                    loc = 0x21ff;
                    bytes[0] = 0xc4;
                    bytes[1] = 0x2c;
                    bytes[2] = 0x39;
                    break;
                case 0x0a:
                    loc = 0x2132;
                    bytes[0] = 0xc4;
                    bytes[1] = 0x2c;
                    bytes[2] = 0x3f;
                    break;
                case 0x0e:
                    loc = 0x2818;
                    bytes[0] = 0xc4;
                    bytes[1] = 0x2d;
                    bytes[2] = 0x38;
                    break;
                case 0x11:
                    loc = 0x20b2;
                    bytes[0] = 0xc4;
                    bytes[1] = 0x2d;
                    bytes[2] = 0x3a;
                    break;
                case 0x15:
                    loc = 0x20d6;
                    bytes[0] = 0xc4;
                    bytes[1] = 0x2d;
                    bytes[2] = 0x3e;
                    break;
                case 0x16:
                    loc = 0x20ef;
                    bytes[0] = 0xc4;
                    bytes[1] = 0x2d;
                    bytes[2] = 0x3f;
                    break;
                default:
                    return 0;
            }
            // The lookup runs before this step, so an unknown code has already returned 0 before
            // anything is zeroed.
            if (disable) {
                bytes[0] = 0;
                bytes[1] = 0;
                bytes[2] = 0;
            }
            setArray(bytes, loc, 3);
            return 1;
        }

        /// <summary>
        /// Returns 1 for exactly the seven codes that codeBitDisable and isCodeBitDisabled know.
        /// All three switches must list the same codes.
        /// </summary>
        public override int isCodeBitDisable(int code) {
            switch (code) {
                case 0x05:
                case 0x06:
                case 0x0a:
                case 0x0e:
                case 0x11:
                case 0x15:
                case 0x16:
                    return 1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns -1 for an unlisted code. Otherwise it checks only the first byte of the site,
        /// and any value other than 0xc4 counts as disabled. For code 0x05, thefile[0x2082] equal
        /// to 0xc4 gives 0, while the zero written by codeBitDisable gives 1. A site where only the
        /// second or third byte differs still reads as enabled.
        /// </summary>
        public override int isCodeBitDisabled(int code) {
            int loc;
            switch (code) {
                case 0x05:
                    loc = 0x2082;
                    break;
                case 0x06:
                    loc = 0x21ff;
                    break;
                case 0x0a:
                    loc = 0x2132;
                    break;
                case 0x0e:
                    loc = 0x2818;
                    break;
                case 0x11:
                    loc = 0x20b2;
                    break;
                case 0x15:
                    loc = 0x20d6;
                    break;
                case 0x16:
                    loc = 0x20ef;
                    break;
                default:
                    return -1;
            }
            return ((thefile[loc] != 0xc4) ? 1 : 0);
        }

        public override int is2ndOxygenSensorDisabled() {
            return is2ndOxygenSensorDisabledAt(0x2dd3);
        }

        public override int isChecksumDisabled() {
            return isChecksumDisabledAt(0x4019);
        }

        public override int isOxygenSensorsDisabled() {
            return isOxygenSensorsDisabledAt(0x2e0b);
        }
    }

    /// <summary>
    /// Header logic for the Dev map classes. calculateHeaders, byteChangeNotify and
    /// getReferenceArray first resolve an address from the map's mode, then hand the image and that
    /// address to DevUtil. A fuel-mode map must be a DevFuelMap and an ignition-mode map a
    /// DevIgnMap, or the cast throws InvalidCastException. Any other mode leaves the address at 0.
    /// The three copies of this mode check must stay in step.
    /// </summary>
    public class DevHeaderCalculator : HeaderCalculator {
        public DevHeaderCalculator(object map, object hondaecu) 
            : base(map, hondaecu) {
        }

        public override bool canEditHeader(bool column, int columnOrRow) {
            return DevUtil.canEditHeader(((HondaEcu)m_hondaecu).getFile(), column, columnOrRow);
        }

        public override MapHeaderChangeArgs calculateHeaders(bool col, int columnOrRow) {
            // Only a column request with index -2 is answered, and any other request returns null.
            // The byte stored at the map's address, not the address itself, is passed to
            // DevUtil.calcHeaders along with the image.
            if (col && columnOrRow == -2) {
                int add = 0;
                Map mapx = (Map)m_map;
                byte[] thefile = ((HondaEcu)m_hondaecu).getFile();
                int mode = mapx.getMode();
                if (mode == Map.MODE_FUEL) {
                    add = ((DevFuelMap) mapx).getMaxMapAddress();
                } else if (mode == Map.MODE_IGNITION) {
                    add = ((DevIgnMap) mapx).getMaxMapAddress();
                }

                String[] headers = DevUtil.calcHeaders(thefile[add], thefile);
                return new MapHeaderChangeArgs(-2, -1, headers);
            }
            return null;
        }

        /// <summary>
        /// Unlike calculateHeaders, this answers every change, and it passes the address itself
        /// rather than the byte stored there to DevUtil.devNotify.
        /// </summary>
        public override MapHeaderChangeArgs byteChangeNotify(ByteChange bc) {
            int add = 0;
            Map mapx = (Map)m_map;
            byte[] thefile = ((HondaEcu)m_hondaecu).getFile();
            int mode = mapx.getMode();
            if (mode == Map.MODE_FUEL) {
                add = ((DevFuelMap) mapx).getMaxMapAddress();
            } else if (mode == Map.MODE_IGNITION) {
                add = ((DevIgnMap) mapx).getMaxMapAddress();
            }
            return DevUtil.devNotify(bc, thefile, add);
        }

        /// <summary>
        /// Always edits a column, since the first argument is true. It wraps the single ByteChange
        /// from DevUtil.setHeader in a one-element array without checking it for null.
        /// </summary>
        public override ByteChange[] setColumnHeader(int col, string val) {
            byte[] thefile = ((HondaEcu)m_hondaecu).getFile();
            ByteChange[] bl = new ByteChange[] { DevUtil.setHeader(true, col, val, thefile) };
            return bl;
        }

        /// <summary>
        /// Widens the raw integer headers to floats one for one. The result length is whatever
        /// DevUtil.getRawHeaders returns, not the map's width.
        /// </summary>
        public override float[] getReferenceArray() {
            int add = 0;
            Map mapx = (Map)m_map;
            byte[] thefile = ((HondaEcu)m_hondaecu).getFile();
            int mode = mapx.getMode();
            if (mode == Map.MODE_FUEL) {
                add = ((DevFuelMap) mapx).getMaxMapAddress();
            } else if (mode == Map.MODE_IGNITION) {
                add = ((DevIgnMap) mapx).getMaxMapAddress();
            }
            int[] rawdata = DevUtil.getRawHeaders(thefile[add], thefile);
            int max = rawdata.Length;
            float[] result = new float[max];
            for (int i = 0; i < max; i++) {
                result[i] = rawdata[i];
            }
            return result;
        }
    }

    /// <summary>
    /// Ignition map that exposes its stored maxmapadd. DevHeaderCalculator reads it when the map's
    /// mode is ignition.
    /// </summary>
    [System.SerializableAttribute()]
    public class DevIgnMap : VT0IgnMap {
        private int maxmapadd;

        public int getMaxMapAddress() {
            return maxmapadd;
        }
    }

    /// <summary>
    /// Fuel map that exposes its stored maxmapadd. DevHeaderCalculator reads it when the map's mode
    /// is fuel.
    /// </summary>
    [System.SerializableAttribute()]
    public class DevFuelMap : VT0FuelMap {
        private int maxmapadd;

        public int getMaxMapAddress() {
            return maxmapadd;
        }
    }

    /// <summary>
    /// JdmPr3 layout whose maps are built as DevFuelMap and DevIgnMap, with the static maxmapadd in
    /// the argument position where JdmPr3ITB passes ITBMapHelper.TPS_SCALAR_LOC. Its headers come
    /// from DevHeaderCalculator, which casts these maps to the Dev types. The two create methods
    /// and GetColumnHeaderCalculator therefore have to be changed together.
    /// </summary>
    [System.SerializableAttribute()]
    public class JdmPr3Dev : JdmPr3 {
        protected override FuelMap createFuelMap(int xx, int yy, int index, String mapname, MapLocs maploc, byte[,] map, byte[] mlt, bool vtec) {
            // The fifth argument is mapLoc plus xx*yy. For a 20 by 10 map at 0x6000 it is 0x6000 +
            // 200 = 0x60c8. The trailing 0 matches the third argument given to getMapName, and the
            // ignition map uses 1 in both places.
            FuelMap fuelmapx = new DevFuelMap(xx, yy, (uint)maploc.mapLoc, map, (uint)(((xx * yy) + maploc.mapLoc)), mlt, thefile, maxmapadd, maploc.mapRevScalarLoc, index, 0);
            fuelmapx.setName(VT0MapHelper.getMapName(mapname, index, 0));
            return fuelmapx;
        }

        protected override Map createIgnitionMap(int xx, int yy, int index, String mapname, MapLocs maploc, byte[,] map, bool vtec) {
            Map ignmapx = new DevIgnMap(xx, yy, (uint)maploc.mapLoc, map, thefile, maxmapadd, maploc.mapRevScalarLoc, index, 1);
            ignmapx.setName(VT0MapHelper.getMapName(mapname, index, 1));
            return ignmapx;
        }

        protected override HeaderCalculator GetColumnHeaderCalculator(Map map) {
            return new DevHeaderCalculator(map, this);
        }

        /// <summary>
        /// Static, so every instance shares this one value. JdmPw0Dev uses 0x04e9 instead.
        /// </summary>
        protected static int maxmapadd = 0x04f9;
        protected int mapscalarloc;
        protected int widthloc;
        protected int heightloc;
        protected int tablesizeloc;
        public JdmPr3Dev() {
        }

        public virtual void insertColumn(int column) {
        }
    }

    /// <summary>
    /// Same construction as JdmPr3Dev, but on the JdmPw0 base. The two differ only in the value of
    /// maxmapadd.
    /// </summary>
    [System.SerializableAttribute()]
    public class JdmPw0Dev : JdmPw0 {
        protected override FuelMap createFuelMap(int xx, int yy, int index, String mapname, MapLocs maploc, byte[,] map, byte[] mlt, bool vtec) {
            FuelMap fuelmapx = new DevFuelMap(xx, yy, (uint)maploc.mapLoc, map, (uint)(((xx * yy) + maploc.mapLoc)), mlt, thefile, maxmapadd, maploc.mapRevScalarLoc, index, 0);
            fuelmapx.setName(VT0MapHelper.getMapName(mapname, index, 0));
            return fuelmapx;
        }

        protected override Map createIgnitionMap(int xx, int yy, int index, String mapname, MapLocs maploc, byte[,] map, bool vtec) {
            Map ignmapx = new DevIgnMap(xx, yy, (uint)maploc.mapLoc, map, thefile, maxmapadd, maploc.mapRevScalarLoc, index, 1);
            ignmapx.setName(VT0MapHelper.getMapName(mapname, index, 1));
            return ignmapx;
        }

        protected override HeaderCalculator GetColumnHeaderCalculator(Map map) {
            return new DevHeaderCalculator(map, this);
        }

        protected static int maxmapadd = 0x04e9;
        protected int mapscalarloc;
        protected int widthloc;
        protected int heightloc;
        protected int tablesizeloc;

        public JdmPw0Dev() {
        }

        public virtual void insertColumn(int column) {
        }
    }

    /// <summary>
    /// Header logic for ITB maps, sized to the map width from getX(). Unlike DevHeaderCalculator,
    /// it works from fixed ITBMapHelper addresses rather than an address stored in the map.
    /// </summary>
    public class ITBHeaderCalculator : HeaderCalculator {
        public ITBHeaderCalculator(object map, object hondaecu) 
            : base(map, hondaecu) {
        }

        public override bool canEditHeader(bool column, int columnOrRow) {
            return ITBMapHelper.canEditHeader(((Map)m_map).getX(), column, columnOrRow);
        }

        public override MapHeaderChangeArgs calculateHeaders(bool col, int columnOrRow) {
            // Follows the same -2 rule as the Dev calculator. The headers array is allocated at
            // map width and filled in place by ITBMapHelper.setColumnHeaders.
            if (col && columnOrRow == -2) {
                byte[] thefile = ((HondaEcu)m_hondaecu).getFile();
                String[] headers = new String[((Map)m_map).getX()];
                ITBMapHelper.setColumnHeaders(thefile, headers);
                return new MapHeaderChangeArgs(-2, -1, headers);
            }
            return null;
        }

        /// <summary>
        /// A fresh headers array is returned only when recalcHeaders reports true for this change.
        /// Otherwise null is returned.
        /// </summary>
        public override MapHeaderChangeArgs byteChangeNotify(ByteChange bc) {
            byte[] thefile = ((HondaEcu)m_hondaecu).getFile();
            String[] headers = new String[((Map)m_map).getX()];
            if (ITBMapHelper.recalcHeaders(thefile, headers, bc)) {
                return new MapHeaderChangeArgs(-2, -1, headers);
            }
            return null;
        }

        /// <summary>
        /// The helper's single result is wrapped in an array. A null result makes the method return
        /// null instead of a one-element array holding null.
        /// </summary>
        public override ByteChange[] setColumnHeader(int col, string val) {
            byte[] thefile = ((HondaEcu)m_hondaecu).getFile();
            int mapWidth = ((Map)m_map).getX();
            ByteChange[] bl = new ByteChange[] { ITBMapHelper.calcColumnHeader(thefile, col, mapWidth, val) };
            return (bl[0] != null ? bl : null);
        }

        /// <summary>
        /// Reads every second byte above MAP_SCALAR_LOC, walking downward, so index 0 comes from
        /// the highest address. With max 3: i=0 reads MAP_SCALAR_LOC+6, i=1 reads +4, i=2 reads +2.
        /// MAP_SCALAR_LOC itself is never read.
        /// </summary>
        public override float[] getReferenceArray() {
            byte[] thefile = ((HondaEcu)m_hondaecu).getFile();
            int max = ((Map)m_map).getX();
            float[] result = new float[max];

            int start = ITBMapHelper.MAP_SCALAR_LOC + 2;
            for (int i = 0; i < max; i++) {
                int loc = ((max * 2) + start) - 2 - (i * 2);
                result[i] = thefile[loc];
            }
            return result;
        }
    }
    /// <summary>
    /// JdmPr3 layout whose maps take ITBMapHelper.TPS_SCALAR_LOC as their scalar address and whose
    /// headers come from ITBHeaderCalculator. It also exposes the byte stored at TPS_XOVER_LOC,
    /// both raw and as a column.
    /// </summary>
    [System.SerializableAttribute()]
    public class JdmPr3ITB : JdmPr3 {
        public JdmPr3ITB() {
        }

        protected override FuelMap createFuelMap(int xx, int yy, int index, String mapname, MapLocs maploc, byte[,] map, byte[] mlt, bool vtec) {
            FuelMap fuelmapx = new VT0FuelMap(xx, yy, (uint)maploc.mapLoc, map, (uint)(((xx * yy) + maploc.mapLoc)), mlt, thefile, ITBMapHelper.TPS_SCALAR_LOC, maploc.mapRevScalarLoc, index, 0);
            fuelmapx.setName(VT0MapHelper.getMapName(mapname, index, 0));
            return fuelmapx;
        }

        protected override Map createIgnitionMap(int xx, int yy, int index, String mapname, MapLocs maploc, byte[,] map, bool vtec) {
            Map ignmapx = new VT0IgnMap(xx, yy, (uint)maploc.mapLoc, map, thefile, ITBMapHelper.TPS_SCALAR_LOC, maploc.mapRevScalarLoc, index, 1);
            ignmapx.setName(VT0MapHelper.getMapName(mapname, index, 1));
            return ignmapx;
        }

        protected override HeaderCalculator GetColumnHeaderCalculator(Map map) {
            return new ITBHeaderCalculator(map, this);
        }

        public override int getLastNaCol() {
            return this.lastNACol;
        }

        /// <summary>
        /// Recomputed from the image and the width field x on each call, not cached.
        /// </summary>
        public virtual int getXoverCol() {
            return ITBMapHelper.getXoverCol(thefile, this.x);
        }

        /// <summary>
        /// Converts a column to one byte through calcXoverCol and writes it through setTPSXover.
        /// The byte lands at TPS_XOVER_LOC, the address getTPSXover reads.
        /// </summary>
        public virtual void setXoverCol(int col) {
            this.setTPSXover(ITBMapHelper.calcXoverCol(thefile, col, x).getByte());
        }

        /// <summary>
        /// Returns the raw stored byte, 0 to 255, with no conversion to a column.
        /// </summary>
        public virtual int getTPSXover() {
            return this.thefile[ITBMapHelper.TPS_XOVER_LOC];
        }

        public virtual void setTPSXover(int mapval) {
            setByte(ITBMapHelper.TPS_XOVER_LOC, mapval);
        }

        /// <summary>
        /// Starts from the JdmPr3 result, then requires the eight bytes in pr3head to match h at
        /// 0x4e0 through 0x4e7; any mismatch gives false. Every byte is compared with no early
        /// exit. Because h is indexed directly, an array shorter than 0x4e8 bytes throws
        /// IndexOutOfRangeException unless JdmPr3.validate throws first.
        /// </summary>
        public static bool validate(byte[] h) {
            bool isEcu = JdmPr3.validate(h);
            int[] pr3head = new int[] { 0xf5, 0xac, 0x60, 0x2f, 0x64, 0x10, 0xcb, 0x29 };
            for (int i = 0; i < pr3head.Length; i++) {
                if (pr3head[i] != h[i + 0x4e0]) {
                    isEcu = false;
                }
            }
            return isEcu;
        }
    }
}

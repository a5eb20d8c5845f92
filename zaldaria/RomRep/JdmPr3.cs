/*
 * Gives the VT0Ecu base class the offsets and byte patterns for this ROM layout, which is
 * recognised by its own header bytes. Setters write fixed bytes at fixed offsets, and the matching
 * queries read back at the same offsets through base helpers. Besides the common toggles, this
 * layout supports knock sensor patching across three offsets and seven codes that can each be
 * disabled on its own. The launch block occupies 21 bytes at 16998 and is shared by the launch
 * enable, RPM, speed and state methods.
 */
namespace RomRep
{
    public class JdmPr3 : VT0Ecu
    {
        public JdmPr3()
        {
        }

        /// <summary>
        /// The protected constructor runs first, then setupStock. Subclasses that chain to the
        /// protected constructor skip this call.
        /// </summary>
        public JdmPr3(byte[] rom, int size) : this(rom, size, "JDM PR3-58")
        {
            setupStock(20, 0x5010);
        }

        /// <summary>
        /// Sets celvecloc and calls setupRpm before the public constructor or a subclass
        /// constructor body continues.
        /// </summary>
        protected JdmPr3(byte[] rom, int size, string type) : base(rom, size, type)
        {
            celvecloc = 11828;
            setupRpm(0x5060, 0x5062, 0x5064, 8);
        }

        public static bool validate(byte[] h)
        {
            // Passes the ten expected leading bytes to isHeader at offset 0. JdmPr3Dev and
            // JdmPr3ITB build their validate on this result.
            return isHeader(h, 0, new int[] { 0x4c, 0x00, 0x14, 0x10, 0x14, 0x10, 0x14, 0x10, 0xcb, 0x10 });
        }

        public override void disableChecksum(bool disable)
        {
            this.disableChecksumAt(16409, disable);
        }

        public override void disableOxygenSensors(bool disable)
        {
            this.disableOxygenSensorsAt(11787, disable);
        }

        public override void disable2ndOxygenSensor(bool disable)
        {
            this.disable2ndOxygenSensorAt(11731, disable);
        }

        public override void setLaunchRpm(int val)
        {
            this.setLaunchRpmAt(16998, val);
        }

        public override void setLaunchSpeed(int val)
        {
            this.setLaunchSpeedAt(16998, val);
        }

        /// <summary>
        /// Enabling writes three bytes at 3362 and then 21 bytes at 16998 (loc through loc + 20).
        /// Disabling restores the three bytes at 3362 and blanks that block.
        /// </summary>
        public override void enableLaunch(bool enable)
        {
            int loc = 3362;
            if (enable)
            {
                this.setByte(loc, 0x32);
                this.setByte(loc + 1, 0x66);
                this.setByte(loc + 2, 0x42);

                loc = 16998;
                this.setByte(loc, 0xc5);
                this.setByte(loc + 1, 0xcb);
                this.setByte(loc + 2, 0xc0);
                this.setByte(loc + 3, 10);
                this.setByte(loc + 4, 200);
                this.setByte(loc + 5, 11);
                this.setByte(loc + 6, 0x67);
                this.setByte(loc + 7, 2);
                this.setByte(loc + 8, 2);
                this.setByte(loc + 9, 0xc5);
                this.setByte(loc + 10, 0xf2);
                this.setByte(loc + 11, 0x2f);
                this.setByte(loc + 12, 200);
                this.setByte(loc + 13, 3);
                this.setByte(loc + 14, 0x86);
                this.setByte(loc + 15, 1);
                this.setByte(loc + 0x10, 0);
                this.setByte(loc + 0x11, 0xc5);
                this.setByte(loc + 0x12, 0x24);
                this.setByte(loc + 0x13, 0x2c);
                this.setByte(loc + 20, 1);
            }
            else
            {
                this.setByte(loc, 0xc5);
                this.setByte(loc + 1, 0x24);
                this.setByte(loc + 2, 0x2c);
                // 0x4266 is 16998 and 0x427b is 17019 exclusive, so exactly the 21 bytes written
                // on enable are filled with 0xff.
                for (int i = 0x4266; i < 0x427b; i++)
                {
                    this.setByte(i, 0xff);
                }
            }
        }

        /// <summary>
        /// 0x41c4 is 16836, the offset isSpeedLimiterDisabled reads. The second pair at 0x41ce is
        /// patched alongside it in both directions.
        /// </summary>
        public override void disableSpeedLimiter(bool disable)
        {
            int loc = 0x41c4;
            if (disable)
            {
                this.setByte(loc, 0x00);
                this.setByte(loc + 1, 0x00);

                loc = 0x41ce;
                this.setByte(loc, 0x02);
                this.setByte(loc + 1, 0x00);
            }
            else
            {
                this.setByte(loc, 0xcf);
                this.setByte(loc + 1, 3);

                loc = 0x41ce;
                this.setByte(loc, 0xe0);
                this.setByte(loc + 1, 0x3);
            }
        }

        /// <summary>
        /// 0xb7f is 2943, the offset isVssCheckDisabled reads.
        /// </summary>
        public override void disableVssCheck(bool disable)
        {
            int loc = 0xb7f;
            if (disable)
            {
                this.setByte(loc, 0x00);
                this.setByte(loc + 1, 0x00);
                this.setByte(loc + 2, 0x00);
            }
            else
            {
                this.setByte(loc, 0xdb);
                this.setByte(loc + 1, 0x29);
                this.setByte(loc + 2, 14);
            }
        }

        /// <summary>
        /// 0xb7d is 2941, the offset isTempCheckDisabled reads. Its two bytes end right before the
        /// VSS bytes.
        /// </summary>
        public override void disableTempCheck(bool disable)
        {
            int loc = 0xb7d;
            if (disable)
            {
                this.setByte(loc, 0x00);
                this.setByte(loc + 1, 0x00);
            }
            else
            {
                this.setByte(loc, 0xcd);
                this.setByte(loc + 1, 0x11);
            }
        }

        /// <summary>
        /// Three locations change together: 0x808 (2056), 0xb77, and three bytes at 0x20ef.
        /// isPsCheckDisabled consults only the first of them when reporting state.
        /// </summary>
        public override void disablePsCheck(bool disable)
        {
            int loc = 0x808;
            if (disable)
            {
                this.setByte(loc, 0x00);
                this.setByte(loc + 1, 0x00);

                loc = 0xb77;
                this.setByte(loc, 0x00);
                this.setByte(loc + 1, 0x00);

                loc = 0x20ef;
                this.setByte(loc, 0x00);
                this.setByte(loc + 1, 0x00);
                this.setByte(loc + 2, 0x00);
            }
            else
            {
                this.setByte(loc, 0xca);
                this.setByte(loc + 1, 0x13);

                loc = 0xb77;
                this.setByte(loc, 0xca);
                this.setByte(loc + 1, 0x17);

                loc = 0x20ef;
                this.setByte(loc, 0xc4);
                this.setByte(loc + 1, 0x2d);
                this.setByte(loc + 2, 0x3f);
            }
        }

        /// <summary>
        /// 0xb69 is 2921, matching isCelCheckDisabled.
        /// </summary>
        public override void disableCelCheck(bool disable){
            int loc = 0xb69;
            this.disableCelCheckAt(loc, disable);
        }

        public override int isKnockSensorDisabled()
        {
            // Reads state only at 2090, the first of the three offsets that disableKnockSensor
            // patches.
            int check = isKnockSensorDisabledAt(2090);
            return check;
        }

        public override void disableKnockSensor(bool disable)
        {
            // Passes three offsets to the base helper so they are patched together: 2090, 2574 and
            // 16538.
            this.disableKnockSensorAt(2090,2574,16538,disable);
        }

        public override void disableCodes(bool disable)
        {
            this.disableCodesAt(11968, disable);
        }

        public override int getLaunchRpm()
        {
            int val = getLaunchRpmAt(16998);
            return val;
        }

        public override int getLaunchSpeed()
        {
            int val = getLaunchSpeedAt(16998);
            return val;
        }

        public override int isSpeedLimiterDisabled()
        {
            int ret = isSpeedLimiterDisabledAt(16836);
            return ret;
        }

        public override int isVssCheckDisabled()
        {
            int ret = isVssCheckDisabledAt(2943);
            return ret;
        }

        public override int isTempCheckDisabled()
        {
            int ret = isTempCheckDisabledAt(2941);
            return ret;
        }

        public override int isCelCheckDisabled()
        {
            int ret = isCelCheckDisabledAt(2921);
            return ret;
        }

        public override int isPsCheckDisabled()
        {
            int ret = isPsCheckDisabledAt(2056);
            return ret;
        }

        public override int isLaunchDisabled()
        {
            int val = isLaunchDisabledAt(16998);
            return val;
        }

        public override int isCodesDisabled()
        {
            int val = isCodesDisabledAt(11968);
            return val;
        }

        public override int is2ndOxygenSensorDisabled()
        {
            int val = this.is2ndOxygenSensorDisabledAt(11731);
            return val;
        }

        public override int isChecksumDisabled()
        {
            int val = this.isChecksumDisabledAt(16409);
            return val;
        }

        public override int isOxygenSensorsDisabled()
        {
            int val = this.isOxygenSensorsDisabledAt(11787);
            return val;
        }

        /// <summary>
        /// Lists the seven codes that have an entry in codeBitDisable and isCodeBitDisabled.
        /// </summary>
        public override int isCodeBitDisable(int code)
        {
            switch (code)
            {
                case 5:
                case 17:
                case 21:
                case 22:
                case 10:
                case 6:
                case 14:
                    return 1;
            }
            return 0;
        }

        /// <summary>
        /// Switches on code - 5, so case 0 is code 5, 1 is 6, 5 is 10, 9 is 14, 12 is 17, 16 is 21
        /// and 17 is 22; for example, code 14 maps to offset 10264. An unsupported code returns 0
        /// without writing; otherwise three bytes are replaced and 1 is returned.
        /// </summary>
        public override int codeBitDisable(int code, bool disable)
        {
            byte[] disableBytes = null;
            int codeLoc = 0;
            if (!disable)
            {
                switch (code - 5)
                {
                    case 0:
                        codeLoc = 8322;
                        disableBytes = new byte[] { 0xc4, 0x2c, 0x3b };
                        break;
                    case 1:
                        codeLoc = 8703;
                        disableBytes = new byte[] { 0xc4, 0x2c, 0x39 };
                        break;
                    case 5:
                        codeLoc = 8498;
                        disableBytes = new byte[] { 0xc4, 0x2c, 0x3f };
                        break;
                    case 9:
                        codeLoc = 10264;
                        disableBytes = new byte[] { 0xc4, 0x2d, 0x38 };
                        break;
                    case 12:
                        codeLoc = 8370;
                        disableBytes = new byte[] { 0xc4, 0x2d, 0x3a };
                        break;
                    case 16:
                        codeLoc = 8406;
                        disableBytes = new byte[] { 0xc4, 0x2d, 0x3e };
                        break;
                    case 17:
                        codeLoc = 8431;
                        disableBytes = new byte[] { 0xc4, 0x2d, 0x3f };
                        break;
                    default:
                        return 0;
                }
            }
            else
            {
                // Disabling uses the same offsets as the restore branch, writing three zero bytes
                // instead, so both switches have to list the same cases.
                disableBytes = new byte[] { 0x00, 0x00, 0x00 };
                switch (code - 5)
                {
                    case 0:
                        codeLoc = 8322;
                        break;
                    case 1:
                        codeLoc = 8703;
                        break;
                    case 5:
                        codeLoc = 8498;
                        break;
                    case 9:
                        codeLoc = 10264;
                        break;
                    case 12:
                        codeLoc = 8370;
                        break;
                    case 16:
                        codeLoc = 8406;
                        break;
                    case 17:
                        codeLoc = 8431;
                        break;
                    default:
                        return 0;
                }

            }
            this.setArray(disableBytes, codeLoc, 3);
            return 1;
        }

        /// <summary>
        /// Uses the same code - 5 mapping as codeBitDisable and returns -1 for an unsupported code.
        /// Every restore pattern here starts with 0xc4, so a first byte of 0xc4 means the code is
        /// active (0), and anything else gives 1.
        /// </summary>
        public override int isCodeBitDisabled(int code)
        {
            int loc;
            int match = 0xc4;  //196
            code = code -5;
            switch (code)
            {
                case 0:
                    loc = 8322;
                    break;
                case 1:
                    loc = 8703;
                    break;
                case 5:
                    loc = 8498;
                    break;
                case 9:
                    loc = 10264;
                    break;
                case 12:
                    loc = 8370;
                    break;
                case 16:
                    loc = 8406;
                    break;
                case 17:
                    loc = 8431;
                    break;
                default:
                    return -1;
            }
            if ((thefile[loc] & 0xff) == match){
                return 0;
            } else {
                return 1;
            }
        }
    }
}
